#nullable disable

namespace WelriTia
{
    /// <summary>
    /// Specifies whether certain objects should be
    /// hidden, visible or dynamic, depending certain
    /// conditions, like Preview Mode being enabled or not.
    /// </summary>
    internal enum DynamicVisibility : int
    { Visible, Hidden, Dynamic }
}
