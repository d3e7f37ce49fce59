/*
 * Adds an ODBC column lookup that takes catalog, schema and name as plain strings instead of a
 * DataObject.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared.Services.Connectivity.Odbc;

internal interface IOdbcSourceInfoProvider : IAsyncSourceInfoProvider
{
    Task<IList<SourceColumnInfo>> GetColumnsAsync(
        TableImportSettings settings,
        string catalog,
        string schema,
        string name,
        CancellationToken cancellationToken);
}
