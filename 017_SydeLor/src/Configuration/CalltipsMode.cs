/*
 * Calltip display modes; the two extra names alias the second and third values.
 */
namespace SydeLor.Configuration;

public enum CalltipsMode
{
    WhenTyping,
    TypingOrMovingCursor,
    AlwaysVisible,
    OnKeyboardNavigation = TypingOrMovingCursor,
    OnCaretPositionChange = AlwaysVisible,
}
