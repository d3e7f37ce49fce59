/*
 * A WinForms view that hosts a C# code editor, runs its text as a script against the loaded model,
 * and marks compile and runtime errors in the editor and in its message list. The same editor can
 * record user actions: a recorder started on the model handler sends generated code, which is
 * inserted at a moving position while the editor is locked read-only. The static
 * GlobalRecordingInProgress flag is shared by every instance, so CanRun and CanToggleRecording on
 * other views see one view's recording. The view is saved either as a file or, when MacroId is not
 * -1, through the macros service.
 */
using SydeLor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using WelriTia.Shared.Scripting;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Documents;
using WelriTia.TOMWrapper;
using WelriTia.UI.Controls;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.ViewModels;
using Message = WelriTia.Shared.Services.Message;
using WorkDocumentType = WelriTia.Shared.Services.Documents.WorkDocumentType;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// C# script editor view, which also supports recording user actions as script code.
    /// </summary>
    internal partial class CsharpScriptView : MessagePosterView, ICodeEditorView, IMessagePoster, IDocumentView, IZoomableView, ICustomSaveWorkDocumentView, IWorkDocumentView, ICSharpEditorView, IPreferencesListenerView
    {
        #region Fields

        /// <summary>
        /// These services are resolved in the constructor only outside design mode, so at design
        /// time they stay null; Dispose checks scriptService for this reason.
        /// </summary>
        private readonly IModelManagerService modelManagerService;
        private readonly IMessageDialogService messageDialogService;
        private readonly ICSharpScriptExecutionService scriptService;
        private readonly WelriTia.Shared.Services.ITelemetry telemetry;
        private readonly IMacrosService macrosService;
        private readonly ITabularExplorerViewModel tabularExplorer;
        private string fileName;

        /// <summary>
        /// Passed as the first argument of the runtime error format string when the failing line is
        /// known.
        /// </summary>
        private const string LineBreak = "\n";

        /// <summary>
        /// Recording state: the insert position starts at the caret when recording begins and grows
        /// by each inserted chunk's length; recordedActions counts inserted chunks, including the
        /// final flush, and is sent with the stop telemetry.
        /// </summary>
        private IMacroRecorder macroRecorder;
        private int macroRecorderInsertPosition;
        private int recordedActions;

        private System.ComponentModel.IContainer components;
        private CSharpEditor cSharpEditor1;

        #endregion

        /// <summary>
        /// Bound to a macro when MacroId is set, so saving goes through CustomSave instead of
        /// writing a file.
        /// </summary>
        bool ICustomSaveWorkDocumentView.UseCustomSave => MacroId != -1;

        string IWorkDocumentView.Content { get => scintilla.Text; set => scintilla.Text = value; }
        bool IWorkDocumentView.ShouldSetSavePointAfterLoad() => true;
        WorkDocumentType IWorkDocumentView.Type => WorkDocumentType.CSharpScript;

        /// <summary>
        /// The id is passed by ref and written back, so a new id from the service is kept; the save
        /// point is set only on success, so a failed save leaves the view dirty.
        /// </summary>
        bool ICustomSaveWorkDocumentView.CustomSave()
        {
            int macroId = MacroId;

            bool success = macrosService.SaveMacro(Editor.Text, ref macroId, true);

            MacroId = macroId;

            if(success)
            {
                SetSavePoint();
            }

            return success;
        }

        protected override System.ComponentModel.ComponentCollection Components => components?.Components;

        /// <summary>
        /// Gets or sets the filename of the script for this tab
        /// </summary>
        public string FileName { get => fileName; set { MacroId = -1; fileName = value; } }

        /// <summary>
        /// Writes the fileName field directly, because the FileName setter would reset MacroId to
        /// -1 right after it is set; the save point makes the freshly loaded macro text count as
        /// clean.
        /// </summary>
        internal void SetMacro(MacroJson macro)
        {
            MacroId = macro.Id;
            fileName = macro.Name;
            Caption = macro.Name;
            Text = macro.Execute;

            SetSavePoint();
            InvalidateUI();
        }

        /// <summary>
        /// Sets the static flag too, which disables CanRun on every script view and blocks them
        /// from starting their own recording.
        /// </summary>
        public void BeginCodeGeneration()
        {
            cSharpEditor1.scintilla.ReadOnly = true;
            GlobalRecordingInProgress = true;
        }

        public void EndCodeGeneration()
        {
            cSharpEditor1.scintilla.ReadOnly = false;
            GlobalRecordingInProgress = false;
        }

        /// <summary>
        /// Gets the CSharpEditor control for this script view
        /// </summary>
        CSharpEditor ICSharpEditorView.CSharpEditor => cSharpEditor1;

        /// <summary>
        /// Gets the code editor
        /// </summary>
        public ICodeEditor Editor => cSharpEditor1;

        /// <summary>
        /// Gets or sets the text
        /// </summary>
        public override string Text { get => scintilla.Text; set => scintilla.Text = value; }

        public void SetSavePoint() => cSharpEditor1.SetSavePoint();

        /// <summary>
        /// -1 means the view is not bound to a macro.
        /// </summary>
        public int MacroId { get; set; } = -1;

        public CsharpScriptView()
        {
            InitializeComponent();

            // The designer constructs the view without the DI container, so everything below is
            // skipped there.
            if (Program.DesignMode) return;

            messageDialogService = Program.DI<IMessageDialogService>();
            modelManagerService = Program.DI<IModelManagerService>();
            telemetry = Program.DI<WelriTia.Shared.Services.ITelemetry>();
            macrosService = Program.DI<IMacrosService>();
            tabularExplorer = Program.DI<ITabularExplorerViewModel>();
            scriptService = Program.DI<ICSharpScriptExecutionService>();

            // Unsubscribed again in Dispose.
            scriptService.ScriptCompilationFailed += ScriptService_ScriptCompilationFailed;
            scriptService.ScriptExecutionFailed += ScriptService_ScriptExecutionFailed;

            // Any edit clears stale error squiggles, since their positions no longer match the
            // text.
            scintilla.Delete += Scintilla_Delete;
            scintilla.Insert += Scintilla_Insert;

            // Re-raised with this view as sender rather than the inner editor.
            cSharpEditor1.SelectionChanged += (s, e) => SelectionChanged?.Invoke(this, e);
            cSharpEditor1.DirtyChanged += (s, e) => DirtyChanged?.Invoke(this, new EventArgs());

            // Initialize editor based on the current skin
            cSharpEditor1.SetSkin(CurrentSkinIsDark);
        }

        protected override void OnSkinChanged(string skinName, bool isDark)
        {
            cSharpEditor1.SetSkin(isDark);
        }

        internal override void RegisterView()
        {
            modelManagerService.ModelUnloaded += ModelManagerService_ModelUnloaded;
        }
        internal override void UnregisterView()
        {
            // Recording is stopped before unsubscribing, so the recorder does not keep writing
            // into an unregistered view.
            StopRecording();
            modelManagerService.ModelUnloaded -= ModelManagerService_ModelUnloaded;
        }
        /// <summary>
        /// The recorder was started on the model handler, so it is stopped when that model goes
        /// away.
        /// </summary>
        private void ModelManagerService_ModelUnloaded(object sender, EventArgs e) => StopRecording();

        public bool CanSaveAsMacro() => !string.IsNullOrWhiteSpace(Editor.Text) && macrosService.MacrosEnabled;
        /// <summary>
        /// The service returns -1 on failure; on success the view takes the new macro's name as
        /// caption and becomes bound to its id.
        /// </summary>
        public bool SaveAsMacro()
        {
            var newId = macrosService.SaveAsNewMacro(Editor.Text);

            if (newId != -1)
            {
                SetSavePoint();
                fileName = macrosService.GetMacro(newId).Name;
                Caption = FileName;
                MacroId = newId;
                return true;
            }

            return false;
        }
        public bool CanEditMacro() => MacroId != -1 && macrosService.MacrosEnabled;
        /// <summary>
        /// Does nothing for unbound views; after a successful save the caption and file name are
        /// refreshed from the stored macro.
        /// </summary>
        public void EditMacro()
        {
            if (MacroId == -1) return;

            var macroId = MacroId;
            
            if(macrosService.SaveMacro(Editor.Text, ref macroId, false))
            {
                MacroId = macroId;
                var info = macrosService.GetMacro(macroId);
                Caption = info.Name;
                fileName = info.Name;
            }
        }

        /// <summary>
        /// Runtime errors are marked only when the reported 0-based line exists. The column is
        /// treated as 1-based: a line starting at position 120 with column 5 gives start 124, and
        /// the squiggle runs to the end of that line. Otherwise the dialog shows the raw message.
        /// </summary>
        private void ScriptService_ScriptExecutionFailed(object sender, ScriptExecutionFailedEventArgs e)
        {
            var msg = e.Message;
            var ex = e.Exception;

            if (e.Line >= 0 && e.Line < scintilla.Lines.Count) // e.Line is 0-indexed
            {
                ClearScriptOrExecutionErrorIndicators();

                int start = scintilla.Lines[e.Line].Position + e.Column - 1;
                int end = scintilla.Lines[e.Line].EndPosition;

                msg = string.Format(Strings.CSharpScriptRuntimeError, LineBreak, e.Message);
                OnMessagesChanged(new List<Message>
                {
                    new Message(e.Message, e.Line, e.Column - 1, start, end, MessageType.Error, WelriTia.Shared.Services.Messages.ExceptionOrigin.Of(ex))
                });

                scintilla.IndicatorFillRange(start, end - start);
                ScriptOrExecutionErrorIndicatorsVisible = true;
            }

            messageDialogService.ShowError(Strings.CSharpScriptExecutionFailedTitle, msg, ex);
        }

        /// <summary>
        /// Shows the dialog first, then marks each compiler error in the editor.
        /// </summary>
        private void ScriptService_ScriptCompilationFailed(object sender, ScriptCompilationFailedEventArgs e)
        {
            messageDialogService.ShowError(Strings.CSharpScriptCompilationFailedTitle, Strings.CSharpScriptCompilationFailedMessage);
            HandleCompilerErrors(e.CompilerErrors);
        }

        private void Scintilla_Insert(object sender, ScintillaNET.ModificationEventArgs e)
        {
            ClearScriptOrExecutionErrorIndicators();
        }

        private void Scintilla_Delete(object sender, ScintillaNET.ModificationEventArgs e)
        {
            ClearScriptOrExecutionErrorIndicators();
        }
        private ScintillaBase scintilla => cSharpEditor1.scintilla;

        public static bool GlobalRecordingInProgress { get; private set; }

        public bool IsRecording { get; private set; }
        /// <summary>
        /// A model must be loaded; this view may stop its own recording, but may start one only
        /// when no view is recording.
        /// </summary>
        public bool CanToggleRecording => modelManagerService.IsModelLoaded && (IsRecording || !GlobalRecordingInProgress);
        public bool CanRun => !IsRecording && !GlobalRecordingInProgress;

        /// <summary>
        /// Subscribes to generated code after Start, captures the caret as the insert point, locks
        /// the editor, and appends the recording suffix to the caption; StopRecording removes it
        /// again.
        /// </summary>
        public void StartRecording()
        {
            if (IsRecording && !GlobalRecordingInProgress) return;

            macroRecorder = new MacroRecorder(telemetry);
            macroRecorder.Start(modelManagerService.ModelHandler);
            macroRecorder.MacroCodeGenerated += (s, e) => InsertMacroCode(e.Code);
            macroRecorderInsertPosition = cSharpEditor1.scintilla.Position;
            BeginCodeGeneration();

            IsRecording = true;
            Caption = string.Format(Strings.CSharpScriptRecordingSuffix, Caption);
            recordedActions = 0;
            telemetry.TrackUserAction("CSharpRecordingStart");
        }
        public void AddCodeWhileReadOnly(string code, bool autoScroll)
        {
            AddCodeWhileReadOnly(-1, code, autoScroll);
        }
        /// <summary>
        /// -1 means append at the end. ReadOnly is lifted only for the insert and then set back to
        /// true, and the caret moves past the inserted code. Empty code returns before touching the
        /// editor.
        /// </summary>
        public void AddCodeWhileReadOnly(int location, string code, bool autoScroll)
        {
            if (string.IsNullOrEmpty(code)) return;

            if (location == -1)
                location = scintilla.TextLength;

            scintilla.ReadOnly = false;
            scintilla.InsertText(location, code);
            scintilla.Position = location + code.Length;
            scintilla.ReadOnly = true;

            if (autoScroll)
            {
                var lastLine = scintilla.Lines[scintilla.Lines.Count - 1];
                var lastPos = lastLine.Position;
                scintilla.ScrollRange(lastPos, lastPos);
            }
        }

        /// <summary>
        /// Each chunk lands right after the previous one: insert position 10 and a 25-character
        /// chunk put the next chunk at 35.
        /// </summary>
        private void InsertMacroCode(string code)
        {
            AddCodeWhileReadOnly(macroRecorderInsertPosition, code, false);
            macroRecorderInsertPosition += code.Length;

            recordedActions++;
        }

        /// <summary>
        /// Telemetry names and keys are not user-facing text.
        /// </summary>
        [Localizable(false)]
        public void StopRecording()
        {
            if (!IsRecording)
                return;

            macroRecorder.Stop();
            IsRecording = false;

            telemetry.TrackUserAction("CSharpRecordingStop", 0, UserActionOutcome.Success, new Dictionary<string, string>
            {
                { "RecordedActions", recordedActions.ToString() }
            });

            // The view may have been disposed/abandoned while recording was ongoing. If so, skip the insertion of generated code, etc.
            if (cSharpEditor1.IsDisposed || cSharpEditor1.scintilla.IsDisposed)
            {
                GlobalRecordingInProgress = false;
                return;
            }

            // The recorder may still hold code not yet sent, so it is flushed into the editor
            // before unlocking.
            InsertMacroCode(macroRecorder.Flush());
            EndCodeGeneration();

            // Formatting the suffix with an empty argument gives just its added text, which is
            // then stripped from the caption.
            var caption = string.Format(Strings.CSharpScriptRecordingSuffix, "");
            Caption = Caption.Replace(caption, "");
        }

        public void ToggleRecording()
        {
            if (IsRecording)
            {
                StopRecording();
                return;
            }

            StartRecording();
        }

        /// <summary>
        /// Compiles and executes the code in the C# editor, and assigns the selected error handling mode
        /// </summary>
        public async Task RunAsync(bool undoErrors) => await RunAsync(undoErrors, null);
        /// <summary>
        /// Old squiggles are cleared first; failures come back through the ScriptCompilationFailed
        /// and ScriptExecutionFailed handlers, not through the task. The caption names the script
        /// when no file name is set.
        /// </summary>
        internal async Task RunAsync(bool undoErrors, Func<WelriTia.Shared.Scripting.ScriptAnalysisResult, bool> analysisHandler)
        {
            ClearScriptOrExecutionErrorIndicators();
            await scriptService.RunAsync(modelManagerService.ModelHandler, tabularExplorer.Selection, cSharpEditor1.Text, undoErrors, FileName ?? Caption, analysisHandler);
        }
        public async Task RunWithPreviewAsync(bool noChangesNotice) => await RunWithPreviewAsync(noChangesNotice, null);
        /// <summary>
        /// Same as RunAsync, but hands the service the containing form and the no-changes-notice
        /// flag.
        /// </summary>
        internal async Task RunWithPreviewAsync(bool noChangesNotice, Func<WelriTia.Shared.Scripting.ScriptAnalysisResult, bool> analysisHandler)
        {
            ClearScriptOrExecutionErrorIndicators();
            await scriptService.RunWithPreviewAsync(modelManagerService.ModelHandler, tabularExplorer.Selection, cSharpEditor1.Text, FileName ?? Caption, FindForm(), noChangesNotice, analysisHandler);
        }

        #region Error indicators

        /// <summary>
        /// Separate indicator slots, so IndicatorCurrent selects which kind a fill or clear acts
        /// on.
        /// </summary>
        private const int ERROR_INDICATOR = 1;
        private const int WARNING_INDICATOR = 2;

        /// <summary>
        /// Lets the clear method return early, which matters because it runs on every insert and
        /// delete.
        /// </summary>
        private bool ScriptOrExecutionErrorIndicatorsVisible;

        /// <summary>
        /// Clears both indicator kinds over the whole text and posts an empty message list so the
        /// message display is emptied too.
        /// </summary>
        private void ClearScriptOrExecutionErrorIndicators()
        {
            if (!ScriptOrExecutionErrorIndicatorsVisible)
                return;

            scintilla.IndicatorCurrent = WARNING_INDICATOR;
            scintilla.IndicatorClearRange(0, scintilla.TextLength);

            scintilla.IndicatorCurrent = ERROR_INDICATOR;
            scintilla.IndicatorClearRange(0, scintilla.TextLength);

            ScriptOrExecutionErrorIndicatorsVisible = false;

            OnMessagesChanged(new List<Message>());
        }

        /// <summary>
        /// Marks the specified compiler errors with squiggles in the C# Script editor
        /// </summary>
        /// <param name="compilerErrors">Errors to mark in the editor</param>
        private void HandleCompilerErrors(IEnumerable<ScriptError> compilerErrors)
        {
            ClearScriptOrExecutionErrorIndicators();

            var allMessages = compilerErrors.Select(err =>
            {
                var start = scintilla.GetLine(err.Line).Position + err.Column;
                var end = start + err.ToChar - err.FromChar;

                var msg = new Message(err.Message, err.Line, err.Column, start, end - 1, err.IsWarning ? MessageType.Warning : MessageType.Error);

                scintilla.IndicatorCurrent = err.IsWarning ? WARNING_INDICATOR : ERROR_INDICATOR;

                if (start == end && start > 0)
                {
                    // The "ToChar" character isn't reliably reported, so if it is the same as the "FromChar" charachter (starting position of the error, then just underline the previous character, otherwise you get no squiggly at all)
                    scintilla.IndicatorFillRange(start - 1, 1);
                }
                else
                {
                    scintilla.IndicatorFillRange(start, end - start);
                }

                ScriptOrExecutionErrorIndicatorsVisible = true;
                return msg;
            }).ToList();

            OnMessagesChanged(allMessages);
        }
        #endregion

        /// <summary>
        /// Applies the C# editor and the general editor preferences to the same control, then
        /// refreshes key bindings.
        /// </summary>
        public void PreferencesChanged()
        {
            UiPreferences.Current.CSharpEditorPreferences.Apply(scintilla);
            UiPreferences.Current.EditorPreferences.Apply(scintilla);

            // Overtype can change keybindings
            SydeLor.Keyboard.ApplyBinding(scintilla);
        }

        public event EventHandler SelectionChanged;
        public event EventHandler DirtyChanged;

        public bool IsDirty => Editor.IsDirty;

        bool IDocumentView.IsDisposed => base.IsDisposed;

        /// <summary>
        /// scriptService is null for design-time instances; unsubscribing stops the service from
        /// calling handlers on a disposed view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && scriptService != null)
            {
                scriptService.ScriptCompilationFailed -= ScriptService_ScriptCompilationFailed;
                scriptService.ScriptExecutionFailed -= ScriptService_ScriptExecutionFailed;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: a single C# editor docked to fill the view.
        /// </summary>
        private void InitializeComponent()
        {
            this.cSharpEditor1 = new CSharpEditor();
            this.SuspendLayout();
            // 
            // cSharpEditor1
            // 
            this.cSharpEditor1.AllowEdit = true;
            this.cSharpEditor1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cSharpEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cSharpEditor1.Location = new System.Drawing.Point(0, 0);
            this.cSharpEditor1.Margin = new System.Windows.Forms.Padding(2);
            this.cSharpEditor1.Name = "cSharpEditor1";
            this.cSharpEditor1.Overtype = false;
            this.cSharpEditor1.Size = new System.Drawing.Size(600, 335);
            this.cSharpEditor1.TabIndex = 0;
            this.cSharpEditor1.WordWrap = false;
            // 
            // CsharpScriptView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cSharpEditor1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "CsharpScriptView";
            this.Size = new System.Drawing.Size(600, 335);
            this.ResumeLayout(false);
        }
    }
}
