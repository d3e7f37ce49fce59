/*
 * Layouts for a pivot grid's customization panels, with fixed values 0 to 4.
 */
namespace WelriTia.Shared.Services;

internal enum PivotCustomizationLayout
{
    StackedDefault = 0,
    StackedSideBySide = 1,
    TopPanelOnly = 2,
    BottomPanelOnly2by2 = 3,
    BottomPanelOnly1by4 = 4
}
