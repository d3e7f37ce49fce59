/*
 * Holds two OneLake Uri paths and string properties; ConnectionInfo and DwProperties here are
 * strings, not the same-named records.
 */
using System;

namespace WelriTia.Shared.Infrastructure.Fabric.Models;

record ExtendedProperties
    (
    Uri OneLakeTablesPath,
    Uri OneLakeFilesPath,
    string? DwProperties,
    string? DnsConnectionString,
    string ConnectionInfo,
    string? ReplicatorProperties,
    string? WarehouseProperties
    );
