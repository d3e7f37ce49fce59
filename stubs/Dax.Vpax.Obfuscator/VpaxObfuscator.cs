// Stand-in for Dax.Vpax.Obfuscator.VpaxObfuscator (VertiPaq obfuscator library): replaces the names of
// a VPAX's model objects, and those names where DAX expressions refer to them ('Table', Table[...],
// [Column]), with generated texts, and gives back the dictionary that restores them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Dax.Metadata;
using Dax.Vpax.Obfuscator.Common;
using Dax.Vpax.Tools;

namespace Dax.Vpax.Obfuscator
{
    public sealed class VpaxObfuscator
    {
        // 'quoted table' | unquoted table before [ | [column or measure]
        private static readonly Regex Reference = new Regex(@"'((?:[^']|'')+)'|\b([A-Za-z_][A-Za-z0-9_]*)(?=\s*\[)|\[((?:[^\]]|\]\])+)\]", RegexOptions.Compiled);

        /// <summary>
        /// Obfuscates the VPAX held in the stream (read from its start) and writes the obfuscated VPAX back
        /// in its place. Texts already in the base dictionary keep their obfuscated form.
        /// </summary>
        public ObfuscationDictionary Obfuscate(Stream vpax, ObfuscationDictionary baseDict)
        {
            if (vpax == null) throw new ArgumentNullException(nameof(vpax));
            vpax.Seek(0, SeekOrigin.Begin);
            var content = VpaxTools.ImportVpax(vpax);
            var model = content.DaxModel ?? throw new InvalidDataException("The VPAX holds no model.");

            var map = new Dictionary<string, string>(StringComparer.Ordinal);
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (baseDict != null)
            {
                foreach (var text in baseDict.Texts)
                {
                    map[text.Value] = text.Obfuscated;
                    used.Add(text.Obfuscated);
                }
            }

            string Obf(string value)
            {
                if (string.IsNullOrEmpty(value)) return value;
                if (!map.TryGetValue(value, out var obfuscated))
                {
                    var n = used.Count;
                    do { obfuscated = MakeText(n++); } while (!used.Add(obfuscated));
                    map[value] = obfuscated;
                }
                return obfuscated;
            }

            Rewrite(model, Obf);
            model.ObfuscatorDictionaryId = Guid.NewGuid().ToString();

            vpax.SetLength(0);
            VpaxTools.ExportVpax(vpax, model, null, null);
            return new ObfuscationDictionary(model.ObfuscatorDictionaryId, map.Select(kv => new ObfuscationText(kv.Key, kv.Value)));
        }

        /// <summary>Restores the names and expressions of an obfuscated model in place.</summary>
        public void Deobfuscate(Model model, ObfuscationDictionary dictionary)
        {
            if (model == null) throw new ArgumentNullException(nameof(model));
            if (dictionary == null) throw new ArgumentNullException(nameof(dictionary));
            Rewrite(model, text => text != null && dictionary.TryGetValue(text, out var value) ? value : text);
        }

        private static string MakeText(int n)
        {
            var sb = new StringBuilder();
            do { sb.Insert(0, (char)('A' + n % 26)); n = n / 26 - 1; } while (n >= 0);
            return "X" + sb;
        }

        private static void Rewrite(Model model, Func<string, string> name)
        {
            void Rename(DaxName n) { if (n != null) n.Name = name(n.Name); }
            void Expr(DaxExpression e) { if (e?.Expression != null) e.Expression = RewriteExpression(e.Expression, name); }

            foreach (var table in model.Tables)
            {
                Rename(table.TableName);
                Expr(table.TableExpression);
                foreach (var column in table.Columns)
                {
                    Rename(column.ColumnName);
                    Rename(column.SortByColumnName);
                    Expr(column.ColumnExpression);
                }
                foreach (var measure in table.Measures)
                {
                    Rename(measure.MeasureName);
                    Expr(measure.MeasureExpression);
                    Expr(measure.KpiStatusExpression);
                    Expr(measure.KpiTargetExpression);
                    Expr(measure.KpiTrendExpression);
                    Expr(measure.DetailRowsExpression);
                }
                foreach (var hierarchy in table.UserHierarchies)
                {
                    Rename(hierarchy.HierarchyName);
                    foreach (var level in hierarchy.Levels) Rename(level.ColumnName);
                }
                foreach (var partition in table.Partitions) Rename(partition.PartitionName);
                if (table.CalculationGroup != null)
                {
                    foreach (var item in table.CalculationGroup.CalculationItems)
                    {
                        Rename(item.ItemName);
                        Expr(item.ItemExpression);
                    }
                }
            }
            foreach (var relationship in model.Relationships)
            {
                if (relationship.FromColumn == null)
                {
                    relationship.FromTableName = name(relationship.FromTableName);
                    relationship.FromColumnName = name(relationship.FromColumnName);
                }
                if (relationship.ToColumn == null)
                {
                    relationship.ToTableName = name(relationship.ToTableName);
                    relationship.ToColumnName = name(relationship.ToColumnName);
                }
            }
            foreach (var role in model.Roles)
            {
                Rename(role.RoleName);
                foreach (var permission in role.TablePermissions)
                {
                    if (permission.Table == null) permission.TableName = name(permission.TableName);
                    Expr(permission.FilterExpression);
                }
            }
        }

        private static string RewriteExpression(string expression, Func<string, string> name)
        {
            // String literals are kept as they are; references outside them are renamed.
            var parts = Regex.Split(expression, "(\"(?:[^\"]|\"\")*\")");
            for (var i = 0; i < parts.Length; i += 2)
            {
                parts[i] = Reference.Replace(parts[i], m =>
                {
                    if (m.Groups[1].Success) return "'" + name(m.Groups[1].Value.Replace("''", "'")).Replace("'", "''") + "'";
                    if (m.Groups[2].Success) return name(m.Groups[2].Value) is var t && t != m.Groups[2].Value && !Regex.IsMatch(t, "^[A-Za-z_][A-Za-z0-9_]*$") ? "'" + t.Replace("'", "''") + "'" : name(m.Groups[2].Value);
                    return "[" + name(m.Groups[3].Value.Replace("]]", "]")).Replace("]", "]]") + "]";
                });
            }
            return string.Concat(parts);
        }
    }
}
