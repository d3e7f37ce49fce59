using System;

namespace WelriTia.Shared
{
    internal static class GlobalSettings
    {
        public static string InstanceID { get; } = Guid.NewGuid().ToString("D");
        /// <summary>
        /// A new GUID is made per process, so the name differs on every run: "WelriTia_" followed by
        /// the 36-character GUID.
        /// </summary>
        public static string ApplicationName { get; } = "WelriTia_" + InstanceID;
    }
}
