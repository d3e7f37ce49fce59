namespace M.Analyzer.Constants {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("M.Analyzer.Constants.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CommentBetweenFieldNameParts {
            get {
                return ResourceManager.GetString("CommentBetweenFieldNameParts", resourceCulture);
            }
        }
        
        internal static string MoreThanOneQuotedIdentifierInFieldName {
            get {
                return ResourceManager.GetString("MoreThanOneQuotedIdentifierInFieldName", resourceCulture);
            }
        }
        
        internal static string NonSpaceWhitespaceInFieldName {
            get {
                return ResourceManager.GetString("NonSpaceWhitespaceInFieldName", resourceCulture);
            }
        }
        
        internal static string SyntaxError {
            get {
                return ResourceManager.GetString("SyntaxError", resourceCulture);
            }
        }
    }
}
