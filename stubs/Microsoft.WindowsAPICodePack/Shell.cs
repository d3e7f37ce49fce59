// Stand-in for Microsoft.WindowsAPICodePack.Shell: the shell's file-type filter text, used by the
// common dialogs to describe their filters to the WinForms dialogs ("Name (*.a;*.b)|*.a;*.b").
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.WindowsAPICodePack.Shell
{
    internal static class FilterText
    {
        public static string Build(IEnumerable<(string Name, IEnumerable<string> Patterns)> filters)
        {
            return string.Join("|", filters.Select(f =>
            {
                var patterns = string.Join(";", f.Patterns);
                return $"{f.Name} ({patterns})|{patterns}";
            }));
        }
    }
}
