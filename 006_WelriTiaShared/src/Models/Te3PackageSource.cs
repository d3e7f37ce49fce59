using DaxLib.Client.Models;
using DaxLib.Packaging;
using Newtonsoft.Json;
using System.IO;
using System.Text;
using System.Reflection;

namespace WelriTia.Shared.Models;

/// <summary>
/// A key for uniquely identifying any package within the system.
/// </summary>
/// <param name="Provider">Asset loader which serves chosen package.</param>
/// <param name="PackageId">Id of the package.</param>
/// <param name="Version">Selected version of the package.</param>
internal record Te3PackageKey([property: JsonRequired] Uri Provider, [property: JsonRequired] PackageId PackageId, [property: JsonRequired] PackageVersion Version)
{
    /// <summary>
    /// Fetched once, because the platform list does not change while the process runs.
    /// </summary>
    private static readonly char[] invalidFilenameChars = Path.GetInvalidFileNameChars();

    /// <summary>
    /// Asset name which is safe for file storage.
    /// </summary>
    public string ToFilename(string extension) => NormalizeFilename((ToImageKey() + extension));

    /// <summary>
    /// Assets name which can be used as image key.
    /// </summary>
    /// <returns></returns>
    public string ToImageKey()
    {
        // Example: host "a.b", path "/p", package "X", version "1.0" gives "b.a/p-X-1.0". Scheme
        // and port are not included.
        return $"{ReverseHost(this.Provider.Host)}{this.Provider.AbsolutePath}-{this.PackageId}-{this.Version}";
    }

    /// <summary>
    /// Empty labels from leading, trailing or doubled dots are dropped before the labels are
    /// reversed.
    /// </summary>
    private static string ReverseHost(string host) => string.Join('.', host.Split('.', StringSplitOptions.RemoveEmptyEntries).AsEnumerable().Reverse());

    private static string NormalizeFilename(ReadOnlySpan<char> filename)
    {
        // Capacity allows roughly one escape per two characters before the buffer grows.
        var sb = new StringBuilder(filename.Length * 3 / 2);
        // The path's '/' is always invalid in file names, so ToFilename always escapes it.
        // Characters up to 0xFF become two hex digits, so '/' becomes %2F; higher characters
        // become four.
        foreach (var c in filename)
        {
            // Check if char is in invalid characters set
            if (!invalidFilenameChars.Contains(c))
                // If valid add it to result
                sb.Append(c);
            else
                // Else add it as escaped in format %CODE% (%20 for space)
                sb.AppendFormat(c > 0xff ? "%{0:X4}" : "%{0:X2}", (ushort)c);
        }

        return sb.ToString();
    }
}

/// <summary>
/// Exists for TE3-specific metadata and formatting for package metadata.
/// </summary>
[Serializable]
internal class Te3PackageMetadata : PackageMetadata, ICloneable
{
    public Te3PackageMetadata() { }

    public Te3PackageMetadata(Uri provider, PackageMetadata metadata)
    {
        ArgumentNullException.ThrowIfNull(metadata);

        // GetFields does not return private fields declared on base types of the runtime type, so
        // those are not copied. Auto-property backing fields are set here, then again through
        // setters below.
        var metadataType = metadata.GetType();
        var allFields = metadataType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
        var allProperties = metadataType.GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

        foreach (var field in allFields)
            field.SetValue(this, field.GetValue(metadata));
        foreach (var property in allProperties)
            if (property.CanRead && property.CanWrite)
                property.SetValue(this, property.GetValue(metadata));

        // Assigned last, so a Provider copied from a Te3PackageMetadata source cannot override the
        // argument.
        this.Provider = provider;
    }

    public Uri Provider { get; set; }

    /// <summary>
    /// Built fresh on each access and left out of JSON because it derives from other members.
    /// </summary>
    [JsonIgnore] public Te3PackageKey Key => new(Provider, PackageId, Version);

    /// <summary>
    /// Shallow copy: reference-type members are shared with the original.
    /// </summary>
    public Te3PackageMetadata Clone() => (Te3PackageMetadata)MemberwiseClone();

    object ICloneable.Clone() => this.Clone();

}
