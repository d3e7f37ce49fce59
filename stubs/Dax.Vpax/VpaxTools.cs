// Stand-in for Dax.Vpax.Tools.VpaxTools: writes and reads VPAX files (see Dax.Vpax.VpaxFormat).
using System.IO;
using System.IO.Compression;
using System.Text;
using Dax.Vpax;
using Newtonsoft.Json;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Vpax.Tools
{
    public static class VpaxTools
    {
        /// <summary>What a VPAX file holds.</summary>
        public class VpaxContent
        {
            public Dax.Metadata.Model DaxModel { get; set; }
            public Dax.ViewVpaExport.Model ViewVpa { get; set; }
            public TOM.Database TomDatabase { get; set; }
        }

        public static void ExportVpax(string path, Dax.Metadata.Model daxModel, Dax.ViewVpaExport.Model viewVpaModel = null, TOM.Database tom = null)
        {
            using var stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
            ExportVpax(stream, daxModel, viewVpaModel, tom);
        }

        /// <summary>Writes the file to the stream, which stays open.</summary>
        public static void ExportVpax(Stream stream, Dax.Metadata.Model daxModel, Dax.ViewVpaExport.Model viewVpaModel = null, TOM.Database tom = null)
        {
            using var zip = new ZipArchive(stream, ZipArchiveMode.Create, leaveOpen: true);
            if (daxModel != null) Write(zip, VpaxFormat.DaxModelEntry, JsonConvert.SerializeObject(daxModel, VpaxFormat.Settings));
            if (viewVpaModel != null) Write(zip, VpaxFormat.ViewVpaEntry, JsonConvert.SerializeObject(viewVpaModel, VpaxFormat.Settings));
            if (tom != null) Write(zip, VpaxFormat.TomModelEntry, TOM.JsonSerializer.SerializeDatabase(tom));
        }

        public static VpaxContent ImportVpax(string path, bool importVpaTable = false)
        {
            using var stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            return ImportVpax(stream, importVpaTable);
        }

        /// <summary>Reads a VPAX file. The export view is made again from the statistics when importVpaTable is set.</summary>
        public static VpaxContent ImportVpax(Stream stream, bool importVpaTable = false)
        {
            var content = new VpaxContent();
            using var zip = new ZipArchive(stream, ZipArchiveMode.Read, leaveOpen: true);
            var daxModel = Read(zip, VpaxFormat.DaxModelEntry);
            if (daxModel != null)
            {
                content.DaxModel = JsonConvert.DeserializeObject<Dax.Metadata.Model>(daxModel, VpaxFormat.Settings);
                content.DaxModel.Restore();
                if (importVpaTable) content.ViewVpa = new Dax.ViewVpaExport.Model(content.DaxModel);
            }
            var bim = Read(zip, VpaxFormat.TomModelEntry);
            if (bim != null) content.TomDatabase = TOM.JsonSerializer.DeserializeDatabase(bim);
            return content;
        }

        private static void Write(ZipArchive zip, string name, string text)
        {
            using var writer = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false));
            writer.Write(text);
        }

        private static string Read(ZipArchive zip, string name)
        {
            var entry = zip.GetEntry(name);
            if (entry == null) return null;
            using var reader = new StreamReader(entry.Open(), Encoding.UTF8);
            return reader.ReadToEnd();
        }
    }
}
