/*
 * Declares editor state flags and numbered text indicator kinds. TextIndicator starts at 1, so
 * later members count upward: Warning is 2 and Activity is 12.
 */
using System;
using SydeLor.Commands;
using SydeLor.Features.Refactoring;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ScintillaNET;
using Timer = System.Threading.Timer;

namespace SydeLor
{
	[Flags]
	public enum DaxscillaState
	{
		None = 0,
		Refactoring = 1,
	}

	public enum TextIndicator
	{
		Error = 1,
		Warning,
		Refactor,
		Highlight,
		DebugSelectedText,
		DebugHighlight,
		DebugInactive,
		DebugDisabledStrike,
		DebugDisabledText,
		CodeHint,
		CodeHintWarning,
		Activity
	}
}
