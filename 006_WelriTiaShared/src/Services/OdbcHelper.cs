/*
 * Lists the ODBC data sources known to the driver manager by calling odbc32.dll directly. It
 * allocates an environment handle, calls SQLDataSources once with fetch-first and then repeatedly
 * with fetch-next. Each successful call adds one source name and its driver description to the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace WelriTia.Shared.Services
{
    internal static class OdbcHelper
    {
        [DllImport("odbc32.dll")]
        private static extern int SQLDataSources(IntPtr EnvHandle,
                                                 int Direction,
                                    StringBuilder ServerName,
                                                 int ServerNameBufferLenIn,
                                          ref    int ServerNameBufferLenOut,
                                    StringBuilder Driver,
                                                 int DriverBufferLenIn,
                                          ref    int DriverBufferLenOut);
        [DllImport("odbc32.dll")]
        private static extern int SQLAllocEnv(ref IntPtr EnvHandle);
        public static List<OdbcSource> ListOdbcsources()
        {
            IntPtr EnvHandle = IntPtr.Zero;
            List<OdbcSource> result = new List<OdbcSource>();
            // If the environment cannot be allocated, the empty list is returned.
            if (SQLAllocEnv(ref EnvHandle) != -1)
            {
                int Res;
                const int MAX_DSN_LENGTH = 1024;
                // Both buffers are reused on every call, and each value is copied out with
                // ToString before the next fetch overwrites it.
                StringBuilder DSNBuffer = new StringBuilder(MAX_DSN_LENGTH);
                StringBuilder DescriptionBuffer = new StringBuilder(MAX_DSN_LENGTH);
                const int SQL_FETCH_FIRST = 32;
                const int SQL_FETCH_NEXT = 1, SQL_SUCCESS = 0;
                int S1 = 0, S2 = 0;

                Res = SQLDataSources(EnvHandle, SQL_FETCH_FIRST, DSNBuffer, DSNBuffer.Capacity, ref S1, DescriptionBuffer, DescriptionBuffer.Capacity, ref S2);
                // Any return other than success, including the end-of-list code, stops the loop.
                while (Res == SQL_SUCCESS)
                {
                    // Driver receives the second buffer, which SQLDataSources fills with the
                    // driver description.
                    result.Add(new OdbcSource() { Dsn = DSNBuffer.ToString(), Driver = DescriptionBuffer.ToString() });
                    Res = SQLDataSources(EnvHandle, SQL_FETCH_NEXT, DSNBuffer, DSNBuffer.Capacity, ref S1, DescriptionBuffer, DescriptionBuffer.Capacity, ref S2);
                }
            }
            return result;
        }
    }

    internal class OdbcSource
    {
        public string Dsn { get; set; }
        public string Driver { get; set; }
    }
}
