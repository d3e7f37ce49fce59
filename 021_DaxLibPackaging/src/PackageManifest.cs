/*
 * Immutable package metadata that normalizes its inputs on construction and converts to and from
 * the JSON stored in a package's manifest part. The constructor trims text, drops blank authors
 * and tags, replaces missing values with empty ones and routes icon and readme through
 * PackagingHelper, so Parse and direct construction yield the same shape. Serialization goes
 * through System.Text.Json with the property names defined below, while Parse reads each property
 * by hand as a string and splits authors and tags on commas. Equality and hashing cover every
 * property, ignoring case for text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DaxLib.Packaging;

public class PackageManifest : IEquatable<PackageManifest>
{
    /// <summary>
    /// Reused for splitting authors and tags in ParseImpl.
    /// </summary>
    private static readonly char[] s_commaSeparator = [','];

    private static readonly JsonSerializerOptions s_jsonOption = new()
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Encoder = JavaScriptEncoder.Default,
        WriteIndented = true
    };

    public PackageManifest(PackageId id, PackageVersion version,
        string[]? authors = null, string? description = null, string[]? tags = null,
        string? releaseNotes = null, Uri? projectUrl = null, Uri? repositoryUrl = null,
        string? icon = null, string? readme = null)
    {
        // The parameter name reported is the JSON property name, "id" or "version", not the
        // argument name.
        if (id is null)
            throw new ArgumentNullException(IdPropertyName);

        if (version is null)
            throw new ArgumentNullException(VersionPropertyName);

        // Null entries become empty and are dropped along with blank ones: { " a ", null, "  " }
        // becomes { "a" }.
        if (authors is { Length: > 0})
        {
            authors = authors
                .Select(a => a?.Trim() ?? string.Empty)
                .Where(a => !string.IsNullOrWhiteSpace(a))
                .ToArray();
        }

        // A whitespace-only description trims to empty, so HasDescription is false for it.
        if (description?.Length > 0)
        {
            description = description.Trim();
        }
        if (tags is { Length: > 0 })
        {
            tags = tags
                .Select(t => t?.Trim() ?? string.Empty)
                .Where(a => !string.IsNullOrWhiteSpace(a))
                .ToArray();
        }

        if (releaseNotes?.Length > 0)
        {
            releaseNotes = releaseNotes.Trim();
        }
        if (icon?.Length > 0)
        {
            icon = icon.Trim();
        }
        if (readme?.Length > 0)
        {
            readme = readme.Trim();
        }

        PackageId = id;
        Version = version;
        Authors = authors ?? [];
        Description = description ?? string.Empty;
        Tags = tags ?? [];
        ReleaseNotes = releaseNotes ?? string.Empty;
        ProjectUrl = projectUrl;
        RepositoryUrl = repositoryUrl;
        // A missing icon or readme reaches the path parsers as an empty string, never null.
        Icon = PackagingHelper.ParseIconPath(icon ?? string.Empty);
        Readme = PackagingHelper.ParseReadmePath(readme ?? string.Empty);
    }

    [JsonPropertyName(IdPropertyName)]
    public PackageId PackageId { get; }

    [JsonPropertyName(VersionPropertyName)]
    public PackageVersion Version { get; }

    [JsonPropertyName(AuthorsPropertyName)]
    [JsonConverter(typeof(Converters.CommaSeparatedStringListJsonConverter))]
    public IReadOnlyList<string> Authors { get; }

    [JsonPropertyName(DescriptionPropertyName)]
    public string Description { get; }

    [JsonPropertyName(TagsPropertyName)]
    [JsonConverter(typeof(Converters.CommaSeparatedStringListJsonConverter))]
    public IReadOnlyList<string> Tags { get; }

    [JsonPropertyName(ReleaseNotesPropertyName)]
    public string ReleaseNotes { get; }

    [JsonPropertyName(ProjectUrlPropertyName)]
    public Uri? ProjectUrl { get; }

    [JsonPropertyName(RepositoryUrlPropertyName)]
    public Uri? RepositoryUrl { get; }

    [JsonPropertyName(IconPropertyName)]
    public string Icon { get; }

    [JsonPropertyName(ReadmePropertyName)]
    public string Readme { get; }

    /// <summary>
    /// The Has* flags are derived from the normalized values and kept out of the JSON.
    /// </summary>
    [JsonIgnore]
    public bool HasAuthors => Authors.Count > 0;

    [JsonIgnore]
    public bool HasDescription => !string.IsNullOrEmpty(Description);

    [JsonIgnore]
    public bool HasTags => Tags.Count > 0;

    [JsonIgnore]
    public bool HasReleaseNotes => !string.IsNullOrEmpty(ReleaseNotes);

    [JsonIgnore]
    [MemberNotNullWhen(true, nameof(ProjectUrl))]
    public bool HasProjectUrl => ProjectUrl != null;

    [JsonIgnore]
    [MemberNotNullWhen(true, nameof(RepositoryUrl))]
    public bool HasRepositoryUrl => RepositoryUrl != null;

    [JsonIgnore]
    public bool HasIcon => !string.IsNullOrEmpty(Icon);

    [JsonIgnore]
    public bool HasReadme => !string.IsNullOrEmpty(Readme);

    /// <summary>
    /// Serializes the current values on every call into a read-only stream of UTF-8 bytes with no
    /// byte order mark.
    /// </summary>
    public Stream GetStream()
    {
        string json = JsonSerializer.Serialize(this, s_jsonOption);
        return new MemoryStream(Encoding.UTF8.GetBytes(json), writable: false);
    }

    public void WriteTo(Stream stream)
    {
        if (stream is null)
            throw new ArgumentNullException(nameof(stream));

        using var input = GetStream();
        input.CopyTo(stream);
    }

    /// <summary>
    /// Order matters for authors and tags, and all text compares ignoring case, so manifests
    /// differing only in letter case are equal; the URLs use Uri equality.
    /// </summary>
    public bool Equals(PackageManifest? other)
    {
        if (ReferenceEquals(this, other))
            return true;

        if (other is null)
            return false;

        return PackageId.Equals(other.PackageId)
            && Version.Equals(other.Version)
            && Authors.SequenceEqual(other.Authors, StringComparer.OrdinalIgnoreCase)
            && Description.Equals(other.Description, StringComparison.OrdinalIgnoreCase)
            && Tags.SequenceEqual(other.Tags, StringComparer.OrdinalIgnoreCase)
            && ReleaseNotes.Equals(other.ReleaseNotes, StringComparison.OrdinalIgnoreCase)
            && object.Equals(ProjectUrl, other.ProjectUrl)
            && object.Equals(RepositoryUrl, other.RepositoryUrl)
            && Icon.Equals(other.Icon, StringComparison.OrdinalIgnoreCase)
            && Readme.Equals(other.Readme, StringComparison.OrdinalIgnoreCase);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as PackageManifest);
    }

    /// <summary>
    /// Folds every property in with the 17/31 multiply-add scheme, hashing strings
    /// case-insensitively so that text equal under Equals hashes alike; in an unchecked context
    /// overflow simply wraps.
    /// </summary>
    public override int GetHashCode()
    {
        int hash = 17;
        hash = hash * 31 + PackageId.GetHashCode();
        hash = hash * 31 + Version.GetHashCode();
        foreach (string author in Authors)
        {
            hash = hash * 31 + StringComparer.OrdinalIgnoreCase.GetHashCode(author);
        }
        hash = hash * 31 + StringComparer.OrdinalIgnoreCase.GetHashCode(Description);
        foreach (string tag in Tags)
        {
            hash = hash * 31 + StringComparer.OrdinalIgnoreCase.GetHashCode(tag);
        }
        hash = hash * 31 + StringComparer.OrdinalIgnoreCase.GetHashCode(ReleaseNotes);
        hash = hash * 31 + (ProjectUrl != null ? ProjectUrl.GetHashCode() : 0);
        hash = hash * 31 + (RepositoryUrl != null ? RepositoryUrl.GetHashCode() : 0);
        hash = hash * 31 + StringComparer.OrdinalIgnoreCase.GetHashCode(Icon);
        hash = hash * 31 + StringComparer.OrdinalIgnoreCase.GetHashCode(Readme);
        return hash;
    }

    /// <summary>
    /// These names are shared by the serialization attributes and the hand-written parser, so
    /// renaming one changes both the written and the accepted JSON.
    /// </summary>
    private const string IdPropertyName = "id";
    private const string VersionPropertyName = "version";
    private const string AuthorsPropertyName = "authors";
    private const string DescriptionPropertyName = "description";
    private const string TagsPropertyName = "tags";
    private const string ReleaseNotesPropertyName = "releaseNotes";
    private const string ProjectUrlPropertyName = "projectUrl";
    private const string RepositoryUrlPropertyName = "repositoryUrl";
    private const string IconPropertyName = "icon";
    private const string ReadmePropertyName = "readme";

    /// <summary>
    /// Both overloads throw JsonException for malformed JSON and dispose the parsed document before
    /// returning.
    /// </summary>
    public static PackageManifest Parse(string json)
    {
        using var document = JsonDocument.Parse(json);
        return ParseImpl(document.RootElement);
    }

    public static PackageManifest Parse(Stream stream)
    {
        using var document = JsonDocument.Parse(stream);
        return ParseImpl(document.RootElement);
    }

    /// <summary>
    /// Id and version are required: a missing or null one raises PackagingException, while a
    /// present but invalid value raises whatever the matching Parse method throws, such as
    /// ArgumentException for the id.
    /// </summary>
    private static PackageManifest ParseImpl(JsonElement json)
    {
        if (!TryGetPropertyValue(json, IdPropertyName, out string? packageId))
        {
            throw new PackagingException($"Required property '{IdPropertyName}' is missing.");
        }
        var id = PackageId.Parse(packageId);

        if (!TryGetPropertyValue(json, VersionPropertyName, out string? version))
        {
            throw new PackagingException($"Required property '{VersionPropertyName}' is missing.");
        }
        var v = PackageVersion.Parse(version);

        // Authors arrive as one comma-separated string: "Ann, Bob,," splits into "Ann", " Bob",
        // "", "", and the constructor then trims them and drops the blanks, leaving "Ann" and
        // "Bob".
        string[]? authors = TryGetPropertyValue(json, AuthorsPropertyName, out string? authorsValue)
            ? authorsValue.Split(s_commaSeparator).ToArray()
            : null;
        string? description = TryGetPropertyValue(json, DescriptionPropertyName, out string? descriptionValue) ? descriptionValue : null;
        string[]? tags = TryGetPropertyValue(json, TagsPropertyName, out string? tagsValue)
            ? tagsValue.Split(s_commaSeparator).ToArray()
            : null;
        string? releaseNotes = TryGetPropertyValue(json, ReleaseNotesPropertyName, out string? releaseNotesValue) ? releaseNotesValue : null;
        // URLs are parsed as relative or absolute, so a relative value such as "docs" is accepted.
        var projectUrl = TryGetPropertyValue(json, ProjectUrlPropertyName, out Uri? projectUrlValue) ? projectUrlValue : null;
        var repositoryUrl = TryGetPropertyValue(json, RepositoryUrlPropertyName, out Uri? repositoryUrlValue) ? repositoryUrlValue : null;
        string? icon = TryGetPropertyValue(json, IconPropertyName, out string? iconValue) ? iconValue : null;
        string? readme = TryGetPropertyValue(json, ReadmePropertyName, out string? readmeValue) ? readmeValue : null;

        return new PackageManifest(id, v, authors, description, tags, releaseNotes, projectUrl, repositoryUrl, icon, readme);
    }

    /// <summary>
    /// Missing, null and undefined properties report false; any other non-string kind, such as a
    /// number or an array, throws PackagingException. An empty string counts as present and is
    /// returned.
    /// </summary>
    private static bool TryGetPropertyValue(JsonElement element, string propertyName, [NotNullWhen(true)] out string? value)
    {
        if (element.TryGetProperty(propertyName, out var property))
        {
            if (property.ValueKind != JsonValueKind.Null && property.ValueKind != JsonValueKind.Undefined)
            {
                if (property.ValueKind != JsonValueKind.String)
                {
                    throw new PackagingException($"Invalid property '{propertyName}'. Expected a string value, but got '{property.ValueKind}'.");
                }
                string? propertyValue = property.GetString();
                if (propertyValue != null)
                {
                    value = propertyValue;
                    return true;
                }
            }
        }

        value = null;
        return false;
    }

    /// <summary>
    /// Builds on the string lookup, so a non-string value fails there; a malformed URI string is
    /// rethrown as PackagingException with the original as the inner exception.
    /// </summary>
    private static bool TryGetPropertyValue(JsonElement element, string propertyName, [NotNullWhen(true)] out Uri? value)
    {
        if (TryGetPropertyValue(element, propertyName, out string? uriString))
        {
            try
            {
                value = new Uri(uriString, UriKind.RelativeOrAbsolute);
                return true;
            }
            catch (UriFormatException ex)
            {
                throw new PackagingException($"Invalid property '{propertyName}'. {ex.Message}", ex);
            }
        }

        value = null;
        return false;
    }
}
