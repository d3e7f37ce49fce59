// Polyfill: the async schema reads of ADO.NET objects that .NET 5 added and net48's System.Data
// lacks (not in the Polyfill package). They run synchronously, as the base
// classes of .NET do for providers without an async path.
using System.Data;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;

namespace System;

[Microsoft.CodeAnalysis.Embedded]
internal static class DataPolyfill
{
    extension(DbDataReader reader)
    {
        public Task<DataTable> GetSchemaTableAsync(CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return Task.FromResult(reader.GetSchemaTable());
        }
    }

    extension(DbConnection connection)
    {
        public Task<DataTable> GetSchemaAsync(string collectionName, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return Task.FromResult(connection.GetSchema(collectionName));
        }

        public Task<DataTable> GetSchemaAsync(string collectionName, string[] restrictionValues, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            return Task.FromResult(connection.GetSchema(collectionName, restrictionValues));
        }
    }
}
