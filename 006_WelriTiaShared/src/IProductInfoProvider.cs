/// <summary>Provides product name and version information.</summary>
internal interface IProductInfoProvider
{
    /// <summary>Gets the name of the product.</summary>
    string ProductName { get; }

    /// <summary>Gets the version of the product.</summary>
    string ProductVersion { get; }
}
