namespace WelriTia.Shared.Services.Connectivity.OleDb;
/// <summary>
/// Represents a provider info entry from the Windows Registry.
/// Acts as a boundary if we choose to source data from multiple places (e.g. Registry, SQL Server views).
/// </summary>
/// <param name="Name">The display name (e.g. "Microsoft OLE DB Provider for SQL Server")</param>
/// <param name="Clsid">The Class ID (GUID) representing the provider (e.g. {0C7FF16C-6AF7-4537-874C-90C10E8221F8})</param>
internal readonly record struct OleDbProviderInfo(string Name, string Clsid);
