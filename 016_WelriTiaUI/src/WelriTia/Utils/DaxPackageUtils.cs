/*
 * Builds a tabular model from a set of TMDL documents. Each document's stream is read into one
 * shared serialization context, which is then applied to the model of a new, otherwise empty
 * database.
 */
using DaxLib.Packaging;
using Microsoft.AnalysisServices;
using Microsoft.AnalysisServices.Tabular;
using Microsoft.AnalysisServices.Tabular.Serialization;
using Tabular = Microsoft.AnalysisServices.Tabular;
using System.Data.Common;

namespace WelriTia.Utils
{
    internal class DaxPackageUtils
    {
        public static Tabular.Model CreateModelFromDocuments(IEnumerable<LibraryDocument> documents)
        {
            Database database = new Database
            {
                CompatibilityMode = CompatibilityMode.Unknown,
                CompatibilityLevel = int.MaxValue,
                Model = new Model(),
                Name = "db"
            };
            var ctx = MetadataSerializationContext.Create(MetadataSerializationStyle.Tmdl);
            foreach (var document in documents)
            {
                using (var stream = document.GetStream())
                {
                    ctx.ReadFromDocument(document.Path, stream);
                }
            }
            // This runs only after every document has been read, so the model receives the content
            // of all of them in one step.
            ctx.UpdateModel(database.Model);
            return database.Model;
        }
    }
}
