#pragma warning disable

#if !NET6_0_OR_GREATER

#nullable enable annotations

namespace System.Diagnostics.CodeAnalysis
{
    //
    // Summary:
    //     Specifies that the method or property will ensure that the listed field and property
    //     members have non-null values.
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
    internal sealed class MemberNotNullAttribute : Attribute
    {
        //
        // Summary:
        //     Initializes the attribute with a field or property member.
        //
        // Parameters:
        //   member:
        //     The field or property member that is promised to be non-null.
        public MemberNotNullAttribute(string member)
        {
            Members = new string[1] { member };
        }

        //
        // Summary:
        //     Initializes the attribute with the list of field and property members.
        //
        // Parameters:
        //   members:
        //     The list of field and property members that are promised to be non-null.
        public MemberNotNullAttribute(params string[] members)
        {
            Members = members;
        }

        //
        // Summary:
        //     Gets field or property member names.
        public string[] Members { get; }
    }

    //
    // Summary:
    //     Specifies that the method or property will ensure that the listed field and property
    //     members have non-null values when returning with the specified return value condition.
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true, Inherited = false)]
    internal sealed class MemberNotNullWhenAttribute : Attribute
    {
        //
        // Summary:
        //     Initializes the attribute with the specified return value condition and a field
        //     or property member.
        //
        // Parameters:
        //   returnValue:
        //     The return value condition. If the method returns this value, the field or property
        //     member is guaranteed not to be null.
        //
        //   member:
        //     The field or property member that is promised to be non-null.
        public MemberNotNullWhenAttribute(bool returnValue, string member)
        {
            ReturnValue = returnValue;
            Members = new string[1] { member };
        }

        //
        // Summary:
        //     Initializes the attribute with the specified return value condition and list of
        //     field and property members.
        //
        // Parameters:
        //   returnValue:
        //     The return value condition. If the method returns this value, the field and property
        //     members are guaranteed not to be null.
        //
        //   members:
        //     The list of field and property members that are promised to be non-null.
        public MemberNotNullWhenAttribute(bool returnValue, params string[] members)
        {
            ReturnValue = returnValue;
            Members = members;
        }

        //
        // Summary:
        //     Gets the return value condition.
        public bool ReturnValue { get; }

        //
        // Summary:
        //     Gets field or property member names.
        public string[] Members { get; }
    }
}
#endif
