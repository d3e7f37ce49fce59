/*
 * Immutable record that holds a product name and version and exposes them through
 * IProductInfoProvider.
 */
using System.Windows.Forms;

namespace WelriTia;

internal record ProductInfoProvider(string ProductName, string ProductVersion) : IProductInfoProvider;
