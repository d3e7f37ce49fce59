/*
 * Maps each of the three proxy types to its localized name in Strings; any other value throws
 * ArgumentOutOfRangeException instead of returning a name.
 */
using System;
using WelriTia.Shared.Localization;

namespace WelriTia.Shared.Services
{
    internal static class ProxyTypeExtensions
    {
        public static string GetDisplayName(this ProxyType proxyType) => proxyType switch
        {
            ProxyType.None => Strings.ProxyTypeNone,
            ProxyType.System => Strings.ProxyTypeSystem,
            ProxyType.CustomProxy => Strings.ProxyTypeCustom,
            _ => throw new ArgumentOutOfRangeException(nameof(proxyType), proxyType, null)
        };
    }
}
