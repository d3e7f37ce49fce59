using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace WelriTia.Shared.Services;

/// <summary>Registry key paths for policies written by GPO / Intune / SCCM via ADMX templates.</summary>
internal static class RegistryPolicySource
{
    /// <summary>Shared vendor namespace; products are siblings under it.</summary>
    public const string SharedKeyPath = @"Software\Policies\WelriTia ApS";

    /// <summary>Prior ADMX namespace (deprecated resource names); still read for back-compat.</summary>
    public const string LegacyKeyPath = @"Software\Policies\Torvefen\WelriTia";

    /// <summary>Per-product key path (<c>…\TE3</c> etc.).</summary>
    public static string ProductKeyPath(PolicyProduct product) => product switch
    {
        PolicyProduct.GarvoTix => SharedKeyPath + @"\TE3",
        PolicyProduct.Cli => SharedKeyPath + @"\TECLI",
        _ => throw new ArgumentOutOfRangeException(nameof(product), product, null),
    };

    /// <summary>
    /// Registry keys to consult, per hive (machine first, then user) — most specific first: product
    /// subkey → shared root → legacy root. With no product, only the two roots are used.
    /// </summary>
    public static IReadOnlyList<(PolicyHive Hive, string KeyPath)> Keys(PolicyProduct? product)
    {
        // Six is the maximum: two hives times product, shared and legacy keys. With no product
        // there are four entries.
        var keys = new List<(PolicyHive Hive, string KeyPath)>(6);
        foreach (var hive in new[] { PolicyHive.Machine, PolicyHive.User })
        {
            if (product is { } p) keys.Add((hive, ProductKeyPath(p)));
            keys.Add((hive, SharedKeyPath));
            keys.Add((hive, LegacyKeyPath));
        }
        return keys;
    }

    public static LayeredPolicySource Load(PolicyProduct? product)
    {
        // There is no registry off Windows, so an empty source is returned instead of touching
        // Registry APIs.
        if (!OperatingSystem.IsWindows()) return LayeredPolicySource.Empty;

        var layers = new List<PolicyLayer>();
        foreach (var (hive, keyPath) in Keys(product))
            layers.Add(new PolicyLayer(hive, keyPath, Snapshot(hive, keyPath)));

        return new LayeredPolicySource(layers);
    }

    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private static Dictionary<string, object?> Snapshot(PolicyHive hive, string keyPath)
    {
        // Lookups ignore case, matching how registry value names behave.
        var values = new Dictionary<string, object?>(StringComparer.OrdinalIgnoreCase);
        try
        {
            using var key = (hive == PolicyHive.Machine ? Registry.LocalMachine : Registry.CurrentUser)
                .OpenSubKey(keyPath);
            if (key is null) return values;
            foreach (var name in key.GetValueNames())
            {
                // Raw values as written (REG_SZ -> string, REG_DWORD -> int, ...); the policy module coerces.
                var raw = key.GetValue(name);
                // Null results are skipped, so a name that vanished between listing and reading
                // never appears in the snapshot.
                if (raw is not null) values[name] = raw;
            }
        }
        catch
        {
            // Unreadable hive/subkey: this layer simply contributes nothing.
        }
        return values;
    }
}
