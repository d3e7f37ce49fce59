using System.Collections.Generic;
using System.Linq;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper.Utils
{
    /// <summary>TMSL scripts of the model's objects.</summary>
    public static class Scripter
    {
        /// <summary>The TMSL refresh of the objects (the model, tables and partitions among them).</summary>
        public static string ScriptRefresh(IEnumerable<TabularNamedObject> objects, TOM.RefreshType refreshType) =>
            TOM.JsonScripter.ScriptRefresh(objects.Select(o => o.MetadataObject).OfType<TOM.NamedMetadataObject>(), refreshType);
    }
}
