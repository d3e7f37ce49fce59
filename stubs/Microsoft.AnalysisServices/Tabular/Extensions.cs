// Stand-in for the Microsoft.AnalysisServices.Tabular.Extensions namespace of TOM, which
// 017's DaxScripter imports. No member of it is called yet; this type makes the namespace exist.
namespace Microsoft.AnalysisServices.Tabular.Extensions
{
    internal static class TabularExtensions
    {
    }
}
