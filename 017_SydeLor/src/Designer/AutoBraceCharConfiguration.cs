/*
 * Describes one auto-brace pair: its start and stop characters, escape characters, padding blanks,
 * and whether bracing stays active inside the pair. Each ShouldSerialize method follows the
 * component-model convention of skipping a property still at its default, so only changed values
 * are persisted.
 */
using System.ComponentModel;

#nullable enable

namespace SydeLor.Designer;

public class AutoBraceCharConfiguration
{
    /// <summary>
    /// Starts as an empty array rather than null, so ShouldSerializeEscapeChars can read Length on
    /// a fresh instance.
    /// </summary>
    public char[] EscapeChars { get; set; } = [];

    public char StartChar { get; set; }
    private bool ShouldSerializeStartChar() => (StartChar != default);

    public char StopChar { get; set; }
    private bool ShouldSerializeStopChar() => (StopChar != default);
    private bool ShouldSerializeEscapeChars() => (EscapeChars.Length != 0);

    [Description("The number of blanks to append to the left of the caret, after inserting an auto brace.")]
    public int PaddingLeft { get; set; }
    private bool ShouldSerializePaddingLeft() => (PaddingLeft != 0);

    [Description("The number of blanks to append to the right of the caret, after inserting an auto brace.")]
    public int PaddingRight { get; set; }
    private bool ShouldSerializePaddingRight() => (PaddingRight != 0);

    [Description("If set to false, auto brace will be disabled when the caret is inside this pair of braces. This is typically the desired behavior for single or double quotes.")]
    public bool NestedBracing { get; set; } = true;
    private bool ShouldSerializeNestedBracing() => (NestedBracing == false); // Only serialize if false (the non-default value)

    [Localizable(false)] // suppresses a style warning.
    public override string ToString()
    {
        // Shows start and stop separated by a space, so '(' and ')' give "( )"; an unset char
        // appears as the null character.
        return $"{StartChar} {StopChar}";
    }
}
