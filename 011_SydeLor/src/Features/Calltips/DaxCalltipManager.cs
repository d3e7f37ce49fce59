/*
 * Decides when the calltip popup is shown, moved or hidden as the user types, moves the caret or
 * presses Escape. HandleKeyDown and HandleCharAdded only record flags, and HandleUpdateUI combines
 * those flags with the calltip settings to show or hide the popup. UpdateCalltipInfo computes
 * CalltipInfo from the editor's tokens and caret position and keeps the previous value, so the
 * popup is not redrawn for an unchanged calltip. The two public events are forwarded to the popup,
 * which does the measuring and painting.
 */
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.PopupControl;

namespace SydeLor.Features.Calltips;
public class DaxCalltipManager : ICalltipManager
{
    public CalltipPopup Popup { get; }

    internal DaxCalltipManager(Daxscilla daxscilla, ICalltipSettings settings)
    {
        this.daxscilla = daxscilla;
        this.settings = settings;
        Popup = new(daxscilla);
    }

    public event EventHandler<CalculateCalltipMessageEventArgs> CalculateCalltipMessage
    {
        add => Popup.CalculateCalltipMessage += value;
        remove => Popup.CalculateCalltipMessage -= value;
    }

    public event EventHandler<PaintCalltipMessageEventArgs> PaintCalltipMessage
    {
        add => Popup.PaintCalltipMessage += value;
        remove => Popup.PaintCalltipMessage -= value;
    }

    private readonly Daxscilla daxscilla;
    private readonly ICalltipSettings settings;

    /// <summary>
    /// Set when Escape hid a visible popup; while set, an unchanged calltip is not shown again,
    /// until a different calltip or a forced show clears it.
    /// </summary>
    private bool escapePressed = false;
    /// <summary>
    /// Set on every key press and cleared at the end of each HandleUpdateUI, so it covers only the
    /// update that follows the key.
    /// </summary>
    private bool cursorMovedWithKeyboard = false;
    /// <summary>
    /// Set by HandleCharAdded and cleared only when an update decides to show the calltip.
    /// </summary>
    private bool charAdded = false;

    public CalltipInfo? CalltipInfo { get; private set; }
    private CalltipInfo? lastCalltipInfo;
    /// <summary>
    /// Returns whether the popup was visible before the hide, so a caller can tell whether anything
    /// was closed.
    /// </summary>
    public bool HidePopup()
    {
        bool hidden = Popup.IsVisible;
        Popup.Hide();
        return hidden;
    }

    ICalltipPopup ICalltipManager.Popup => Popup;

    public bool HandleKeyDown(KeyEventArgs e)
    {
        cursorMovedWithKeyboard = e.KeyCode.HasFlag(Keys.Left) || e.KeyCode.HasFlag(Keys.Right);
        // Escape is taken from the editor only when it actually closed a visible popup; otherwise
        // it passes through unhandled.
        if (e.KeyCode == Keys.Escape)
        {
            if (HidePopup())
            {
                escapePressed = true;
                e.Handled = true;
                e.SuppressKeyPress = true;
                return true;
            }
        }
        return false;
    }

    public void HandleCharAdded(char? c)
    {
        charAdded = true;
    }

    /// <summary>
    /// Returns false whenever calltips are turned off. A content change counts only if a character
    /// was typed. A selection change counts in OnCaretPositionChange mode, or in
    /// OnKeyboardNavigation mode only after a Left or Right key press, so a mouse click in that
    /// mode does not show one.
    /// </summary>
    private bool ShouldShowCalltip(UpdateChange change)
    {
        if (!settings.ShowCalltips)
        {
            return false;
        }
        if (change.HasFlag(UpdateChange.Content) && charAdded)
        {
            return true;
        }
        if (change.HasFlag(UpdateChange.Selection))
        {
            if (settings.CalltipsMode == CalltipsMode.OnCaretPositionChange)
            {
                return true;
            }
            if (cursorMovedWithKeyboard && settings.CalltipsMode == CalltipsMode.OnKeyboardNavigation)
            {
                return true;
            }
        }
        return false;
    }
    public void HandleUpdateUI(UpdateChange change)
    {
        // The popup receives every change before this class decides whether to show or hide it.
        Popup.HandleUpdateUI(change);
        if (ShouldShowCalltip(change))
        {
            charAdded = false;
            // When the calltip can't be shown because there is no calltip information, the popup
            // is hidden.
            if (!ShowCalltipInternal())
            {
                Popup.Hide();
            }
        }
        else
        {
            Popup.Hide();
        }
        // Cleared on every path so a later update caused by the mouse is not taken as keyboard
        // navigation.
        cursorMovedWithKeyboard = false;
    }

