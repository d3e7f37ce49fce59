/*
 * Groups database, host, region and metadata object id as immutable strings.
 */
namespace WelriTia.Shared.Infrastructure.Fabric.Models;

record ConnectionInfo
    (
    string DatabaseName,
    string HostName,
    string Region,
    string MetadataObjectId
    );
