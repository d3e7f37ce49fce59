// Stand-in for the Dax.Vpax namespace of the VPAX library: the layout of a VPAX file, a zip archive
// holding the statistics model, its export view and, optionally, the TOM database as a Model.bim.
using Newtonsoft.Json;

namespace Dax.Vpax
{
    internal static class VpaxFormat
    {
        public const string DaxModelEntry = "DaxModel.json";
        public const string ViewVpaEntry = "DaxVpaView.json";
        public const string TomModelEntry = "Model.bim";

        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            Formatting = Formatting.Indented,
            NullValueHandling = NullValueHandling.Ignore,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
        };
    }
}
