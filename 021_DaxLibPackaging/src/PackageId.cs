/*
 * Case-insensitive package identifier that can only be obtained through Parse or TryParse, so
 * every instance holds a string accepted by PackageIdValidator. JSON and type conversion go
 * through the converters named in its attributes, while equality, hashing and both operators
 * ignore case.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;
using DaxLib.Packaging.Converters;

namespace DaxLib.Packaging;

[JsonConverter(typeof(PackageIdJsonConverter))]
[System.ComponentModel.TypeConverter(typeof(PackageIdTypeConverter))]
public sealed class PackageId : IEquatable<PackageId>
{
    public const string AnnotationName = "DAXLIB_PackageId";

    private readonly string _value;

    private PackageId(string value)
    {
        _value = value;
    }

    /// <summary>
    /// The normalized and full forms both return the stored value unchanged; this one also
    /// lowercases it with the invariant culture, so "Dax.Lib" becomes "dax.lib".
    /// </summary>
    public string ToNormalizedLowerString()
    {
        return ToNormalizedString().ToLowerInvariant();
    }

    public string ToNormalizedString()
    {
        return ToString();
    }

    public string ToFullString()
    {
        return ToString();
    }

    public bool Equals(PackageId? other)
    {
        return other is not null && StringComparer.OrdinalIgnoreCase.Equals(_value, other._value);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as PackageId);
    }

    public override int GetHashCode()
    {
        return StringComparer.OrdinalIgnoreCase.GetHashCode(_value);
    }

    public override string ToString()
    {
        return _value;
    }

    public static bool operator !=(PackageId left, PackageId right)
    {
        return !(left == right);
    }

    /// <summary>
    /// Two nulls are equal and a single null is not; otherwise the case-insensitive Equals decides.
    /// </summary>
    public static bool operator ==(PackageId? left, PackageId? right)
    {
        if (left is null && right is null)
        {
            return true;
        }

        if (left is null || right is null)
        {
            return false;
        }

        return left.Equals(right);
    }

    /// <summary>
    /// A null or empty value gets its own message, while whitespace or a pattern failure gets the
    /// "invalid" one.
    /// </summary>
    public static PackageId Parse(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentException("Package ID cannot be null or empty.", nameof(value));
        }

        if (!TryParse(value, out var packageId))
        {
            throw new ArgumentException($"Package ID '{value}' is invalid.", nameof(value));
        }

        return packageId;
    }

    public static bool TryParse(string? value, [NotNullWhen(true)] out PackageId? packageId)
    {
        if (value != null && PackageIdValidator.IsValidPackageId(value))
        {
            packageId = new PackageId(value);
            return true;
        }

        packageId = null;
        return false;
    }
}
