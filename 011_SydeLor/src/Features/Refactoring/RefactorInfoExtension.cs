/*
 * Maps each refactoring kind to a localized caption for menus, and each method falls back to a
 * generic caption for any value it does not list.
 */
using SydeLor.Localization;

namespace SydeLor.Features.Refactoring;
public static class RefactorInfoExtension
{
    public static string GetDescription(this RenameInfo info)
    {
        return info switch
        {
            RenameInfo.Variable => Strings.RefactorRenameVariable,
            RenameInfo.ExtensionColumn => Strings.RefactorRenameExtensionColumn,
            RenameInfo.Parameter => Strings.RefactorRenameParameter,
            _ => Strings.RefactorRename
        };
    }

    /// <summary>
    /// The flag chooses the with-dependencies caption in every branch; for example, DefineInfo.Udf
    /// with true gives RefactorDefineFunctionWithDeps.
    /// </summary>
    public static string GetDescription(this DefineInfo info, bool includeDependencies)
    {
        return info switch
        {
            DefineInfo.Measure => includeDependencies ? Strings.RefactorDefineMeasureWithDeps : Strings.RefactorDefineMeasure,
            DefineInfo.Udf => includeDependencies ? Strings.RefactorDefineFunctionWithDeps : Strings.RefactorDefineFunction,
            _ => includeDependencies ? Strings.RefactorDefineSelectionWithDeps : Strings.RefactorDefineSelection
        };
    }

    /// <summary>
    /// Values other than Measure and Udf get the generic inline-selection caption.
    /// </summary>
    public static string GetDescription(this InlineInfo info)
    {
        return info switch
        {
            InlineInfo.Measure => Strings.RefactorInlineMeasure,
            InlineInfo.Udf => Strings.RefactorInlineFunction,
            _ => Strings.RefactorInlineSelection
        };
    }
}
