/*
 * Reads and writes a model in three disk layouts: a single .bim JSON file, a JSON folder, or a
 * TMDL folder. FindModelFile resolves a path to a file, or to the first root document found in a
 * folder, and ReadModel picks a reader by that file's name or extension. Save writes the chosen
 * layout, points Source at the root document it wrote, and clears the pending changes. The JSON
 * folder layout serializes the whole database, then moves the arrays selected by the options'
 * levels into per-item files; reading merges them back in ordinal order. The TMDL layout writes
 * documents per category and per object, and reads every .tmdl file back through one serialization
 * context.
 */
using Newtonsoft.Json.Linq;
using WelriTia.TOMWrapper.Serialization;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// The disk formats of a model: one .bim file, a folder of JSON files split by the options'
    /// levels (database.json at its root), or a TMDL folder (split further per object when the
    /// options apply their depth).
    /// </summary>
    public sealed partial class TabularModelHandler
    {
        /// <summary>
        /// Root documents of a TMDL folder, searched after Model.bim and database.json.
        /// </summary>
        private static readonly string[] TmdlRootDocuments = { "database.tmdl", "model.tmdl" };

        /// <summary>The file or folder of the path that holds a model, or null.</summary>
        private static string FindModelFile(string path)
        {
            if (File.Exists(path)) return path;
            if (!Directory.Exists(path)) return null;
            // The order decides ties: a folder holding both Model.bim and database.json resolves
            // to Model.bim, and a folder with none of the candidates gives null.
            return new[] { "Model.bim", "database.json" }.Concat(TmdlRootDocuments).Select(f => Path.Combine(path, f)).FirstOrDefault(File.Exists);
        }

        private static TOM.Database ReadModel(string file)
        {
            var name = Path.GetFileName(file);
            // database.json is read through its folder so the split files are merged in before
            // deserializing.
            if (name.Equals("database.json", StringComparison.OrdinalIgnoreCase)) return TOM.JsonSerializer.DeserializeDatabase(ReadJsonFolder(Path.GetDirectoryName(file)).ToString());
            // Any .tmdl file, model.tmdl included, makes the whole containing folder be read.
            if (Path.GetExtension(file).Equals(".tmdl", StringComparison.OrdinalIgnoreCase)) return ReadTmdlFolder(Path.GetDirectoryName(file));
            // Anything else is treated as one complete .bim JSON document.
            return TOM.JsonSerializer.DeserializeDatabase(File.ReadAllText(file));
        }

        /// <summary>Writes the model in the format, with the given options (else the handler's).</summary>
        public void Save(string path, SaveFormat format, SerializeOptions options = null)
        {
            options ??= SerializeOptions;
            switch (format)
            {
                // Source names the root document rather than the folder, so ReadModel later picks
                // the matching reader.
                case SaveFormat.WelriTiaFolder: WriteJsonFolder(path, options); Source = Path.Combine(path, "database.json"); break;
                case SaveFormat.TMDL: WriteTmdlFolder(path, options); Source = Path.Combine(path, "database.tmdl"); break;
                default: File.WriteAllText(path, TOM.JsonSerializer.SerializeDatabase(Database)); Source = path; break;
            }
            // Changes are cleared only after the write returns, so a write that throws leaves them
            // pending.
            changes.Clear();
        }

        #region JSON folder
        // The JSON name of the array each level splits into files; the table levels split each table's arrays.
        private static readonly (string Level, string Json)[] JsonLevels =
        {
            ("Data Sources", "dataSources"), ("Shared Expressions", "expressions"), ("Perspectives", "perspectives"), ("Relationships", "relationships"),
            ("Roles", "roles"), ("Translations", "cultures"), ("Functions", "functions"), ("Tables", "tables"), ("Tables/Columns", "columns"),
            ("Tables/Hierarchies", "hierarchies"), ("Tables/Measures", "measures"), ("Tables/Partitions", "partitions"), ("Tables/Calculation Items", "calculationItems"),
        };

        private void WriteJsonFolder(string folder, SerializeOptions options)
        {
            var db = JObject.Parse(TOM.JsonSerializer.SerializeDatabase(Database));
            // Split(false) gives the model-level arrays chosen in options.Levels, and Split(true)
            // gives the "Tables/..." ones. For example, levels "Tables" and "Tables/Measures"
            // split the tables, then split each table's measures.
            string[] Split(bool tableLevels) => JsonLevels.Where(l => l.Level.StartsWith("Tables/") == tableLevels && options.Levels.Contains(l.Level)).Select(l => l.Json).ToArray();
            // Only folders named after a JsonLevels array are deleted, so objects removed from the
            // model do not come back on the next merge; other content stays.
            if (Directory.Exists(folder))
                foreach (var old in JsonLevels.Select(l => Path.Combine(folder, l.Json)).Where(Directory.Exists)) Directory.Delete(old, true);
            Directory.CreateDirectory(folder);
            // SplitJson removes the split arrays from db in place, so database.json, written
            // afterwards, keeps only what was not split out.
            SplitJson((JObject)db["model"], folder, Split(false));
            File.WriteAllText(Path.Combine(folder, "database.json"), db.ToString(), options.TmdlOptions.GetEncoding());

            void SplitJson(JObject obj, string dir, string[] arrays)
            {
                foreach (var json in arrays)
                {
                    // Calculation items sit under the table's calculationGroup object; tables
                    // without one give a null owner and are skipped.
                    var owner = json == "calculationItems" ? obj["calculationGroup"] as JObject : obj;
                    if (owner?[json] is not JArray items) continue;
                    owner.Remove(json);
                    // Items without a name get "" before disambiguation; table names also become
                    // folder names, hence forFolders.
                    var names = items.Select(i => (string)i["name"] ?? "").ToList().DisambiguateNames(forFolders: json == "tables");
                    for (int i = 0; i < items.Count; i++)
                    {
                        var item = (JObject)items[i];
                        var itemDir = Path.Combine(dir, json);
                        // A table goes to tables/<name>/<name>.json with its split arrays in
                        // folders beside it. The recursion runs before the write, so the table's
                        // own file no longer holds those arrays. Other items go straight to
                        // <array>/<name>.json.
                        if (json == "tables") { itemDir = Path.Combine(itemDir, names[i]); SplitJson(item, itemDir, Split(true)); }
                        Directory.CreateDirectory(itemDir);
                        File.WriteAllText(Path.Combine(itemDir, names[i] + ".json"), item.ToString(), options.TmdlOptions.GetEncoding());
                    }
                }
            }
        }

        /// <summary>database.json with the split files of its folder put back into their arrays.</summary>
        private static JObject ReadJsonFolder(string folder)
        {
            var db = JObject.Parse(File.ReadAllText(Path.Combine(folder, "database.json")));
            Merge((JObject)db["model"], folder);
            return db;

            static void Merge(JObject obj, string dir)
            {
                // Folders and files are taken in ordinal name order, so that order, not the
                // model's original order, sets each rebuilt array.
                foreach (var sub in Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.Ordinal))
                {
                    // Folder names match the JSON array names case-insensitively; folders matching
                    // none are ignored.
                    var json = JsonLevels.Select(l => l.Json).FirstOrDefault(j => j.Equals(Path.GetFileName(sub), StringComparison.OrdinalIgnoreCase));
                    if (json == null) continue;
                    var owner = json == "calculationItems" ? (JObject)obj["calculationGroup"] : obj;
                    // The array was removed from the parent when written, so it is created again
                    // before items are added.
                    if (owner[json] is not JArray items) owner[json] = items = new JArray();
                    // Loose .json files in a level folder are items; each subfolder is a split
                    // table holding exactly one .json file (Single) plus its own level folders.
                    foreach (var file in Directory.GetFiles(sub, "*.json").OrderBy(f => f, StringComparer.Ordinal)) items.Add(JObject.Parse(File.ReadAllText(file)));
                    foreach (var itemDir in Directory.GetDirectories(sub).OrderBy(d => d, StringComparer.Ordinal))
                    {
                        var item = JObject.Parse(File.ReadAllText(Directory.GetFiles(itemDir, "*.json").Single()));
                        Merge(item, itemDir);
                        items.Add(item);
                    }
                }
            }
        }
        #endregion

        #region TMDL folder
        // Model arrays written to one document each (the splitter may split them further), and those written one file per object.
        private static readonly string[] TmdlCategoryDocuments = { "functions", "expressions", "dataSources", "relationships" };
        /// <summary>
        /// Arrays whose objects each get their own file under a folder of the array's name.
        /// </summary>
        private static readonly string[] TmdlObjectFolders = { "tables", "roles", "perspectives", "cultures" };

        private void WriteTmdlFolder(string folder, SerializeOptions options)
        {
            var mso = options.TmdlOptions.ToMetadataSerializationOptions();
            var encoding = options.TmdlOptions.GetEncoding();
            var model = Database.Model;
            // Previous output is cleared: the category and object folders, plus top-level .tmdl
            // files; other files are left.
            foreach (var old in TmdlObjectFolders.Concat(TmdlCategoryDocuments).Select(f => Path.Combine(folder, f)).Where(Directory.Exists)) Directory.Delete(old, true);
            foreach (var old in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.tmdl") : Array.Empty<string>()) File.Delete(old);
            Directory.CreateDirectory(folder);
            var documents = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Empty collections write nothing, so no empty documents appear; every written path is
            // recorded for the splitter.
            void Write(string file, IEnumerable<TOM.MetadataObject> objects)
            {
                var list = objects.ToList();
                if (list.Count == 0) return;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, string.Concat(list.Select(o => TOM.TmdlSerializer.SerializeObject(o, mso, false))), encoding);
                documents.Add(file);
            }

            // The database is round-tripped through JSON without its model, so database.tmdl holds
            // only database-level properties.
            var db = JObject.Parse(TOM.JsonSerializer.SerializeDatabase(Database));
            db.Remove("model");
            Write(Path.Combine(folder, "database.tmdl"), new[] { TOM.JsonSerializer.DeserializeDatabase(db.ToString()) });
            var shell = JObject.Parse(TOM.JsonSerializer.SerializeObject(model));
            // Every folder and category array is stripped, so model.tmdl holds only model
            // properties and those objects appear only in their own documents.
            foreach (var json in TmdlObjectFolders.Concat(TmdlCategoryDocuments)) shell.Remove(json);
            Write(Path.Combine(folder, "model.tmdl"), new[] { TOM.JsonSerializer.DeserializeObject<TOM.Model>(shell.ToString()) });
            Write(Path.Combine(folder, "functions.tmdl"), model.Functions);
            Write(Path.Combine(folder, "expressions.tmdl"), model.Expressions);
            Write(Path.Combine(folder, "dataSources.tmdl"), model.DataSources);
            Write(Path.Combine(folder, "relationships.tmdl"), model.Relationships);
            foreach (TOM.NamedMetadataObject o in model.Tables.Cast<TOM.NamedMetadataObject>().Concat(model.Roles).Concat(model.Perspectives).Concat(model.Cultures))
                Write(Path.Combine(folder, o switch { TOM.Table => "tables", TOM.ModelRole => "roles", TOM.Perspective => "perspectives", _ => "cultures" }, TmdlObjectFileCasing.FileName(o.Name)), new[] { o });
            // The splitter runs after the base documents exist and receives the set of paths
            // already written.
            if (options.TmdlApplySerializationDepth) TmdlObjectSplitter.Split(model, folder, mso, options.TmdlOptions, options.Levels, documents);
        }

        /// <summary>A database from the TMDL documents of a folder: database.tmdl's properties, then model.tmdl, the tables and the rest.</summary>
        private static TOM.Database ReadTmdlFolder(string folder)
        {
            var db = new JObject();
            var databaseFile = Path.Combine(folder, "database.tmdl");
            // database.tmdl is parsed line by line rather than by the serializer, and a missing
            // file leaves an unnamed database.
            foreach (var line in File.Exists(databaseFile) ? File.ReadAllLines(databaseFile) : Array.Empty<string>())
            {
                var text = line.Trim();
                // The "database" line gives the name: "database 'Sales'" drops the first nine
                // characters and quotes to give Sales.
                if (text.StartsWith("database", StringComparison.OrdinalIgnoreCase)) { if (text.Length > 9) db["name"] = text.Substring(9).Trim().Trim('\''); continue; }
                var colon = text.IndexOf(':');
                if (colon <= 0) continue;
                var value = text.Substring(colon + 1).Trim();
                // "compatibilityLevel: 1600" becomes key compatibilityLevel with integer 1600;
                // values that are not integers stay strings, and lines with no colon after the
                // first character are skipped.
                db[char.ToLowerInvariant(text[0]) + text.Substring(1, colon - 1)] = int.TryParse(value, out var n) ? n : value;
            }
            // An empty model gives UpdateModel a target to fill.
            db["model"] = new JObject();
            var database = TOM.JsonSerializer.DeserializeDatabase(db.ToString());
            // model.tmdl comes first, then paths under tables, then the rest; within each group
            // shallower paths come first, then ordinal order. For example, tables/Sales.tmdl
            // precedes tables/Sales/measures.tmdl.
            var documents = Directory.GetFiles(folder, "*.tmdl", SearchOption.AllDirectories).Where(f => !f.Equals(databaseFile, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => Path.GetFileName(f).Equals("model.tmdl", StringComparison.OrdinalIgnoreCase) ? 0 : f.Substring(folder.Length).TrimStart(Path.DirectorySeparatorChar).StartsWith("tables", StringComparison.OrdinalIgnoreCase) ? 1 : 2)
                .ThenBy(f => f.Count(c => c == Path.DirectorySeparatorChar)).ThenBy(f => f, StringComparer.Ordinal);
            var context = TOM.Serialization.MetadataSerializationContext.Create(TOM.Serialization.MetadataSerializationStyle.Tmdl);
            foreach (var file in documents)
            {
                // Each document is applied to the model before the next is read, so tables exist
                // before later documents refer to them.
                using (var stream = File.OpenRead(file)) context.ReadFromDocument(file, stream);
                context.UpdateModel(database.Model);
            }
            return database;
        }
        #endregion
    }
}
