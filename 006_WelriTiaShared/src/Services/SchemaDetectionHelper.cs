/*
 * Maps database column types to M types and then to tabular model types, and builds TableInfo
 * results from resolved external sources. ToTableInfo uses BlocksComparison to choose between an
 * error result and a column list, and maps each column through TomTypeFromMType. TomTypeFromDbType
 * chains MTypeFromDbType into that same mapping. The key helpers build bracketed names for
 * databases and objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTia.TOMWrapper;
using M.Analyzer;
using WelriTia.Utils;
using System.Data.Odbc;

namespace WelriTia.Shared.Services
{
    internal static class SchemaDetectionHelper
    {
        public static TableInfo ToTableInfo(ExternalDataSource obj, Table table)
        {
            // An error message blocks only when duplicate columns are not its sole cause; a
            // duplicate-only error still yields the columns, with DuplicateColumns passed along.
            if (BlocksComparison(obj))
            {
                return new TableInfo(table, obj.ErrorMessage, obj.ErrorHandled);
            }
            else
            {
                List<ColumnInfo> cols = obj.Columns.Select(c => new ColumnInfo(c.Name, null, TomTypeFromMType(c.Type))).ToList();
                return new TableInfo(table, cols, obj.DuplicateColumns);
            }
        }

        public static bool BlocksComparison(ExternalDataSource obj)
        {
            // An empty or null message never blocks, whatever the duplicate flag says.
            return !string.IsNullOrEmpty(obj.ErrorMessage) && !obj.DuplicateColumnsAreTheOnlyError;
        }

        public static DataType TomTypeFromMType(MTypeResult type)
        {
            // Date, Time, Duration and DateTimeZone all collapse to DateTime, and any unlisted M
            // type falls back to String.
            if (type == MTypes.Binary) return DataType.Binary;
            if (type == MTypes.Date) return DataType.DateTime;
            if (type == MTypes.DateTime) return DataType.DateTime;
            if (type == MTypes.DateTimeZone) return DataType.DateTime;
            if (type == MTypes.Duration) return DataType.DateTime;
            if (type == MTypes.Logical) return DataType.Boolean;
            if (type == MTypes.Number) return DataType.Double;
            if (type == MTypes.Text) return DataType.String;
            if (type == MTypes.Time) return DataType.DateTime;
            if (type == MTypes.Currency) return DataType.Decimal;
            if (type == MTypes.Percentage) return DataType.Double;
            if (type == MTypes.WholeNumber) return DataType.Int64;
            return DataType.String;
        }

        public static MTypeResult MTypeFromDbType(string dbType, int numericScale)
        {
            // Checks run in order and the first substring match wins, so "datetime" is tested
            // before "date" and "date" before "time"; "smallint" hits "int" and becomes
            // WholeNumber.
            if (dbType.ContainsOneOf("binary", "byte[]")) return MTypes.Binary;
            if (dbType.ContainsOneOf("char", "text", "string")) return MTypes.Text;
            if (dbType.ContainsOneOf("int", "long", "byte", "short")) return MTypes.WholeNumber;
            if (dbType.ContainsOneOf("sqldecimal")) return MTypes.Currency;
            // Example: "decimal" with scale 0 becomes WholeNumber here, while with scale 2 it
            // falls through to the scale test below and becomes Currency.
            if (dbType.ContainsOneOf("decimal", "numeric", "number") && (numericScale == 0 || numericScale == 255)) return MTypes.WholeNumber;
            if (dbType.ContainsOneOf("bit", "bool", "logic")) return MTypes.Logical;
            if (dbType.ContainsOneOf("datetime", "timestamp")) return MTypes.DateTime;
            if (dbType.ContainsOneOf("date")) return MTypes.Date;
            if (dbType.ContainsOneOf("time")) return MTypes.Time;
            // A scale from 1 to 8 makes Currency any type that no earlier check matched, before
            // the name-based Currency and Number checks run.
            if (numericScale > 0 && numericScale <= 8) return MTypes.Currency;
            if (dbType.ContainsOneOf("money", "decimal", "currency", "numeric", "fixed")) return MTypes.Currency;
            if (dbType.ContainsOneOf("float", "real", "double", "number", "single")) return MTypes.Number;

            // Type names that match nothing default to Text.
            return MTypes.Text;
        }

        public static int DetectScale(object providerScaleValue)
        {
            // Returns -1 when the value can't be converted; a successful conversion with no value
            // yields 0.
            if (TryConvert.ToInt32(providerScaleValue, out int? scale))
            {
                return scale.GetValueOrDefault();
            }

            return -1;
        }

        public static DataType TomTypeFromDbType(string dbType, int numericScale)
        {
            return TomTypeFromMType(MTypeFromDbType(dbType, numericScale));
        }

        public static string QuoteTable(string schemaName, string tableName)
        {
            // Example: schema "dbo" and table "Sales" give [dbo].[Sales].
            return $"[{schemaName}].[{tableName}]";
        }

        public static string GetDbKey(this MDataTableResult value) => $"[{value.Server}].[{value.Database}]";
        /// <summary>
        /// The object key extends the database key, e.g. [srv].[db].[dbo].[Sales], so objects from
        /// one database share a prefix.
        /// </summary>
        public static string GetObjKey(this MDataTableResult value) => $"{value.GetDbKey()}.[{value.Schema}].[{value.Name}]";
    }
}
