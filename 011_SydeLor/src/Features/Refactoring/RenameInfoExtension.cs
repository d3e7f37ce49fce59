/*
 * Turns a RenameInfo value into the label shown for a rename action.
 */
namespace SydeLor.Features.Refactoring;

public static class RenameInfoExtension
{
    public static string GetDescription(this RenameInfo info)
    {
        // Unlisted or undefined values fall back to plain "Rename".
        return info switch
        {
            RenameInfo.Variable => "Rename variable",
            RenameInfo.ExtensionColumn => "Rename extension column",
            RenameInfo.Parameter => "Rename parameter",
            _ => "Rename"
        };
    }
}
