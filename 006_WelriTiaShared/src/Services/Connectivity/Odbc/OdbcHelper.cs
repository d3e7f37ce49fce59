/*
 * Discovers ODBC drivers and data source names on Windows. Installed driver names come from the
 * ODBC installer API in odbccp32.dll. DSNs come from the "ODBC Data Sources" registry key, read
 * under the current user first and then under the local machine. IsDatabricksOdbcAvailable picks
 * the preferred Databricks-capable driver and stores its name in a static property for later use.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using WelriTia.Utils;

namespace WelriTia.Shared.Services.Connectivity.Odbc
{
    internal static class OdbcHelper
    {
        private const string SimbaSparkOdbcDriver = "Simba Spark ODBC Driver";
        private const string DatabricksOdbcDriver = "Databricks ODBC Driver";

        /// <summary>
        /// Set only by IsDatabricksOdbcAvailable and never cleared there, so a failed later check
        /// keeps an earlier value.
        /// </summary>
        internal static string AvailableDatabricksOdbcDriver { get; set; }
        private const string ODBC_LOC_IN_REGISTRY = @"SOFTWARE\ODBC\";
        private const string ODBC_INI_LOC_IN_REGISTRY = @"SOFTWARE\ODBC\ODBC.INI\";
        private const string DSN_LOC_IN_REGISTRY = @"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources\";
        private const string ODBCINST_INI_LOC_IN_REGISTRY = @"SOFTWARE\ODBC\ODBCINST.INI\";
        private const string ODBC_DRIVERS_LOC_IN_REGISTRY = ODBCINST_INI_LOC_IN_REGISTRY + @"ODBC Drivers\";

        /// <summary>
        /// Fills the buffer with driver names, each ending in a null character, with one more null
        /// closing the list. The third argument reports how many characters were written.
        /// </summary>
        [DllImport("odbccp32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SQLGetInstalledDriversW(char[] lpszBuf, ushort cbufMax, out ushort pcbBufOut);

        public static string[] GetOdbcDriverNames()
        {
            string[] driver = null;
            char[] buf = new char[65535];
            // The buffer length 65535 is the largest value the ushort size parameter can hold.
            bool result = SQLGetInstalledDriversW(buf, 65535, out ushort outBufSize);

            // On failure the method returns null rather than an empty array, and callers must
            // handle that.
            if (result)
            {
                // Dropping the last character removes the list's closing null. For a count of 5
                // over "A\0B\0\0", the copy is "A\0B\0", and Split returns "A", "B" and a trailing
                // empty entry.
                char[] trimmedBuffer = new char[outBufSize - 1];
                Array.Copy(buf, trimmedBuffer, (outBufSize - 1));
                driver = (new string(trimmedBuffer)).Split('\0');
            }
            return driver;
        }

        public static bool IsDatabricksOdbcAvailable()
        {
            // A null driver list is treated as empty.
            var driverNames = GetOdbcDriverNames() ?? Array.Empty<string>();
#pragma warning disable CA1310
            // Case-insensitive. The Databricks driver is preferred, and Simba Spark is used only
            // when the Databricks driver is absent.
            if (driverNames.Any(s => StringHelper.EqualsI(s, DatabricksOdbcDriver))) {
                AvailableDatabricksOdbcDriver = DatabricksOdbcDriver;
            } else if (driverNames.Any(s => StringHelper.EqualsI(s, SimbaSparkOdbcDriver))) {
                AvailableDatabricksOdbcDriver = SimbaSparkOdbcDriver;
            }
#pragma warning restore CA1310
            return AvailableDatabricksOdbcDriver != null;
        }

        public static string GetDriverName(string dsnName)
        {
            // A user DSN shadows a system DSN of the same name. The result is null when neither
            // scope has the name.
            var resolvedDsn = GetUserDSNList().FirstOrDefault(o => StringHelper.EqualsI(o.Dsn, dsnName));
            if (resolvedDsn != null)
            {
                return resolvedDsn.Driver;
            }
            
            resolvedDsn = GetSystemDSNList().FirstOrDefault(o => StringHelper.EqualsI(o.Dsn, dsnName));
            if (resolvedDsn != null)
            {
                return resolvedDsn.Driver;
            }

            return null;
        }

        public static IImmutableList<OdbcDsnInfo> GetSystemDSNList()
        {
            return GetDSNList(Registry.LocalMachine, DsnVisibility.System);
        }

        public static IImmutableList<OdbcDsnInfo> GetUserDSNList()
        {
            return GetDSNList(Registry.CurrentUser, DsnVisibility.User);
        }

        /// <summary>
        /// Each value name under the data sources key is a DSN name, and that value's data is its
        /// driver name. A missing key or a null base key yields an empty list.
        /// </summary>
        private static IImmutableList<OdbcDsnInfo> GetDSNList(RegistryKey baseKey, DsnVisibility visibility)
        {
            if (baseKey == null) return ImmutableList<OdbcDsnInfo>.Empty;

            var dsnList = new List<OdbcDsnInfo>();

            RegistryKey dataSourcesKey = RegistryHelper.OpenComplexSubKey(baseKey, DSN_LOC_IN_REGISTRY, false);
            if (dataSourcesKey != null)
            {
                // get the DSN names from the data sources key
                string[] dsnNames = dataSourcesKey.GetValueNames();
                
                if (dsnNames != null)
                {
                    // for each DSN name found, get the driver string
                    foreach (var dsnName in dsnNames)
                    {
                        OdbcDsnInfo dsn = GetDSN(baseKey, dsnName, visibility);
                        if (dsn != null) dsnList.Add(dsn);
                    }
                }

                // The key is closed only after every DSN has been read from it.
                dataSourcesKey.Close();
            }

            return ImmutableList.ToImmutableList(dsnList);
        }

        /// <summary>
        /// Reopens the same data sources key for each DSN and reads the value stored under dsnName.
        /// Driver stays null if the key cannot be opened.
        /// </summary>
        private static OdbcDsnInfo GetDSN(RegistryKey baseKey, string dsnName, DsnVisibility visibility)
        {
            string driver = null;
            RegistryKey driversKey = null;

            // get driver name from data sources
            driversKey = RegistryHelper.OpenComplexSubKey(baseKey, DSN_LOC_IN_REGISTRY, false);
            if (driversKey != null)
            {
                driver = driversKey.GetValue(dsnName).ToString();
                driversKey.Close();
            }

            return new OdbcDsnInfo
            {
                Dsn = dsnName,
                Driver = driver,
                Visibility = visibility
            };
        }
    }
}
