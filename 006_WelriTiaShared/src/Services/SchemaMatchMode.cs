/*
 * Whether schema names must match exactly or may match fuzzily.
 */
namespace WelriTia.Shared.Services;

internal enum SchemaMatchMode
{
    Exact,
    Fuzzy
}
