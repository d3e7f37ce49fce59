/*
 * Brings the letter casing of per-object TMDL folders and files on disk into line with the model's
 * object names. Normalize visits the tables, roles, perspectives and cultures folders under the
 * TMDL path. It renames any folder whose name differs only in case, then does the same for each
 * object's file inside it. FileName builds every expected file name, and PerObjectDocumentPaths
 * lists the same expected paths without touching the disk.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper.Serialization
{
    using Database = Microsoft.AnalysisServices.Tabular.Database;
    using Model = Microsoft.AnalysisServices.Tabular.Model;

    internal static class TmdlObjectFileCasing
    {
        private const string Extension = ".tmdl";
        /// <summary>
        /// Each character in this set is written as '%' followed by its character code in two
        /// uppercase hex digits.
        /// </summary>
        private const string ReservedCharacters = "\"<>|:*?/\\";

        private static IEnumerable<(string Folder, IEnumerable<string> ObjectNames)> PerObjectFolders(Model model) => new[]
        {
            ("tables", model.Tables.Select(o => o.Name)),
            ("roles", model.Roles.Select(o => o.Name)),
            ("perspectives", model.Perspectives.Select(o => o.Name)),
            ("cultures", model.Cultures.Select(o => o.Name)),
        };

        internal static IEnumerable<string> PerObjectDocumentPaths(Model model, string tmdlPath) =>
            PerObjectFolders(model).SelectMany(f => f.ObjectNames.Select(name => Path.Combine(tmdlPath, f.Folder, FileName(name))));

        public static void Normalize(Database database, string tmdlPath)
        {
            var model = database?.Model;
            // A null database, a null model or a missing directory makes the call do nothing.
            if (model == null || !Directory.Exists(tmdlPath)) return;

            // The folder listing is read once, before any rename; later steps use the wanted path
            // returned by the rename, not this listing.
            var existingDirectories = Directory.GetDirectories(tmdlPath);

            foreach (var (folder, objectNames) in PerObjectFolders(model))
            {
                var canonicalDirectory = RenameToCanonicalCasing(existingDirectories, Path.Combine(tmdlPath, folder), Directory.Move);
                if (canonicalDirectory == null) continue; // nothing persisted in this folder

                // Files are listed after the folder rename, so the search runs in the canonically
                // cased folder.
                var existingFiles = Directory.GetFiles(canonicalDirectory, "*" + Extension);
                foreach (var name in objectNames)
                    RenameToCanonicalCasing(existingFiles, Path.Combine(canonicalDirectory, FileName(name)), File.Move);
            }
        }

        // Where the wanted name is a case-insensitive match of an existing entry, rename that entry to the canonical casing.
        // Returns the wanted path; null when nothing matching was found (a later save creates it with canonical casing).
        private static string RenameToCanonicalCasing(string[] existing, string wanted, Action<string, string> move)
        {
            var wantedName = Path.GetFileName(wanted);
            // An exact ordinal match wins first, so a correctly cased entry is never moved even
            // when a case-variant sibling exists.
            if (existing.Any(e => string.Equals(Path.GetFileName(e), wantedName, StringComparison.Ordinal))) return wanted; // already exact
            var match = existing.FirstOrDefault(e => string.Equals(Path.GetFileName(e), wantedName, StringComparison.OrdinalIgnoreCase));
            if (match == null) return null;
            move(match, wanted);
            return wanted;
        }

        internal static string FileName(string objectName)
        {
            var sb = new StringBuilder(objectName.Length + Extension.Length);
            for (var i = 0; i < objectName.Length; i++)
            {
                var c = objectName[i];
                // Only a leading whitespace character is escaped; inner spaces stay. Example: "
                // Sales:Q1" becomes "%20Sales%3AQ1.tmdl".
                if (ReservedCharacters.Contains(c) || (i == 0 && char.IsWhiteSpace(c)))
                    sb.Append('%').Append(((int)c).ToString("X2", CultureInfo.InvariantCulture));
                else
                    sb.Append(c);
            }
            return sb.Append(Extension).ToString();
        }
    }
}
