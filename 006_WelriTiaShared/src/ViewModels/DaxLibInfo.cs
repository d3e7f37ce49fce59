#nullable enable

using DaxLib.Packaging;
using NuGet.Versioning;
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTia.Shared.Localization;
using WelriTia.Shared.Models;

namespace WelriTia.Shared.ViewModels;

/* A generic DaxLibInfo view model which may implemented by a class that can be bound to a DaxPackageList entry
 */
internal abstract class DaxLibInfo : ICloneable
{
    /// <summary>
    /// Icon key used whenever IconKey is null.
    /// </summary>
    public const string DefaultIconKey = "daxpkg";

    // Members that MUST be mapped by the interface below:
    public abstract Te3PackageKey Key { get; }
    public abstract Te3PackageMetadata? Metadata { get; set; }
    public abstract Te3PackageKey? InstalledKey { get; set; } // The key of the installed package (version may be outdated)
    public abstract Te3PackageMetadata? InstalledMetadata { get; set; } // The metadata of the installed package (version may be outdated)
    public abstract Te3PackageMetadata? LatestMetadata { get; set; } // The latest available metadata (if any, null if unknown/not queried). May be the same as Metadata.

    // Properties mapped by the interface are implemented as virtual to allow overriding them in derived classes:
    public virtual string? PackageId { get; protected set; }
    public virtual string? Version { get; protected set; }
    public virtual string? Description => Metadata?.Description;
    public virtual string? Provider { get; protected set; }
    public virtual string? Authors { get; protected set; }
    public virtual string? Owners { get; protected set; }
    public virtual string? Downloads { get; protected set; }
    public virtual string? IconKey { get; set; }
    public virtual string IconSrc => IconKey ?? DefaultIconKey;
    public virtual bool HasIcon => IconKey != null;

    // Installer properties (not mapped):
    public virtual int InstalledHandle { get; set; }
    public virtual string? InstalledVersion { get; protected set; }
    public virtual Te3PackageKey? LatestKey => LatestMetadata?.Key;
    public virtual string? LatestVersion { get; protected set; }
    public virtual bool ShowActions { get; set; } // Whether to show the installation controls in the UI for this item
    /// <summary>
    /// A handle of zero or below means not installed.
    /// </summary>
    public virtual bool IsInstalled => InstalledHandle > 0;
    /// <summary>
    /// Uses NuGet version ordering: installed 1.0.0 against latest 1.1.0 is an update. It is false
    /// when either side is unknown.
    /// </summary>
    public virtual bool HasUpdate => InstalledKey != null && LatestMetadata is not null && InstalledKey.Version < LatestMetadata.Version;
    public virtual int CompatibilityLevel { get; set; } // The Model's compatibility level

    /// <summary>
    /// 1702 is used both here and in the tooltip below, so change them together. A model at level
    /// 1600 gets a tooltip naming 1600 and 1702.
    /// </summary>
    public virtual bool UdfCompatible => CompatibilityLevel >= 1702;
    public virtual string? CompatibilityLevelUdfTooltip => UdfCompatible ? null : // return null if the model's compatibility level supports UDFs
        string.Format(Strings.DaxPackageManager_DisabledDueToLowModelCompatibilityLevel, CompatibilityLevel, 1702); // Format tooltip accordingly

    // Localized static text that doesn't change with the data model:
    public string RemoveCaption => Strings.DaxPackageManager_RemoveCaption;
    public string InstallCaption => Strings.DaxPackageManager_InstallCaption;
    public string InstalledCaption => Strings.DaxPackageManager_InstalledCaption;
    public string UpToDateCaption => Strings.DaxPackageManager_UpToDateCaption;

    // Other properties:
    public List<PackageVersion> Versions { get; init; } = [];

    public DaxLibInfo() { }
    public DaxLibInfo(Te3PackageMetadata metadata)
    {
        // Goes through the virtual setter, so a derived override fills its display strings before
        // the derived constructor body runs.
        Metadata = metadata;
    }

    /// <summary>
    /// Shallow copy: metadata, keys and the Versions list are shared between the original and the
    /// clone.
    /// </summary>
    public DaxLibInfo Clone() => (DaxLibInfo)MemberwiseClone();
    object ICloneable.Clone() => Clone();
}

