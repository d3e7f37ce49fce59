/*
 * Proxy choice: no proxy, the system setting, or a custom proxy.
 */
namespace WelriTia.Shared.Services;

internal enum ProxyType
{
    None,
    System,
    CustomProxy
}
