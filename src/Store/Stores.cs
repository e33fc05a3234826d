namespace Store
{
    /// <summary>
    /// Named only by an alias in GameLoop; no member is used.
    /// </summary>
    public enum Stores
    {
    }
}
