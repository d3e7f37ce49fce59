/*
 * Wraps NuGetVersion so package versions parse, compare and order as NuGet versions while carrying
 * their own JSON and TypeConverter attributes. Parse throws ArgumentException on empty or invalid
 * text, and TryParse returns false instead. Both copy the parsed NuGetVersion through the private
 * constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using DaxLib.Packaging.Converters;
using NuGet.Versioning;

namespace DaxLib.Packaging;

/// <summary>
/// A package version: a semantic version compared and ordered as NuGet does (1.0 equals 1.0.0,
/// prereleases sort before their release, build metadata is ignored).
/// </summary>
[JsonConverter(typeof(PackageVersionJsonConverter))]
[System.ComponentModel.TypeConverter(typeof(PackageVersionTypeConverter))]
public sealed class PackageVersion : NuGetVersion
{
    private PackageVersion(NuGetVersion version) : base(version)
    {
    }

    /// <summary>
    /// Hides NuGetVersion.Parse so callers get a PackageVersion back.
    /// </summary>
    public static new PackageVersion Parse(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentException("Package version cannot be null or empty.", nameof(value));
        }

        // "1.0.0-beta" passes; "abc" reaches this check and throws with the invalid-version
        // message.
        if (!TryParse(value, out var version))
        {
            throw new ArgumentException($"Package version '{value}' is invalid.", nameof(value));
        }

        return version;
    }

    public static bool TryParse(string? value, [NotNullWhen(true)] out PackageVersion? version)
    {
        if (NuGetVersion.TryParse(value, out NuGetVersion? parsed))
        {
            version = new PackageVersion(parsed);
            return true;
        }

        version = null;
        return false;
    }
}
