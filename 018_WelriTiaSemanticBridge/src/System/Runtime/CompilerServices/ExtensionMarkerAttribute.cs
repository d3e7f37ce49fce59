/*
 * Declares an internal, sealed, single-use, non-inherited attribute that takes a name argument. It
 * can be applied to types, members, interfaces and delegates, and it defines no members of its
 * own.
 */
namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
internal sealed class ExtensionMarkerAttribute(string name) : Attribute
{
}
