#region Imports

using System.Text.Json;
using Microsoft.Win32;

#endregion

namespace WelriTia.Shared.Services;

/// <summary>Which registry hive a policy value was read from.</summary>
internal enum PolicyHive
{
    /// <summary>
    /// Machine is 0, so it is the default when no hive is set.
    /// </summary>
    Machine,
    User,
}

/// <summary>Which product's policy to read.</summary>
internal enum PolicyProduct
{
    GarvoTix,
    Cli,
}
