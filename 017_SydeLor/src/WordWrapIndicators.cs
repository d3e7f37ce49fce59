using System;

namespace SydeLor
{
    /// <summary>
    /// Flags, so several indicators may be combined.
    /// </summary>
    [Flags]
    public enum WordWrapIndicators
    {
        /// <summary>
        /// No indication of continiuation lines.
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Indicate continiuation of text by drawing a curved arrow at the last position of display lines.
        /// </summary>
        End = 0x1,

        /// <summary>
        /// Indicate continiuation of text by indenting at the start of continiuation lines.
        /// </summary>
        Start = 0x2,

        /// <summary>
        /// Indicate continiuation of text by drawing a curved arrow in margin of continuation lines.
        /// </summary>
        Margin = 0x4,
    }
}
