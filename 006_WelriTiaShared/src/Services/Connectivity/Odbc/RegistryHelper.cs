/*
 * Opens a nested registry key by walking a backslash-separated path one segment at a time,
 * read-only or writable as requested.
 */
using Microsoft.Win32;

namespace WelriTia.Shared.Services.Connectivity.Odbc
{
    internal static class RegistryHelper
    {
        public static RegistryKey OpenComplexSubKey(RegistryKey baseKey, string complexKeyStr, bool writable)
        {
            int startIdx = 0;
            int endIdx = 0;
            string subKeyName = complexKeyStr;
            RegistryKey subKey = baseKey;

            // A null base key gives null. A null path returns the base key itself.
            if (baseKey == null) return null;
            if (complexKeyStr is null) return subKey;

            // For "A\B\", this opens A, then B. The final empty segment is skipped, as are empty
            // segments from doubled backslashes. The walk stops early with null once a segment
            // does not exist.
            do
            {
                endIdx = complexKeyStr.IndexOf("\\", startIdx);
                if (endIdx != -1)
                {
                    subKeyName = complexKeyStr.Substring(startIdx, endIdx - startIdx);
                    startIdx = endIdx + 1;
                }
                else
                {
                    subKeyName = complexKeyStr.Substring(startIdx);
                }

                if (!string.Equals(subKeyName, System.String.Empty))
                {
                    subKey = subKey.OpenSubKey(subKeyName, writable);
                }

            } while (endIdx != -1 && subKey != null);

            return subKey;
        }
    }
}
