// Stand-in for the Dax.ViewVpa namespace, which the callers import beside Dax.ViewVpaExport; none
// of its types is called. This holds the name under which a VPAX file stores the export view.
namespace Dax.ViewVpa
{
    internal static class ViewVpaNames
    {
        public const string ViewEntryName = "DaxVpaView.json";
    }
}
