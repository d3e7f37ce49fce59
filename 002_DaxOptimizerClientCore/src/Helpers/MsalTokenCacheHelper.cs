/*
 * Persists MSAL token caches to one file under the user's local application data folder, encrypted
 * with DPAPI through Cryptography. MSAL calls the before-access hook to load the file into the
 * cache, and the after-access hook to write it back when the cache changed. One static lock
 * serializes these file reads and writes within the process.
 */
namespace Dax.Optimizer.Client.Core.Helpers
{
    using Dax.Optimizer.Client.Core.Security;
    using Microsoft.Identity.Client;
    using System;
    using System.IO;

    internal static class MsalTokenCacheHelper
    {
        private static readonly object _tokenCacheLock = new();

        private static readonly string _tokenCachePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DaxOptimizer");
        private static readonly string _tokenCacheFile = Path.Combine(_tokenCachePath, "msalcache.bin3");

        private static void BeforeAccessCallback(TokenCacheNotificationArgs args)
        {
            lock (_tokenCacheLock)
            {
                // A missing or empty file passes null to DeserializeMsalV3; a file that fails to
                // decrypt throws from Unprotect, and on non-Windows any non-empty file throws
                // PlatformNotSupportedException.
                byte[]? tokenCacheBytes = null;
                if (File.Exists(_tokenCacheFile))
                {
                    var tokenCacheProtectedBytes = File.ReadAllBytes(_tokenCacheFile);
                    if (tokenCacheProtectedBytes.Length > 0)
                    {
                        tokenCacheBytes = Cryptography.Unprotect(tokenCacheProtectedBytes);
                    }
                }

                args.TokenCache.DeserializeMsalV3(tokenCacheBytes);
            }
        }

        private static void AfterAccessCallback(TokenCacheNotificationArgs args)
        {
            // Skipped when MSAL reports no change, so plain reads never rewrite the file; the
            // directory is created on demand before each write.
            if (args.HasStateChanged)
            {
                lock (_tokenCacheLock)
                {
                    var tokenCacheProtectedBytes = Cryptography.Protect(args.TokenCache.SerializeMsalV3());
                    Directory.CreateDirectory(_tokenCachePath);
                    File.WriteAllBytes(_tokenCacheFile, tokenCacheProtectedBytes);
                }
            }
        }

        /// <summary>
        /// Both hooks are set together: the before hook loads the state that the after hook later
        /// saves.
        /// </summary>
        public static void RegisterCache(ITokenCache tokenCache)
        {
            ArgumentNullException.ThrowIfNull(tokenCache, nameof(tokenCache));

            tokenCache.SetBeforeAccess(BeforeAccessCallback);
            tokenCache.SetAfterAccess(AfterAccessCallback);
        }

        public static void UnregisterCache(ITokenCache tokenCache)
        {
            ArgumentNullException.ThrowIfNull(tokenCache, nameof(tokenCache));

            tokenCache.SetBeforeAccess(null);
            tokenCache.SetAfterAccess(null);
        }
    }
}
