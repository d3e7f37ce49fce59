namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Holds the nullability flags of a type reference.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        /// <summary>
        /// One flag per type reference in the declared type, or a single flag that applies to all
        /// of them.
        /// </summary>
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte flag)
        {
            // The single-byte form is stored as a one-element array so readers handle both
            // constructors the same way.
            NullableFlags = new byte[] { flag };
        }

        public NullableAttribute(byte[] flags)
        {
            // The array is stored as given, without copying.
            NullableFlags = flags;
        }
    }

    /// <summary>
    /// Holds the default nullability flag of the members within a type or method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        /// <summary>
        /// Default nullability for members lacking their own NullableAttribute.
        /// </summary>
        public readonly byte Flag;

        public NullableContextAttribute(byte flag)
        {
            Flag = flag;
        }
    }

    /// <summary>
    /// Holds the version of the ref safety rules the module was compiled with.
    /// </summary>
    [AttributeUsage(AttributeTargets.Module, Inherited = false, AllowMultiple = false)]
    internal sealed class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// Version number of the ref safety rules, as emitted on the module.
        /// </summary>
        public readonly int Version;

        public RefSafetyRulesAttribute(int version)
        {
            Version = version;
        }
    }
}
