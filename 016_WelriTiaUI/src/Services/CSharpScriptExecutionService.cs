using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.ModelDiff;
using WelriTia.Shared.Scripting;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;
using IScriptOutputForm = WelriTia.Shared.Services.IScriptOutputForm;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Runs the C# script of a script document against the loaded model: compiles it through the
    /// script engine, runs it on the model and the explorer's selection as one undoable step
    /// ("Script"), and reports compiler and runtime errors through its events.
    /// </summary>
    internal interface ICSharpScriptExecutionService
    {
        event EventHandler<ScriptCompilationFailedEventArgs> ScriptCompilationFailed;
        event EventHandler<ScriptExecutionFailedEventArgs> ScriptExecutionFailed;

        /// <summary>
        /// With <paramref name="undoErrors"/>, the changes a failing script made before it threw are
        /// rolled back; otherwise they stay. The analysis handler, when given, sees the script's
        /// safety analysis and returns false to cancel the run.
        /// </summary>
        Task<bool> RunAsync(ITabularModelHandler handler, Selection selection, string script, bool undoErrors, string scriptName, Func<ScriptAnalysisResult, bool> analysisHandler = null);

        /// <summary>
        /// Runs the script, then lists the model changes it made and lets the user keep or revert
        /// them. A failing script is always rolled back.
        /// </summary>
        Task<bool> RunWithPreviewAsync(ITabularModelHandler handler, Selection selection, string script, string scriptName, IWin32Window owner, bool noChangesNotice, Func<ScriptAnalysisResult, bool> analysisHandler = null);
    }

    internal class ScriptCompilationFailedEventArgs : EventArgs
    {
        public ScriptCompilationFailedEventArgs(IEnumerable<ScriptError> compilerErrors) => CompilerErrors = compilerErrors;
        public IEnumerable<ScriptError> CompilerErrors { get; }
    }

    internal class ScriptExecutionFailedEventArgs : EventArgs
    {
        public ScriptExecutionFailedEventArgs(string message, Exception exception, int line, int column)
        {
            Message = message;
            Exception = exception;
            Line = line;
            Column = column;
        }
        public string Message { get; }
        public Exception Exception { get; }
        /// <summary>0-based line of the script where the exception was thrown; -1 when unknown.</summary>
        public int Line { get; }
        /// <summary>1-based column.</summary>
        public int Column { get; }
    }

    internal class CSharpScriptExecutionService : ICSharpScriptExecutionService
    {
        private readonly IScriptEngine scriptEngine;
        private readonly IScriptOutputForm scriptOutputForm;
        private readonly IMessageDialogService messageDialogService;

        public CSharpScriptExecutionService(IScriptEngine scriptEngine, IScriptOutputForm scriptOutputForm, IMessageDialogService messageDialogService)
        {
            this.scriptEngine = scriptEngine;
            this.scriptOutputForm = scriptOutputForm;
            this.messageDialogService = messageDialogService;
        }

        public event EventHandler<ScriptCompilationFailedEventArgs> ScriptCompilationFailed;
        public event EventHandler<ScriptExecutionFailedEventArgs> ScriptExecutionFailed;

        public Task<bool> RunAsync(ITabularModelHandler handler, Selection selection, string script, bool undoErrors, string scriptName, Func<ScriptAnalysisResult, bool> analysisHandler = null)
            => RunCoreAsync(handler, selection, script, undoErrors, scriptName, analysisHandler);

        public async Task<bool> RunWithPreviewAsync(ITabularModelHandler handler, Selection selection, string script, string scriptName, IWin32Window owner, bool noChangesNotice, Func<ScriptAnalysisResult, bool> analysisHandler = null)
        {
            if (handler?.Database == null) return false;
            var before = Microsoft.AnalysisServices.Tabular.JsonSerializer.SerializeDatabase(handler.Database, ModelDiffComparer.DefaultSerializeOptions);
            if (!await RunCoreAsync(handler, selection, script, true, scriptName, analysisHandler)) return false;

            var after = Microsoft.AnalysisServices.Tabular.JsonSerializer.SerializeDatabase(handler.Database, ModelDiffComparer.DefaultSerializeOptions);
            var diff = DiffResultMapper.Map(new ModelDiffComparer().CompareBim(before, after));
            if (!diff.HasChanges)
            {
                if (noChangesNotice) messageDialogService.ShowInformation(Strings.ScriptPreviewDialogTitle, Strings.ScriptPreviewNoChanges);
                return true;
            }

            var changes = string.Join(Environment.NewLine, diff.Changes.Select(c => $"{c.Action} {c.ObjectType} {c.Path}{(c.Property == null ? "" : "." + c.Property)}"));
            var result = messageDialogService.ShowCustomPrompt(Strings.ScriptPreviewDialogTitle, changes,
                new[] { DialogResult.OK, DialogResult.Abort }, new[] { "OK", Strings.ScriptPreviewRevertButton }, System.Drawing.SystemIcons.Information);
            // Reverting undoes the script's one step.
            if (result == DialogResult.Abort) handler.UndoManager.Undo();
            return result != DialogResult.Abort;
        }

        private async Task<bool> RunCoreAsync(ITabularModelHandler handler, Selection selection, string script, bool undoErrors, string scriptName, Func<ScriptAnalysisResult, bool> analysisHandler)
        {
            if (handler == null || string.IsNullOrWhiteSpace(script)) return false;

            var compiled = scriptEngine.CompileScript(script, analysisHandler != null);
            if (compiled.Refusal != null)
            {
                messageDialogService.ShowError(Strings.ScriptBlockedByPolicyTitle, compiled.Refusal);
                return false;
            }
            if (compiled.HasErrors)
            {
                ScriptCompilationFailed?.Invoke(this, new ScriptCompilationFailedEventArgs(compiled.Messages));
                return false;
            }
            if (analysisHandler != null && compiled.AnalysisResult != null && !analysisHandler(compiled.AnalysisResult))
                return false;

            scriptOutputForm.Reset();
            handler.BeginUpdate(string.IsNullOrEmpty(scriptName) ? "Script" : scriptName, WelriTia.TOMWrapper.Undo.UndoGroup.Script);
            // Output, Info, Warning and Error of a script outside an agent call write to the console:
            // what the run writes there is shown in the script output form.
            var console = Console.Out;
            var output = new System.IO.StringWriter();
            Console.SetOut(output);
            try
            {
                await compiled.ExecuteAsync(handler.Model, selection);
            }
            catch (Exception ex)
            {
                Console.SetOut(console);
                ShowOutput(output, scriptName);
                handler.EndUpdate(rollback: undoErrors);
                var inner = ex is System.Reflection.TargetInvocationException { InnerException: { } ie } ? ie : ex;
                var (line, column) = ScriptPosition(inner);
                ScriptExecutionFailed?.Invoke(this, new ScriptExecutionFailedEventArgs(inner.Message, inner, line, column));
                return false;
            }
            Console.SetOut(console);
            handler.EndUpdate();
            ShowOutput(output, scriptName);
            return true;
        }

        private void ShowOutput(System.IO.StringWriter output, string scriptName)
        {
            var text = output.ToString().TrimEnd();
            if (text.Length > 0) scriptOutputForm.ShowObject(text, string.IsNullOrEmpty(scriptName) ? "Script" : scriptName);
        }

        /// <summary>
        /// The line (0-based) and column (1-based) of the innermost stack frame that lies in the
        /// script's own compiled code, when the runtime has that information.
        /// </summary>
        private static (int line, int column) ScriptPosition(Exception ex)
        {
            var frame = new StackTrace(ex, true).GetFrames()?.FirstOrDefault(f => f.GetFileLineNumber() > 0 && f.GetMethod()?.DeclaringType?.Assembly.IsDynamic != false);
            return frame == null ? (-1, 0) : (frame.GetFileLineNumber() - 1, Math.Max(1, frame.GetFileColumnNumber()));
        }
    }
}
