/*
 * Flattens package information into display strings and visibility flags for a bound details view,
 * filling them from a DaxLibInfo, a Te3PackageKey or a Te3PackageMetadata. Each Apply overload
 * overwrites the fields its source covers. The metadata-only fields (release notes, tags, URLs,
 * publish date) go through ApplyPartial, which clears them when no metadata is given. Header and
 * label properties just return localized strings.
 */
#nullable enable

using NuGet.Versioning;
using WelriTia.Shared.Localization;
using WelriTia.Shared.Models;

namespace WelriTia.Shared.ViewModels;

/* A generic DaxLibDetails view model which may be bound to an object property exposed by the following interface(s):
 * - DaxLibInfo
 * - Te3PackageKey
 * - Te3PackageMetadata
 */
internal class DaxLibDetails
{
    public Te3PackageMetadata? Metadata { get; protected set; }
    public string? Id { get; protected set; }
    public string? Version { get; protected set; }
    public string? Description { get; protected set; }
    public string? Provider { get; protected set; }
    public string? Authors { get; protected set; }
    public string? Owners { get; protected set; }
    public string? Downloads { get; protected set; }
    public string? IconKey { get; set; }
    /// <summary>
    /// Falls back to DaxLibInfo.DefaultIconKey when no key is set, and HasIcon is false in that
    /// case.
    /// </summary>
    public string IconSrc => IconKey ?? DaxLibInfo.DefaultIconKey;
    public bool HasIcon => IconKey != null;
    public string? ReleaseNotes { get; protected set; }
    public string? Tags { get; protected set; }
    public string? ProjectUrl { get; protected set; }
    public string? RepositoryUrl { get; protected set; }
    public string? PublishDate { get; protected set; }
    /// <summary>
    /// Each Show flag is false for null, empty or whitespace-only text, so the view can hide that
    /// section.
    /// </summary>
    public bool ShowDescription => !string.IsNullOrWhiteSpace(Description);
    public bool ShowReleaseNotes => !string.IsNullOrWhiteSpace(ReleaseNotes);
    public bool ShowProjectUrl => !string.IsNullOrWhiteSpace(ProjectUrl);
    public bool ShowRepositoryUrl => !string.IsNullOrWhiteSpace(RepositoryUrl);
    public string DescriptionHeader => Strings.DaxPackageManager_DescriptionHeader;
    public string ReleaseNotesHeader => Strings.DaxPackageManager_ReleaseNotesHeader;
    public string DetailsHeader => Strings.DaxPackageManager_DetailsHeader;
    public string ProviderLabel => Strings.DaxPackageManager_ProviderLabel;
    public string OwnersLabel => Strings.DaxPackageManager_OwnersLabel;
    public string AuthorsLabel => Strings.DaxPackageManager_AuthorsLabel;
    public string TagsLabel => Strings.DaxPackageManager_TagsLabel;
    public string ProjectUrlLabel => Strings.DaxPackageManager_ProjectUrlLabel;
    public string RepositoryUrlLabel => Strings.DaxPackageManager_RepositoryUrlLabel;
    public string PublishDateLabel => Strings.DaxPackageManager_PublishDateLabel;
    public string DownloadsLabel => Strings.DaxPackageManager_DownloadsLabel;

    /// <summary>
    /// Leaves every field null until an Apply overload is called.
    /// </summary>
    public DaxLibDetails() { }

    public DaxLibDetails(DaxLibInfo info) => Apply(info);
    public DaxLibDetails(Te3PackageKey key) => Apply(key);
    public DaxLibDetails(Te3PackageMetadata metadata) => Apply(metadata);

    /// <summary>
    /// Copies the already-flattened strings from info, but takes the metadata-only fields from
    /// info.Metadata, so those are cleared when it is null.
    /// </summary>
    public void Apply(DaxLibInfo info)
    {
        Metadata = info.Metadata;
        Id = info.PackageId;
        Version = info.Version;
        Description = info.Description;
        Provider = info.Provider;
        Authors = info.Authors;
        Owners = info.Owners;
        Downloads = info.Downloads;
        IconKey = info.IconKey;
        ApplyPartial(info.Metadata);
    }

    /// <summary>
    /// Sets only Id, Version and Provider; Description, Authors, Metadata and the metadata-only
    /// fields keep whatever an earlier Apply left. A null key clears just those three.
    /// </summary>
    public void Apply(Te3PackageKey key)
    {
        if (key == null)
        {
            Id = null;
            Version = null;
            Provider = null;
            return;
        }
        Id = key.PackageId.ToString();
        Version = key.Version.ToNormalizedString();
        // Provider is reduced to the Host part of the provider address.
        Provider = key.Provider.Host;
    }

    public void Apply(Te3PackageMetadata metadata)
    {
        Metadata = metadata;
        if (metadata == null)
        {
            Id = null;
            Version = null;
            Description = null;
            Provider = null;
            Authors = null;
            Owners = null;
            Downloads = null;
        }
        else
        {
            Id = metadata.PackageId.ToString();
            Version = metadata.Version.ToNormalizedString();
            Description = metadata.Description;
            Provider = metadata.Provider.Host;
            // Lists are joined with a comma and a space; for example, authors A and B become "A,
            // B".
            Authors = string.Join(", ", metadata.Authors);
            Owners = string.Join(", ", metadata.Owners);
            Downloads = metadata.Downloads.ToString();
        }
        ApplyPartial(metadata);
    }

    protected void ApplyPartial(Te3PackageMetadata? metadata)
    {
        if (metadata == null)
        {
            ReleaseNotes = null;
            Tags = null;
            ProjectUrl = null;
            RepositoryUrl = null;
            PublishDate = null;
        }
        else
        {
            ReleaseNotes = metadata.ReleaseNotes;
            Tags = string.Join(", ", metadata.Tags);
            ProjectUrl = metadata.ProjectUrl?.ToString();
            RepositoryUrl = metadata.RepositoryUrl?.ToString();
            // Converted to local time and formatted with the default ToString pattern of the
            // current culture.
            PublishDate = metadata.Published.ToLocalTime().ToString();
        }
    }
}
