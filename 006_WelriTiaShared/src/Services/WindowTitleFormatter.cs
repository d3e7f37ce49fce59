using System.IO;
using WelriTia.Shared.Extensions;

namespace WelriTia.Shared.Services;

/// <summary>
/// Parts of a model window title: the model name plus an optional location string.
/// </summary>
internal readonly record struct ModelTitleParts(string Name, string Location) {
    /// <summary>True when the source contributes a location segment.</summary>
    public bool HasLocation => !string.IsNullOrEmpty(Location);
}

/// <summary>
/// Extensions of <see cref="ModelSourceDetail"/> that apply the detail to a file/folder path.
/// </summary>
internal static class ModelSourceDetailExtensions {
    /// <summary>
    /// Reduces <paramref name="path"/> per <paramref name="detail"/> to its last segment.
    /// <see cref="ModelSourceDetail.FullPath"/> (and an empty path) leave it unchanged.
    /// </summary>
    public static string ApplyToPath(this ModelSourceDetail detail, string path) {
        // Any detail value other than FullPath shortens the path; a null or empty path is returned as
        // is.
        if (detail == ModelSourceDetail.FullPath || string.IsNullOrEmpty(path))
            return path;

        // The file (folder) name only.
        var trimmed = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        var fileName = Path.GetFileName(trimmed);
        // Trimming separators first lets "C:\Models\Sales\" yield "Sales"; a bare root such as
        // "C:\" trims to "C:" and gives no name, so the original path is kept.
        return string.IsNullOrEmpty(fileName) ? path : fileName;
    }
}
