namespace Unity.IL2CPP.CompilerServices {
    /// <summary>
    /// The IL2CPP code generation checks that Il2CppSetOptionAttribute can switch.
    /// </summary>
    public enum Option {
        NullChecks = 1,
        ArrayBoundsChecks = 2,
        DivideByZeroChecks = 3
    }
}
