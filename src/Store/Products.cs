namespace Store
{
    /// <summary>
    /// Named only by an alias in GameLoop; no member is used (product IDs live in IAPManager).
    /// </summary>
    public enum Products
    {
    }
}
