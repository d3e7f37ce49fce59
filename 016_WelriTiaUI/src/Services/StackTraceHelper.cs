/*
 * Turns exceptions thrown by compiled script code into a zero-based line, a column and a readable
 * message. Frames whose declaring type name contains "Submission" count as script frames; each is
 * rendered through localized formats with the script file name, hiding the "Submission#0" wrapper
 * names and the initializer that wraps user code.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Services
{
    [Localizable(false)]
    public static class StackTraceHelper
    {
        private const string SubmissionInitializePrefix = "Submission#0+<<Initialize>>";
        private const string SubmissionPrefix = "Submission#0";
        private const string MsgFormat = "{0}: {1}";

        /// <summary>
        /// Uses short parameter type names, e.g. "Run(String path, Int32 count)".
        /// </summary>
        public static string GetMethodText(MethodBase method) =>
            method.Name + "(" + string.Join(", ",
                method.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name)) +
            ")";

        private static string GetDeclaringTypeName(StackFrame frame) =>
            frame.GetMethod()?.DeclaringType?.FullName;

        public static string CleanStackTraceLine(StackFrame frame, string scriptFileName)
        {
            var typeName = GetDeclaringTypeName(frame);
            // A frame with no method or declaring type can only be reported by its line.
            if (typeName == null) {
                return string.Format(Strings.StackTraceAtLine, scriptFileName, frame.GetFileLineNumber());
            }

            if (typeName.StartsWith(SubmissionInitializePrefix)) {
                // Don't show methods wrapping the user code.
                return string.Format(Strings.StackTraceAtLine, scriptFileName, frame.GetFileLineNumber());
            }

            else if (typeName == SubmissionPrefix) {
                // Display top-level methods without submission prefix as they make no sense.
                return string.Format(Strings.StackTraceAtInLine,
                    GetMethodText(frame.GetMethod()),
                    scriptFileName,
                    frame.GetFileLineNumber());
            }

            return string.Format(Strings.StackTraceAtInLine,
                FormatSubmissionMethodName(typeName, GetMethodText(frame.GetMethod())),
                scriptFileName,
                frame.GetFileLineNumber());
        }

        /// <summary>
        /// Example: "Submission#0+Helper" and "Run()" give "Helper.Run()".
        /// </summary>
        public static string FormatSubmissionMethodName(string fullName, string methodName) =>
            fullName.Replace("Submission#0+", "") + "." + methodName;

        public static bool IsSubmissionFrame(StackFrame frame) =>
            GetDeclaringTypeName(frame)?.Contains("Submission") ?? false;

        public static (int, int, string) GetExceptionStackTrace(Exception ex, string scriptFileName)
        {
            var exceptionStackTrace = new StackTrace(ex, true);
            var frames = exceptionStackTrace.GetFrames();
            var message = string.Format(MsgFormat, ex.GetType().FullName, ex.Message);
            var line = -1;
            var column = 1;

            // Fallback position from the second-to-last frame, kept when no script frame is found;
            // two frames are needed for the index. GetFileLineNumber is 1-based, so subtracting 1
            // gives a zero-based line, or -1 when the frame has no line data.
            if (exceptionStackTrace.FrameCount >= 2)
            {
                // To see where the execution
                // stopped on the line either -2 or -3 can be applied
                // depending on whether exception was raised on the same or 
                // a separate line.
                var prev = frames[exceptionStackTrace.FrameCount - 2];
                line = prev.GetFileLineNumber() - 1;
                column = prev.GetFileColumnNumber();
            }
            
            // Frames run innermost first, so this is the deepest script frame; lastSubm is a count
            // of consecutive script frames from there, not an index.
            var firstSubm = frames.IndexOf(IsSubmissionFrame);
            var lastSubm = frames.Skip(firstSubm).TakeWhile(IsSubmissionFrame).Count();

            // Example: frames [List.get_Item, Submission#0+Helper.Run,
            // Submission#0+<<Initialize>>..., host] give firstSubm 1 and a count of 2, so the
            // message gains "Helper.Run(...)" plus a line-only entry, and the position comes from
            // Helper.Run.
            if(firstSubm >= 0) {
                message += Environment.NewLine + string.Join(Environment.NewLine,
                    frames.Skip(firstSubm).Take(lastSubm).Select(f => CleanStackTraceLine(f, scriptFileName)));
                line = frames[firstSubm].GetFileLineNumber() - 1;
                column = frames[firstSubm].GetFileColumnNumber();
            }

            return (line, column, message);
        }
    }
}
