/*
 * Holds documentation data for types and their members, with TypeDoc as a mutable container that
 * is filled after construction.
 */
using System.Collections.Generic;
using System.IO.Compression;
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.AI;
using WelriTia.TOMWrapper;

namespace WelriTia.AI.Tools
{
    /// <summary>
    /// Pairs a member's documentation with the type that declares it and a flag for whether it was
    /// inherited.
    /// </summary>
    internal record MemberLookup(TypeMemberDoc Member, TypeDoc DeclaringType, bool Inherited);
    internal record ExtensionMethodEntry(MethodInfo Method, MemberDoc Doc);

    internal class TypeDoc(string fullName, string shortName)
    {
        public string FullName { get; } = fullName;
        public string ShortName { get; } = shortName;
        public string Summary { get; set; } = "";
        public string Remarks { get; set; } = "";
        public List<TypeMemberDoc> Members { get; } = new();
    }
}
