using System;
using WelriTia.TOMWrapper;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.Scripting
{
    /// <summary>
    /// The kind of Analysis Services host a database lives on, as far as its server tells.
    /// </summary>
    internal enum AsServerType
    {
        None,
        AzureAS,
        PowerBIPremium,
        PbiDesktop,
        FabricWorkspace,
        SsasTabularVM
    }

    internal static class ServerTypeExtensions
    {
        /// <summary>
        /// Power BI Desktop is told by the database, Azure Analysis Services and Power BI / Fabric
        /// workspaces by the server's address; any other server is None.
        /// </summary>
        public static AsServerType GetServerType(this TOM.Database database)
        {
            if (database?.Server == null) return AsServerType.None;
            if (database.IsPBIDesktop()) return AsServerType.PbiDesktop;
            var name = database.Server.Name ?? string.Empty;
            if (name.StartsWith("asazure://", StringComparison.OrdinalIgnoreCase)) return AsServerType.AzureAS;
            if (name.StartsWith("powerbi://", StringComparison.OrdinalIgnoreCase)) return AsServerType.PowerBIPremium;
            return AsServerType.None;
        }

        /// <summary>
        /// The member of <typeparamref name="T"/> with the same name as <paramref name="value"/>, or null.
        /// </summary>
        public static T? TryParseTo<T>(this Enum value) where T : struct, Enum
        {
            return Enum.TryParse<T>(value.ToString(), true, out var result) ? result : null;
        }
    }
}
