using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DaxLib.Packaging.Converters;

/// <summary>
/// A list of strings held in JSON as one comma-separated string: ["a", "b"] is "a,b".
/// </summary>
public sealed class CommaSeparatedStringListJsonConverter : JsonConverter<IReadOnlyList<string>>
{
    public override IReadOnlyList<string> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        => (reader.GetString() ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();

    public override void Write(Utf8JsonWriter writer, IReadOnlyList<string> value, JsonSerializerOptions options)
        => writer.WriteStringValue(string.Join(",", value));
}

/// <summary>
/// A <see cref="PackageId"/> held in JSON as its string.
/// </summary>
public sealed class PackageIdJsonConverter : JsonConverter<PackageId>
{
    public override PackageId Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        => PackageId.Parse(reader.GetString()!);

    public override void Write(Utf8JsonWriter writer, PackageId value, JsonSerializerOptions options)
        => writer.WriteStringValue(value.ToString());
}

/// <summary>
/// A <see cref="PackageVersion"/> held in JSON as its normalized string.
/// </summary>
public sealed class PackageVersionJsonConverter : JsonConverter<PackageVersion>
{
    public override PackageVersion Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        => PackageVersion.Parse(reader.GetString()!);

    public override void Write(Utf8JsonWriter writer, PackageVersion value, JsonSerializerOptions options)
        => writer.WriteStringValue(value.ToNormalizedString());
}

/// <summary>
/// Converts a <see cref="PackageId"/> from and to its string (property grids, Newtonsoft.Json).
/// </summary>
public sealed class PackageIdTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
        => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value)
        => value is string s ? PackageId.Parse(s) : base.ConvertFrom(context, culture, value);

    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
        => destinationType == typeof(string) && value is PackageId id ? id.ToString() : base.ConvertTo(context, culture, value, destinationType);
}

/// <summary>
/// Converts a <see cref="PackageVersion"/> from and to its normalized string (property grids, Newtonsoft.Json).
/// </summary>
public sealed class PackageVersionTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
        => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value)
        => value is string s ? PackageVersion.Parse(s) : base.ConvertFrom(context, culture, value);

    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType)
        => destinationType == typeof(string) && value is PackageVersion v ? v.ToNormalizedString() : base.ConvertTo(context, culture, value, destinationType);
}
