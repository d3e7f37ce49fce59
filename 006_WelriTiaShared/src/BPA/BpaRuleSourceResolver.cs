/*
 * Decides which BPA rule sources to use by checking layers in a fixed order and returning the
 * first that supplies anything, tagged with that layer. Each candidate must pass IsAcceptedSource,
 * which takes any http or https URL or an existing file path. The desktop layer builds two default
 * paths, one under local and one under shared application data. For the shared path,
 * DetermineDesktopRulesFile chooses between two folder names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WelriTia.Shared.BPA;

/// <summary>
/// BPA 规则加载优先级：
///   1. 调用方显式传入（ExplicitSources）
///   2. 环境变量（EnvironmentVariableName）
///   3. 调用方传入的已解析配置路径（ConfiguredSources）
///   4. IncludeDesktopDefaults → 桌面默认规则文件
/// </summary>
internal sealed class BpaRuleSourceOptions
{
    /// <summary>调用方显式传入的规则源（最高优先级）。</summary>
    public IReadOnlyList<string> ExplicitSources { get; set; }

    /// <summary>环境变量名，读到合法路径/URL 则作为规则源。</summary>
    public string EnvironmentVariableName { get; set; }

    /// <summary>调用方已经解析好的配置路径。</summary>
    public IReadOnlyList<string> ConfiguredSources { get; set; }

    /// <summary>为 true 时读取桌面默认规则文件。</summary>
    public bool IncludeDesktopDefaults { get; set; }
}

/// <summary>
/// Result of Resolve: the accepted sources and the layer they came from; None always comes with an
/// empty list.
/// </summary>
internal sealed class BpaRuleSourceResolution
{
    public BpaRuleSourceResolution(IReadOnlyList<string> sources, BpaRuleSourceLayer layer)
    {
        Sources = sources;
        Layer = layer;
    }

    public IReadOnlyList<string> Sources { get; }
    public BpaRuleSourceLayer Layer { get; }
}

internal static class BpaRuleSourceResolver
{
    internal const string RulesFileName = "BPARules.json";
    private const string WelriTia2FolderName = "WelriTia";
    private const string GarvoTixFolderName = "GarvoTix";

    public static bool IsRuleUrl(string value)
    {
        return !string.IsNullOrWhiteSpace(value) &&
               Uri.TryCreate(value, UriKind.Absolute, out var uri) &&
               (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }

    /// <summary>
    /// URLs are accepted without being fetched. Other values must name an existing file, and
    /// relative paths are resolved against the current directory.
    /// </summary>
    public static bool IsAcceptedSource(string value)
    {
        if (string.IsNullOrWhiteSpace(value)) return false;
        if (IsRuleUrl(value)) return true;
        return File.Exists(value);
    }

    public static BpaRuleSourceResolution Resolve(BpaRuleSourceOptions options)
    {
        if (options == null) throw new ArgumentNullException(nameof(options));

        // A non-empty explicit list claims the result even if filtering leaves nothing in it, so
        // later layers are not checked; the configured list works the same way.
        if (options.ExplicitSources != null && options.ExplicitSources.Count > 0)
            return new BpaRuleSourceResolution(Filter(options.ExplicitSources), BpaRuleSourceLayer.Explicit);

        if (!string.IsNullOrEmpty(options.EnvironmentVariableName))
        {
            // An unset variable, or a value that is neither a URL nor an existing file, falls
            // through to the next layer.
            var env = Environment.GetEnvironmentVariable(options.EnvironmentVariableName);
            if (IsAcceptedSource(env))
                return new BpaRuleSourceResolution(new[] { env! }, BpaRuleSourceLayer.Environment);
        }

        if (options.ConfiguredSources != null && options.ConfiguredSources.Count > 0)
            return new BpaRuleSourceResolution(Filter(options.ConfiguredSources), BpaRuleSourceLayer.Configured);

        if (options.IncludeDesktopDefaults)
        {
            // Unlike the list layers above, this layer falls through when neither default file
            // exists.
            var desktop = Filter(GetDesktopDefaultSources());
            if (desktop.Count > 0)
                return new BpaRuleSourceResolution(desktop, BpaRuleSourceLayer.DesktopDefaults);
        }

        return new BpaRuleSourceResolution(Array.Empty<string>(), BpaRuleSourceLayer.None);
    }

    /// <summary>
    /// 桌面默认规则文件：%LOCALAPPDATA%\GarvoTix\BPARules.json，以及 ProgramData 下的 GarvoTix 或 WelriTia 规则文件。
    /// </summary>
    public static IReadOnlyList<string> GetDesktopDefaultSources()
    {
        // These paths are built whether or not the files exist; Resolve filters out the missing
        // ones.
        return new[]
        {
            GetGarvoTixRulesFile(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)),
            DetermineDesktopRulesFile(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)),
        };
    }

    /// <summary>
    /// Only the existence of te2 and te3 is checked here; when neither exists, te3 is still
    /// returned and Filter then drops it.
    /// </summary>
    internal static string DetermineDesktopRulesFile(string basePath)
    {
        var te2 = GetWelriTia2RulesFile(basePath);
        var te3 = GetGarvoTixRulesFile(basePath);
        // The GarvoTix file is preferred. The WelriTia file is returned only when it exists and the
        // GarvoTix one does not.
        if (!File.Exists(te2) || File.Exists(te3))
            return te3;
        return te2;
    }

    internal static string GetWelriTia2RulesFile(string basePath) =>
        Path.Combine(basePath, WelriTia2FolderName, RulesFileName);

    internal static string GetGarvoTixRulesFile(string basePath) =>
        Path.Combine(basePath, GarvoTixFolderName, RulesFileName);

    private static IReadOnlyList<string> Filter(IEnumerable<string> sources)
    {
        return sources.Where(IsAcceptedSource).ToList();
    }
}
