using System;

namespace WelriTia.AI.KbSearcher;

/// <summary>
/// Version metadata stored alongside the knowledge base.
/// </summary>
internal sealed class KbVersionInfo
{
    /// <summary>
    /// KB data version — used for update ordering. Positive integer.
    /// </summary>
    public int Version { get; set; }

    /// <summary>
    /// Schema version of the knowledge base. Older apps
    /// check this to determine whether they can safely query the DB.
    /// </summary>
    public int SchemaVersion { get; set; } = KbUpdateService.MaxSupportedSchemaVersion;

    /// <summary>
    /// When the last update check was performed in UTC.
    /// </summary>
    public DateTime? LastCheck { get; set; }
}