// A DaxLibInfo derived class for the query tab
internal class DaxLibQueryInfo
    : DaxLibInfo
{
    protected Te3PackageMetadata? metadata;
    protected Te3PackageKey? installedKey;

    public override Te3PackageKey Key => Metadata?.Key;
    public override Te3PackageMetadata? Metadata
    {
        get => metadata;
        // The value is dereferenced without a null check, so callers must assign a non-null
        // package. Display strings are recomputed only when the value differs from the current
        // one.
        set
        {
            if (metadata != value)
            {
                metadata = value;
                PackageId = value.PackageId.ToString();
                Version = value.Version.ToNormalizedString();
                Provider = value.Provider.Host;
                Authors = string.Join(", ", value.Authors);
                Owners = string.Join(", ", value.Owners);
                Downloads = value.Downloads.ToString();
                // For query results the shown version is also the latest version.
                LatestVersion = value.Version.ToNormalizedString();
            }
        }
    }
    public override Te3PackageMetadata? LatestMetadata
    {
        get => Metadata; // For query, Metadata property is the latest metadata (identified using the constructor)
        // Assigning the latest metadata replaces Metadata and every string derived from it.
        set => Metadata = value; // Allow setting the latest metadata to allow restricting prerelease packages
    }
    public override Te3PackageMetadata? InstalledMetadata { get; set; } // We don't have metadata for installed packages in query
    public override Te3PackageKey? InstalledKey
    {
        get => installedKey;
        set
        {
            installedKey = value;
            // Null when nothing is installed.
            InstalledVersion = value?.Version?.ToNormalizedString();
        }
    }

    public DaxLibQueryInfo(
        Te3PackageMetadata metadata,
        int installedHandle,
        Te3PackageKey? installedKey,
        bool showActions,
        int compatibilityLevel) : base(metadata)
    {
        InstalledHandle = installedHandle;
        InstalledKey = installedKey;
        ShowActions = showActions;
        CompatibilityLevel = compatibilityLevel;
    }

    /// <summary>
    /// Hides the base Clone to return the derived type. It is still a shallow copy.
    /// </summary>
    public new DaxLibQueryInfo Clone() => (DaxLibQueryInfo)MemberwiseClone();
}

// A DaxLibInfo derived class for the installed packages tab
internal class DaxLibInstallInfo
    : DaxLibInfo
{
    protected Te3PackageMetadata? metadata;
    protected Te3PackageMetadata? latestMetadata;
    protected Te3PackageKey? installedKey;
    /// <summary>
    /// Identifies the installed version, not the newest available one.
    /// </summary>
    public override Te3PackageKey Key => InstalledKey;
    public override Te3PackageMetadata? Metadata
    {
        get => metadata;
        set
        {
            if (metadata != value)
            {
                metadata = value;
                // Here Metadata describes the installed package, so these fields may be null while
                // only the key is known.
                Authors = value == null ? null : string.Join(", ", value.Authors);
                Owners = value == null ? null : string.Join(", ", value.Owners);
                Downloads = value == null ? null : value.Downloads.ToString();
            }
        }
    }
    public override Te3PackageMetadata? InstalledMetadata
    {
        get => Metadata;
        set => Metadata = value;
    }
    public override Te3PackageMetadata? LatestMetadata
    {
        get => latestMetadata;
        set
        {
            latestMetadata = value;
            LatestVersion = value?.Version?.ToNormalizedString();
        }
    }
    public override Te3PackageKey? InstalledKey
    {
        get => installedKey;
        set
        {
            // Id, version and provider come from the installed key, so the list shows the
            // installed version. The newer one appears only through LatestVersion.
            if (installedKey != value)
            {
                installedKey = value;
                PackageId = value?.PackageId?.ToString();
                Version = value?.Version?.ToNormalizedString();
                Provider = value?.Provider?.Host;
                InstalledVersion = value?.Version?.ToNormalizedString();
            }
        }
    }

    /// <summary>
    /// Metadata is not set here, so Authors, Owners, Downloads and Description stay null until
    /// installed metadata is assigned.
    /// </summary>
    public DaxLibInstallInfo(
        int handle,
        Te3PackageKey installedKey,
        Te3PackageMetadata? latestMetadata,
        int compatibilityLevel)
    {
        InstalledHandle = handle;
        InstalledKey = installedKey;
        LatestMetadata = latestMetadata;
        ShowActions = true;
        CompatibilityLevel = compatibilityLevel;
    }

    public new DaxLibInstallInfo Clone() => (DaxLibInstallInfo)MemberwiseClone();
}
