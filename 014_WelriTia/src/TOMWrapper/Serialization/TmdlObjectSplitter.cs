/*
 * Rewrites an already serialized TMDL folder so that chosen kinds of objects live in one file
 * each. Split handles tables first: for each table with objects in the selected categories, it
 * writes those objects under a per-table folder. It then rewrites the table's own document from a
 * cloned model whose split collections were emptied, and deletes stray table documents. Next, it
 * writes the selected model-level collections to their own folders, deletes the matching aggregate
 * documents and can append ref lines to model.tmdl. The caller's documents set is updated for
 * every file written or deleted.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.AnalysisServices.Tabular;
using Microsoft.AnalysisServices.Tabular.Serialization;
using Microsoft.AnalysisServices.Tabular.Tmdl;

namespace WelriTia.TOMWrapper.Serialization
{
    using Database = Microsoft.AnalysisServices.Tabular.Database;
    using Model = Microsoft.AnalysisServices.Tabular.Model;
    using Table = Microsoft.AnalysisServices.Tabular.Table;

    /// <summary>
    /// Physically decomposes a TMDL tree into per-object files, using DisambiguateNames for
    /// the file and folder names. Table and model categories are filtered by the levels to split.
    /// </summary>
    internal static class TmdlObjectSplitter
    {
        private const string TmdlExtension = ".tmdl";
        private const string TablesFolder = "tables";
        private const string ModelDocument = "model";
        private const string DatabaseDocument = "database";

        /// <summary>
        /// Collects the document paths a standard layout is expected to hold: the per-object paths
        /// from TmdlObjectFileCasing, database.tmdl, model.tmdl, and one aggregate file per model
        /// category that has objects. For example, relationships.tmdl is included only when the
        /// model has relationships. Paths are compared ignoring case, so two paths differing only
        /// in casing count once.
        /// </summary>
        internal static ISet<string> StandardDocuments(Model model, string tmdlPath) =>
            new HashSet<string>(TmdlObjectFileCasing.PerObjectDocumentPaths(model, tmdlPath), StringComparer.OrdinalIgnoreCase)
            {
                Path.Combine(tmdlPath, $"{DatabaseDocument}{TmdlExtension}"),
                Path.Combine(tmdlPath, $"{ModelDocument}{TmdlExtension}"),
            }.Concat(ModelCategories
                .Where(c => c.Objects(model).Any())
                .Select(c => Path.Combine(tmdlPath, $"{c.Name}{TmdlExtension}")))
            .ToHashSet(StringComparer.OrdinalIgnoreCase);

        public static void Split(
            Model model,
            string tmdlPath,
            MetadataSerializationOptions serializationOptions,
            TmdlSerializeOptions tmdlOptions,
            IImmutableSet<string> levels,
            ISet<string> documents)
        {
            // The encoding from the TMDL options is used for every file written or re-read below.
            Encoding encoding = tmdlOptions.GetEncoding();
            SplitTables(model, tmdlPath, serializationOptions, encoding, levels, documents);
            SplitModelObjects(model, tmdlPath, serializationOptions, tmdlOptions, encoding, levels, documents);
        }

        private static void SplitTables(
            Model model,
            string tmdlPath,
            MetadataSerializationOptions serializationOptions,
            Encoding encoding,
            IImmutableSet<string> levels,
            ISet<string> documents)
        {
            // A category is selected when any of its tags is among the levels. Columns and
            // hierarchies share both tags, so asking for either one splits both.
            List<TableCategory> splitCategories = TableCategories.Where(c => c.Tags.Any(levels.Contains)).ToList();
            if (splitCategories.Count == 0)
            {
                return;
            }

            string tablesPath = Path.Combine(tmdlPath, TablesFolder);
            // Without a tables folder there are no table documents to rewrite or clean up, so
            // nothing is split.
            if (!Directory.Exists(tablesPath))
            {
                return;
            }

            // Materialized once so that the loop can pair tables[i] with tableFolders[i] by index.
            var tables = model.Tables.ToList();
            // Same-named sibling folders with different case would merge on case-insensitive
            // filesystems.
            IReadOnlyList<string> tableFolders = tables.Select(t => t.Name).ToList().DisambiguateNames(forFolders: true);

            // Any table document under tables/ that was not produced here must be deleted,
            // or opening it later yields phantom objects. Book-keep the produced paths overall.
            var producedPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // A shell database host with the per-object lists cleared, reused for every table.
            using Database shell = CreateShellHost(model, splitCategories);
            for (int i = 0; i < tables.Count; i++)
            {
                Table table = tables[i];
                string tableFilePath = Path.Combine(tablesPath, TmdlObjectFileCasing.FileName(table.Name));
                // Recorded before the skip below, so a table with nothing to split keeps its
                // existing document instead of being removed by the cleanup pass.
                producedPaths.Add(tableFilePath);
                if (!splitCategories.Any(c => c.Children(table).Any()))
                {
                    continue;
                }

                string perObjectRoot = Path.Combine(tablesPath, tableFolders[i]);
                foreach (TableCategory category in splitCategories)
                {
                    WriteObjects(Path.Combine(perObjectRoot, category.Folder), category.Children(table), serializationOptions, encoding, documents);
                }

                // Serialized from the shell's copy of the table, whose split collections are
                // empty, so objects now in their own files are not declared in the table document
                // as well.
                File.WriteAllText(tableFilePath, TmdlSerializer.SerializeObject(shell.Model.Tables[table.Name], serializationOptions, false), encoding);
            }

            // Only top-level .tmdl files in tables/ are checked, so per-object files in subfolders
            // are left alone. producedPaths ignores case, so a file whose name differs only in
            // casing from a produced path is kept.
            foreach (string file in Directory.GetFiles(tablesPath, $"*{TmdlExtension}"))
            {
                if (!producedPaths.Contains(file))
                {
                    File.Delete(file);
                    // Removed from documents as well, so the set matches what is on disk.
                    documents.Remove(file);
                }
            }
        }

        private static void SplitModelObjects(
            Model model,
            string tmdlPath,
            MetadataSerializationOptions serializationOptions,
            TmdlSerializeOptions tmdlOptions,
            Encoding encoding,
            IImmutableSet<string> levels,
            ISet<string> documents)
        {
            // A category is split only when its tag is among the levels and the model has at least
            // one such object. The list is materialized once and used both for the files and for
            // the ref lines.
            List<(ModelCategory Category, List<NamedMetadataObject> Objects)> splitCategories = ModelCategories
                .Where(c => levels.Contains(c.Tag))
                .Select(c => (Category: c, Objects: c.Objects(model).ToList()))
                .Where(s => s.Objects.Count > 0)
                .ToList();

            foreach ((ModelCategory category, List<NamedMetadataObject> objects) in splitCategories)
            {
                WriteObjects(Path.Combine(tmdlPath, category.Name), objects, serializationOptions, encoding, documents);

                // The aggregating model document would otherwise declare the objects a second
                // time.
                string modelFilePath = Path.Combine(tmdlPath, $"{category.Name}{TmdlExtension}");
                // File.Delete does not throw when the file is absent, so a category that never had
                // an aggregate document is handled the same way.
                File.Delete(modelFilePath);
                documents.Remove(modelFilePath);
            }

            // model.tmdl references the split objects as refs.
            if (!tmdlOptions.IncludeRefs || splitCategories.Count == 0)
            {
                return;
            }

            string modelDocumentPath = Path.Combine(tmdlPath, $"{ModelDocument}{TmdlExtension}");
            string newLine = tmdlOptions.GetNewLine(1);
            // Trailing line breaks are trimmed, and each category then begins with one extra line
            // break, leaving a single blank line before its refs. For example, content ending in x
            // becomes x, a blank line, ref relationship a, ref relationship b.
            var content = new StringBuilder(File.ReadAllText(modelDocumentPath, encoding).TrimEnd('\r', '\n'));
            foreach ((ModelCategory category, List<NamedMetadataObject> objects) in splitCategories)
            {
                string keyword = category.Keyword.ApplyCasing(tmdlOptions.CasingStyle);
                content.Append(newLine);
                foreach (NamedMetadataObject o in objects)
                {
                    // Example: a relationship named Sales Fact under PascalCase gives ref
                    // Relationship 'Sales Fact'.
                    content.Append(newLine).Append("ref ").Append(keyword).Append(' ').Append(o.Name.EscapeName());
                }
            }

            // Ends the file with one line break after the last ref.
            content.Append(newLine);
            File.WriteAllText(modelDocumentPath, content.ToString(), encoding);
        }

        /// <summary>
        /// Keywords are stored in camelCase. PascalCase upper-cases only the first letter
        /// (dataSource becomes DataSource), LowerCase lowers every letter (datasource), and any
        /// other style keeps the keyword unchanged.
        /// </summary>
        private static string ApplyCasing(this string camelCaseKeyword, TmdlCasingStyle casingStyle) => casingStyle switch
        {
            TmdlCasingStyle.PascalCase => $"{char.ToUpperInvariant(camelCaseKeyword[0])}{camelCaseKeyword[1..]}",
            TmdlCasingStyle.LowerCase => camelCaseKeyword.ToLowerInvariant(),
            _ => camelCaseKeyword,
        };

        /// <summary>
        /// Names holding a quote, dot, equals sign, colon or whitespace are quoted, with inner quotes
        /// doubled, e.g. O'Brien Sales becomes 'O''Brien Sales'.
        /// </summary>
        private static string EscapeName(this string name) =>
            name.Any(c => c is '\'' or '.' or '=' or ':' || char.IsWhiteSpace(c))
                ? $"'{name.Replace("'", "''")}'"
                : name;

        /// <summary>
        /// Whether the model folder or the table folders contain per-object document folders
        /// (columns, measures, etc.) holding TMDL files.
        /// </summary>
        public static bool HasPerObjectDocuments(string tmdlPath)
        {
            string tablesPath = Path.Combine(tmdlPath, TablesFolder);
            // IO and access errors during the scan are reported as false rather than thrown.
            try
            {
                // Only the category subfolders directly inside each table folder are probed, such
                // as tables/Sales/columns and tables/Sales/measures.
                IEnumerable<string> tablesFolders = Directory.Exists(tablesPath)
                    ? Directory.EnumerateDirectories(tablesPath)
                        .SelectMany(tableFolder => TableCategories.Select(category => Path.Combine(tableFolder, category.Folder)))
                    : [];
                // Model-level folders carry the category name, such as dataSources. A folder
                // counts only if it directly holds at least one .tmdl file.
                return ModelCategories
                    .Select(category => Path.Combine(tmdlPath, category.Name))
                    .Concat(tablesFolders)
                    .Any(folder => Directory.Exists(folder) && Directory.EnumerateFiles(folder, $"*{TmdlExtension}").Any());
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a detached Database around a clone of the model, so clearing collections never
        /// changes the caller's model. The compatibility level falls back to 1500 when the model
        /// has no database, and the compatibility mode is copied only when a database exists. Every
        /// cloned table then has each given category's collection cleared. The caller owns the
        /// result and disposes it.
        /// </summary>
        private static Database CreateShellHost(Model model, IReadOnlyList<TableCategory> categories)
        {
            Microsoft.AnalysisServices.Core.Database? rootDatabase = model.Database;
            var shellDatabase = new Database
            {
                CompatibilityLevel = rootDatabase?.CompatibilityLevel ?? 1500,
                Model = model.Clone(),
            };
            if (rootDatabase is not null)
            {
                shellDatabase.CompatibilityMode = rootDatabase.CompatibilityMode;
            }

            foreach (Table shellTable in shellDatabase.Model.Tables)
            {
                foreach (TableCategory category in categories)
                {
                    category.Clear(shellTable);
                }
            }

            return shellDatabase;
        }

        private static void WriteObjects(
            string folder,
            IEnumerable<NamedMetadataObject> objects,
            MetadataSerializationOptions serializationOptions,
            Encoding encoding,
            ISet<string> documents)
        {
            var objectList = objects.ToList();
            // An empty category creates no folder and adds nothing to documents.
            if (objectList.Count == 0)
            {
                return;
            }

            Directory.CreateDirectory(folder);
            // The file names are aligned by index with objectList.
            IReadOnlyList<string> fileNames = objectList.Select(o => o.Name).ToList().DisambiguateNames();

            for (int i = 0; i < objectList.Count; i++)
            {
                string filePath = Path.Combine(folder, $"{fileNames[i]}{TmdlExtension}");
                // Any file already at this path is overwritten, and each written path is added to
                // documents.
                File.WriteAllText(filePath, TmdlSerializer.SerializeObject(objectList[i], serializationOptions, true), encoding);
                documents.Add(filePath);
            }
        }

        /// <summary>
        /// Columns and hierarchies share this tag array, so either of the two levels splits both
        /// collections together.
        /// </summary>
        private static readonly string[] ColumnAndHierarchyTags = ["Tables/Columns", "Tables/Hierarchies"];

        /// <summary>
        /// Each entry gives the subfolder name, the levels that select it, how to read a table's
        /// objects and how to empty them in the shell copy.
        /// </summary>
        private static readonly TableCategory[] TableCategories =
        [
            new("columns", ColumnAndHierarchyTags, t => t.Columns, t => t.Columns.Clear()),
            new("measures", ["Tables/Measures"], t => t.Measures, t => t.Measures.Clear()),
            new("partitions", ["Tables/Partitions"], t => t.Partitions, t => t.Partitions.Clear()),
            new("hierarchies", ColumnAndHierarchyTags, t => t.Hierarchies, t => t.Hierarchies.Clear()),
        ];

        private sealed record TableCategory(string Folder, string[] Tags, Func<Table, IEnumerable<NamedMetadataObject>> Children, Action<Table> Clear);

        /// <summary>
        /// Name serves as both the folder for per-object files and the stem of the aggregate
        /// document. Tag is the level that selects the category, and Keyword is the camelCase word
        /// used in ref lines. Levels lists the distinct tags: these four model tags, then
        /// Tables/Columns, Tables/Hierarchies, Tables/Measures and Tables/Partitions, eight entries
        /// in all.
        /// </summary>
        private static readonly ModelCategory[] ModelCategories =
        [
            new("functions", "Functions", "function", m => m.Functions),
            new("expressions", "Shared Expressions", "expression", m => m.Expressions),
            new("dataSources", "Data Sources", "dataSource", m => m.DataSources),
            new("relationships", "Relationships", "relationship", m => m.Relationships),
        ];

        private sealed record ModelCategory(string Name, string Tag, string Keyword, Func<Model, IEnumerable<NamedMetadataObject>> Objects);

        /// <summary>
        /// All levels TMDL can be split into.
        /// </summary>
        public static IReadOnlyList<string> Levels { get; } =
            ModelCategories.Select(c => c.Tag)
                .Concat(TableCategories.SelectMany(c => c.Tags))
                .Distinct()
                .ToList();
    }
}
