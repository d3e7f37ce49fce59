namespace SydeLor.Localization {

    /// <summary>
    ///   A strongly-typed resource class for the editor's command and refactoring captions. It reads
    ///   the same resources as SydeLor.Shared.Localization.Strings.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Strings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("SydeLor.Localization.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string CommandCollapseAllFolds {
            get {
                return ResourceManager.GetString("CommandCollapseAllFolds", resourceCulture);
            }
        }

        public static string CommandCollapseFold {
            get {
                return ResourceManager.GetString("CommandCollapseFold", resourceCulture);
            }
        }

        public static string CommandCopy {
            get {
                return ResourceManager.GetString("CommandCopy", resourceCulture);
            }
        }

        public static string CommandCut {
            get {
                return ResourceManager.GetString("CommandCut", resourceCulture);
            }
        }

        public static string CommandDelete {
            get {
                return ResourceManager.GetString("CommandDelete", resourceCulture);
            }
        }

        public static string CommandExpandAllFolds {
            get {
                return ResourceManager.GetString("CommandExpandAllFolds", resourceCulture);
            }
        }

        public static string CommandExpandFold {
            get {
                return ResourceManager.GetString("CommandExpandFold", resourceCulture);
            }
        }

        public static string CommandFormatDocument {
            get {
                return ResourceManager.GetString("CommandFormatDocument", resourceCulture);
            }
        }

        public static string CommandFormatDocumentDebugCommas {
            get {
                return ResourceManager.GetString("CommandFormatDocumentDebugCommas", resourceCulture);
            }
        }

        public static string CommandFormatDocumentShort {
            get {
                return ResourceManager.GetString("CommandFormatDocumentShort", resourceCulture);
            }
        }

        public static string CommandFormatLine {
            get {
                return ResourceManager.GetString("CommandFormatLine", resourceCulture);
            }
        }

        public static string CommandListObjects {
            get {
                return ResourceManager.GetString("CommandListObjects", resourceCulture);
            }
        }

        public static string CommandParameterInfo {
            get {
                return ResourceManager.GetString("CommandParameterInfo", resourceCulture);
            }
        }

        public static string CommandPaste {
            get {
                return ResourceManager.GetString("CommandPaste", resourceCulture);
            }
        }

        public static string CommandRedo {
            get {
                return ResourceManager.GetString("CommandRedo", resourceCulture);
            }
        }

        public static string CommandRefactor {
            get {
                return ResourceManager.GetString("CommandRefactor", resourceCulture);
            }
        }

        public static string CommandSelectAll {
            get {
                return ResourceManager.GetString("CommandSelectAll", resourceCulture);
            }
        }

        public static string CommandToggleAllFolds {
            get {
                return ResourceManager.GetString("CommandToggleAllFolds", resourceCulture);
            }
        }

        public static string CommandToggleFold {
            get {
                return ResourceManager.GetString("CommandToggleFold", resourceCulture);
            }
        }

        public static string CommandUndo {
            get {
                return ResourceManager.GetString("CommandUndo", resourceCulture);
            }
        }

        public static string RefactorDefineFunction {
            get {
                return ResourceManager.GetString("RefactorDefineFunction", resourceCulture);
            }
        }

        public static string RefactorDefineFunctionWithDeps {
            get {
                return ResourceManager.GetString("RefactorDefineFunctionWithDeps", resourceCulture);
            }
        }

        public static string RefactorDefineMeasure {
            get {
                return ResourceManager.GetString("RefactorDefineMeasure", resourceCulture);
            }
        }

        public static string RefactorDefineMeasureWithDeps {
            get {
                return ResourceManager.GetString("RefactorDefineMeasureWithDeps", resourceCulture);
            }
        }

        public static string RefactorDefineSelection {
            get {
                return ResourceManager.GetString("RefactorDefineSelection", resourceCulture);
            }
        }

        public static string RefactorDefineSelectionWithDeps {
            get {
                return ResourceManager.GetString("RefactorDefineSelectionWithDeps", resourceCulture);
            }
        }

        public static string RefactorInlineFunction {
            get {
                return ResourceManager.GetString("RefactorInlineFunction", resourceCulture);
            }
        }

        public static string RefactorInlineMeasure {
            get {
                return ResourceManager.GetString("RefactorInlineMeasure", resourceCulture);
            }
        }

        public static string RefactorInlineSelection {
            get {
                return ResourceManager.GetString("RefactorInlineSelection", resourceCulture);
            }
        }

        public static string RefactorRename {
            get {
                return ResourceManager.GetString("RefactorRename", resourceCulture);
            }
        }

        public static string RefactorRenameExtensionColumn {
            get {
                return ResourceManager.GetString("RefactorRenameExtensionColumn", resourceCulture);
            }
        }

        public static string RefactorRenameParameter {
            get {
                return ResourceManager.GetString("RefactorRenameParameter", resourceCulture);
            }
        }

        public static string RefactorRenameVariable {
            get {
                return ResourceManager.GetString("RefactorRenameVariable", resourceCulture);
            }
        }
    }
}
