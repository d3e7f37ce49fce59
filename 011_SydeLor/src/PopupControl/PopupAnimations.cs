/*
 * Bit flags for popup animation: direction bits sit in the low byte and style bits above it, and
 * they combine with bitwise OR.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SydeLor.PopupControl
{
    [Flags]
    public enum PopupAnimations
    {
        None = 0,
        LeftToRight = 0x1,
        RightToLeft = 0x2,
        TopToBottom = 0x4,
        BottomToTop = 0x8,
        Center = 0x10,
        Slide = 0x40000,
        Blend = 0x80000,
        Roll = 0x100000,
        SystemDefault = 0x200000
    }
}
