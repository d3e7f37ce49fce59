/*
 * Looks up one raw policy value by name, returning null when absent.
 */
namespace WelriTia.Shared.Services
{
    internal interface IPolicySource
    {
        PolicyRawValue? TryGet(string name);
    }
}
