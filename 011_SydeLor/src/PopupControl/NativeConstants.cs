namespace SydeLor.PopupControl
{
    /// <summary>Window message numbers the popup controls react to.</summary>
    internal static class NativeConstants
    {
        public const int WM_VSCROLL = 0x0115;
    }
}
