/*
 * Defines how a caller browses a data source step by step: list catalogs, pass one catalog to get
 * its tables and views, then pass one object to get its columns or sample rows. Every step has a
 * blocking form and a cancellable async form, and each takes the same import settings. A
 * connection can be requested for a named database.
 */
using System.Data;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelriTia.Shared.Services
{
    interface ISourceInfoProvider
    {
        IList<DataCatalog> GetCatalogs(TableImportSettings settings);
        Task<IList<DataCatalog>> GetCatalogsAsync(TableImportSettings settings, System.Threading.CancellationToken cancellationToken);

        IList<DataObject> GetTablesAndViews(TableImportSettings settings, DataCatalog catalog);
        Task<IList<DataObject>> GetTablesAndViewsAsync(TableImportSettings settings, DataCatalog catalog, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Returns nothing, so any output reaches the caller only through the SampleData instance
        /// it passes in.
        /// </summary>
        void GetSampleData(TableImportSettings settings, DataObject dataObject, SampleData sampleData);
        Task GetSampleDataAsync(TableImportSettings settings, DataObject dataObject, SampleData sampleData, System.Threading.CancellationToken cancellationToken);

        IList<SourceColumnInfo> GetColumns(TableImportSettings settings, DataObject dataObject);
        Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, DataObject dataObject, System.Threading.CancellationToken cancellationToken);

        IDbConnection GetConnection(TableImportSettings settings, string effectiveDatabaseName);
    }
}
