/*
 * The nullable context lets PreselectEditorProperty be null; the other members give a highlight
 * range and a focus target.
 */
#nullable enable

using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services
{
    public interface IPreselectEditorObjectBehavior
    {
        ExpressionProperty? PreselectEditorProperty { get; }

        int HighlightFrom { get; }

        int HighlightTo { get; }

        FocusTarget FocusTarget { get; }
    }
}
