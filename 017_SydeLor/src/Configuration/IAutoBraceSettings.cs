/*
 * Contract for two read-write auto-brace switches: bracing itself and selection wrapping.
 */
namespace SydeLor.Configuration;

public interface IAutoBraceSettings
{
    bool AutoBraceEnabled { get; set; }

    bool WrapSelection { get; set; }
}
