#nullable enable

using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services
{
    /// <summary>Which part of the program gets the focus after navigating to an object.</summary>
    public enum FocusTarget
    {
        /// <summary>The focus stays where it is (the object is only selected).</summary>
        None,
        Editor,
        PropertyGrid
    }

    /// <summary>
    /// How <see cref="INavigationService.GoTo(ITabularObject, GotoBehavior)"/> shows an object: only select it,
    /// or also focus the expression editor (on a property, with a range highlighted) or the property grid (on
    /// an item path).
    /// </summary>
    public class GotoBehavior : IPreselectEditorObjectBehavior
    {
        public bool SelectionOnly { get; set; }
        public FocusTarget FocusTarget { get; set; }
        public ExpressionProperty? PreselectEditorProperty { get; set; }
        /// <summary>-1 (the default) highlights nothing.</summary>
        public int HighlightFrom { get; set; } = -1;
        public int HighlightTo { get; set; } = -1;
        public string? PropertyGridItemPath { get; set; }
    }
}
