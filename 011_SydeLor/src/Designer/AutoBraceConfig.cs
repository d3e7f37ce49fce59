/*
 * Defines one auto-brace character pair with padding and nesting settings, and a list type that
 * holds several pairs. Each property has a private ShouldSerialize method, the
 * System.ComponentModel naming pattern that reports whether the value differs from its default, so
 * only changed values are persisted.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace SydeLor.Designer
{
    /// <summary>
    /// Holds the configuration for a auto-brace pair of characters.
    /// </summary>
    public class AutoBraceCharConfiguration
    {
        public char StartChar { get; set; }

        private bool ShouldSerializeStartChar()
        {
            return StartChar != char.MinValue;
        }

        public char StopChar { get; set; }

        private bool ShouldSerializeStopChar()
        {
            return StopChar != char.MinValue;
        }

        /// <summary>
        /// Starts as an empty array rather than null, so ShouldSerializeEscapeChars can read Length
        /// without a null check.
        /// </summary>
        public char[] EscapeChars { get; set; } = new char[] { };

        private bool ShouldSerializeEscapeChars()
        {
            return EscapeChars.Length > 0;
        }

        [Description("The number of blanks to append to the left of the caret, after inserting an auto brace.")]
        public int PaddingLeft { get; set; }

        private bool ShouldSerializePaddingLeft()
        {
            return PaddingLeft != default;
        }

        [Description("The number of blanks to append to the right of the caret, after inserting an auto brace.")]
        public int PaddingRight { get; set; }

        private bool ShouldSerializePaddingRight()
        {
            return PaddingRight != default;
        }

        /// <summary>
        /// Defaults to true, so its serialize check reports a change only when it is false.
        /// </summary>
        [Description("If set to false, auto brace will be disabled when the caret is inside this pair of braces. This is typically the desired behavior for single or double quotes.")]
        public bool NestedBracing { get; set; } = true;

        private bool ShouldSerializeNestedBracing()
        {
            return !NestedBracing;
        }

        /// <summary>
        /// Shows the start and stop characters separated by a space, e.g. "( )".
        /// </summary>
        public override string ToString()
        {
            return $"{StartChar} {StopChar}";
        }
    }

    public class AutoBraceConfiguration : List<AutoBraceCharConfiguration>
    {
    }
}
