using System;
using System.Data;

namespace WelriTia.Shared.Services.Connectivity.Odbc
{
    /// <summary>
    /// Reads a field of the reader's current row by the first of several candidate column names that
    /// the reader has (compared ignoring case); drivers name their metadata columns differently.
    /// </summary>
    internal class FieldFinder
    {
        private readonly IDataRecord record;

        public FieldFinder(IDataRecord record)
        {
            this.record = record;
        }

        private int Find(string[] names)
        {
            foreach (var name in names)
                for (var i = 0; i < record.FieldCount; i++)
                    if (string.Equals(record.GetName(i), name, StringComparison.OrdinalIgnoreCase))
                        return i;
            return -1;
        }

        /// <summary>
        /// Null when no candidate column exists or its value is null.
        /// </summary>
        public string GetString(params string[] names)
        {
            var i = Find(names);
            return i < 0 || record.IsDBNull(i) ? null : Convert.ToString(record.GetValue(i));
        }

        public int? GetInt(params string[] names)
        {
            var i = Find(names);
            return i < 0 || record.IsDBNull(i) ? null : Convert.ToInt32(record.GetValue(i));
        }
    }
}
