/*
 * Holds a OneLake connection string, a catalog name, optional workspace and object ids, and a user
 * id.
 */
using System;

namespace WelriTia.Shared.Services
{
    internal interface IOneLakeImportSettings
    {
        string ConnectionString { get; set; }
        string CatalogName { get; set; }
        Guid? WorkspaceId { get; set; }
        Guid? ObjectId { get; set; }
        string UserId { get; set; }
    }
}
