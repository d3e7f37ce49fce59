using System.ComponentModel;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Services
{
    /// <summary>The kinds of work document files the open and save dialogs offer.</summary>
    internal enum FileType
    {
        ModelDiagram,
        DaxScript,
        PivotGrid,
        CSharpScript,
        DaxQuery,
        /// <summary>
        /// This has no case of its own in the helpers below and takes the *.* fallback.
        /// </summary>
        AllFiles
    }

    /// <summary>Builds the filter string of a file dialog ("Caption (*.ext)|*.ext|...") from file types.</summary>
    internal static class FileTypeHelper
    {
        /// <summary>
        /// Patterns are literal and never translated. Only the captions come from resources.
        /// </summary>
        [Localizable(false)]
        public static string GetPattern(FileType type) => type switch
        {
            FileType.ModelDiagram => "*.te3diag",
            FileType.DaxScript => "*.te3daxs",
            FileType.PivotGrid => "*.te3pivot",
            FileType.CSharpScript => "*.csx",
            FileType.DaxQuery => "*.dax",
            _ => "*.*"
        };

        public static string GetCaption(FileType type) => type switch
        {
            FileType.ModelDiagram => Strings.FileTypeDiagram,
            FileType.DaxScript => Strings.FileTypeDaxScript,
            FileType.PivotGrid => Strings.FileTypePivotGrid,
            FileType.CSharpScript => Strings.FileTypeCSharp,
            FileType.DaxQuery => Strings.FileTypeDaxQuery,
            _ => Strings.FileTypeAllFiles
        };

        /// <summary>
        /// Types appear in the order given: DaxQuery, AllFiles gives "&lt;query caption&gt;
        /// (*.dax)|*.dax|&lt;all caption&gt; (*.*)|*.*". No types give an empty string.
        /// </summary>
        public static string GetFileTypeFilter(params FileType[] types)
            => string.Join("|", types.Select(t => $"{GetCaption(t)} ({GetPattern(t)})|{GetPattern(t)}"));
    }
}
