using System.ComponentModel;

namespace WelriTia.Shared.Services.Documents
{
    /// <summary>
    /// Identifies the kind of tool that a <see cref="WorkDocument"/> hosts.
    /// </summary>
    [Localizable(false)]
    internal static class WorkDocumentToolKind
    {
        /// <summary>
        /// These values are compared as plain identifiers, so they are excluded from localisation.
        /// </summary>
        public const string CSharp = "csharp";
        public const string DaxQuery = "dax-query";
        public const string DaxScript = "dax-script";
        public const string PivotGrid = "pivot-grid";

        /// <summary>
        /// Maps a <see cref="WorkDocumentType"/> to the kind of tool that should back it.
        /// Any other type maps to <c>null</c>.
        /// </summary>
        public static string ToToolKind(this WorkDocumentType type) => type switch
        {
            WorkDocumentType.CSharpScript => CSharp,
            WorkDocumentType.DaxQuery => DaxQuery,
            WorkDocumentType.DaxScript => DaxScript,
            WorkDocumentType.PivotGrid => PivotGrid,
            _ => null
        };
    }
}