    public void UpdateCalltipInfo()
    {
        // The previous value is kept so ShowCalltipInternal can compare it with the new one.
        lastCalltipInfo = CalltipInfo;
        CalltipInfo = CalltipDeterminer.GetCalltip(daxscilla.Tokens, daxscilla.Position, parametersOnly: false, modelMetadataProvider: daxscilla.ModelMetadataProvider);
    }

    public void ShowCalltip()
    {
        // Forcing bypasses the unchanged-calltip check and the Escape suppression, so an explicit
        // request always displays when information exists.
        ShowCalltipInternal(force: true);
    }

    /// <summary>
    /// Returns false only when there is no calltip information; it also returns true when the
    /// display is skipped because the popup already shows the same calltip.
    /// </summary>
    private bool ShowCalltipInternal(bool force = false)
    {
        if (CalltipInfo is null)
        {
            return false;
        }
        // Avoid strobing calltip when mouse moves above same location
        if (!force && (Popup.Visible || escapePressed) && CalltipInfo.IsSame(lastCalltipInfo))
        {
            return true;
        }
        escapePressed = false;
        // The size is measured for the calltip's default alternative at the editor's DPI scale.
        var size = Popup.DetermineSize(CalltipInfo, CalltipInfo.DefaultAlternative, DpiHelper.GetDpiScaleFactor(daxscilla));
        // FunctionName places the popup above the function token, Cursor above the caret line, and
        // any other setting below the caret line.
        var backImagePoint = settings.CalltipPosition switch
        {
            CalltipPosition.FunctionName => CalcPositionAtFunction(size, false),
            CalltipPosition.Cursor => CalcPositionAtCursor(size, false),
            _ => CalcPositionAtCursor(size, true)
        };
        Popup.Show(backImagePoint, size, CalltipInfo);
        return true;
    }

    /// <summary>
    /// Places the popup 2 pixels above the character, or one font height plus 2 pixels below it,
    /// and raises Y to at least -size.Height. For example, with a height of 50 and the character at
    /// y = 10, Y = 10 - 50 - 2 = -42 and is kept; at y = -20 it would be -72, so it becomes -50.
    /// </summary>
    private Point CalcPositionFromCharPos(int charPos, Size size, bool below = false)
    {
        int x = daxscilla.PointXFromPosition(charPos);
        int y = daxscilla.PointYFromPosition(charPos) + (below ? daxscilla.FontHeight + 2 : -size.Height - 2);
        var pos = new Point(x, y);
        if (pos.Y < -size.Height)
        {
            pos = new Point(x, -size.Height);
        }
        return pos;
    }

    private Point CalcPositionAtFunction(Size size, bool below = false)
    {
        int charPos = CalltipInfo!.FunctionTokenPosition;
        return CalcPositionFromCharPos(charPos, size, below);
    }

    /// <summary>
    /// When the caret is on the function's line this is the same as anchoring at the function; on
    /// any other line it anchors at the caret line's start position plus its indentation.
    /// </summary>
    private Point CalcPositionAtCursor(Size size, bool below)
    {
        int cursorLine = daxscilla.CurrentLine;
        int charPos = CalltipInfo!.FunctionTokenPosition;
        int functionLine = daxscilla.LineFromPosition(charPos);
        if (functionLine == cursorLine) // just use location at function when on same line
        {
            return CalcPositionAtFunction(size, below);
        }
        var line = daxscilla.Lines[cursorLine];
        int indentChars = line.Position + line.Indentation;
        return CalcPositionFromCharPos(indentChars, size, below);
    }
}
