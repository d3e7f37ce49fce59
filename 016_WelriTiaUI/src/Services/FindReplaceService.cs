using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Finds text across the loaded model: object names, expressions, descriptions, display folders
    /// and format strings (as <see cref="SearchOptions.Properties"/> selects), as plain text, a regular
    /// expression or a Dynamic LINQ filter on the objects.
    /// </summary>
    internal partial class FindReplaceService : IFindReplaceService
    {
        private readonly IModelHandlerProvider modelHandlerProvider;

        public FindReplaceService(IModelHandlerProvider modelHandlerProvider)
        {
            this.modelHandlerProvider = modelHandlerProvider;
            QuickFindSettings.PropertyChanged += (s, e) => QuickFindSettingsPropertyChanged?.Invoke(this, e);
        }

        public ScintillaFindReplace ScintillaFindReplace { get; } = new ScintillaFindReplace();
        public QuickFindSettings QuickFindSettings { get; } = new QuickFindSettings();
        public event EventHandler<PropertyChangedEventArgs> QuickFindSettingsPropertyChanged;

        /// <summary>The hits of the last <see cref="FindAll"/>.</summary>
        internal List<ModelTextMatch> LastMatches { get; private set; } = new List<ModelTextMatch>();

        public void FindAll(string searchString, SearchOptions options)
        {
            var model = modelHandlerProvider.ModelHandler?.Model;
            LastMatches = model == null || string.IsNullOrEmpty(searchString) ? new List<ModelTextMatch>() : FindInModel(model, searchString, options).ToList();
            OnFoundAll(searchString, options);
        }

        partial void OnFoundAll(string searchString, SearchOptions options);

        internal static IEnumerable<ModelTextMatch> FindInModel(Model model, string searchString, SearchOptions options)
        {
            var objects = model.GetChildrenRecursive(true);
            if (options.SearchMode == SearchMode.DynamicLinq)
            {
                var finder = new DynamicLinqFinder(searchString);
                if (!finder.Valid) throw new ArgumentException(finder.Error);
                // A filter that reads a property an object leaves empty (a null Name) does not match it.
                foreach (var obj in objects.Where(o => { try { return finder.SatisfiesLinq(o); } catch (NullReferenceException) { return false; } }))
                    yield return new ModelTextMatch(obj, null, null, null);
                yield break;
            }

            var pattern = options.BackslashExpressions && options.SearchMode == SearchMode.Text ? Regex.Unescape(searchString) : searchString;
            foreach (var obj in objects)
            {
                foreach (var (property, expressionProperty, text) in SearchableTexts(obj, options.Properties))
                    foreach (var match in FindInText(text, pattern, options))
                        yield return new ModelTextMatch(obj, property, expressionProperty, match);
            }
        }

        private static IEnumerable<(string property, ExpressionProperty? expressionProperty, string text)> SearchableTexts(ITabularNamedObject obj, SearchProperty properties)
        {
            if (properties.HasFlag(SearchProperty.Names)) yield return (nameof(obj.Name), null, obj.Name);
            if (properties.HasFlag(SearchProperty.Expressions) && obj is IExpressionObject expressionObject)
                foreach (var p in expressionObject.GetExpressionProperties())
                    yield return (p.ToString(), p, expressionObject.GetExpression(p));
            if (properties.HasFlag(SearchProperty.Descriptions) && obj is IDescriptionObject d) yield return (nameof(d.Description), null, d.Description);
            if (properties.HasFlag(SearchProperty.DisplayFolders) && obj is IFolderObject f) yield return (nameof(f.DisplayFolder), null, f.DisplayFolder);
            if (properties.HasFlag(SearchProperty.FormatStrings) && obj.GetType().GetProperty("FormatString") is { } fs && fs.PropertyType == typeof(string))
                yield return ("FormatString", null, (string)fs.GetValue(obj));
        }

        /// <summary>Every match of the search in the text, with its line and column (1-based).</summary>
        internal static IEnumerable<SearchTextResult> FindInText(string text, string search, StringSearchOptions options)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(search)) yield break;
            var lines = new LineBreakIndex(text);
            foreach (var (from, to) in Matches(text, search, options))
                yield return new SearchTextResult(lines.GetLineFromChar(from), text, from, to);
        }

        /// <summary>The search as a regular expression, when it needs one (regex or whole-word search).</summary>
        internal static Regex AsRegex(string search, StringSearchOptions options)
        {
            if (!options.RegEx && !options.WholeWord) return null;
            var pattern = options.RegEx ? search : Regex.Escape(search);
            if (options.WholeWord) pattern = @"\b" + pattern + @"\b";
            return new Regex(pattern, options.CaseSensitive ? RegexOptions.Multiline : RegexOptions.Multiline | RegexOptions.IgnoreCase);
        }

        /// <summary>Start and (exclusive) end of every match.</summary>
        internal static IEnumerable<(int from, int to)> Matches(string text, string search, StringSearchOptions options)
        {
            if (AsRegex(search, options) is { } regex)
            {
                foreach (Match m in regex.Matches(text))
                    if (m.Length > 0) yield return (m.Index, m.Index + m.Length);
                yield break;
            }
            for (var i = text.IndexOf(search, options.Comparison); i >= 0; i = text.IndexOf(search, i + search.Length, options.Comparison))
                yield return (i, i + search.Length);
        }
    }

    /// <summary>One hit of a model search: the object, the property searched and where in its text (null for a LINQ hit).</summary>
    internal record ModelTextMatch(ITabularNamedObject Object, string Property, ExpressionProperty? ExpressionProperty, SearchTextResult Match);

    /// <summary>The options of the quick find bar of the editors; each change raises PropertyChanged.</summary>
    internal class QuickFindSettings : INotifyPropertyChanged
    {
        private bool caseSensitive, wholeWord, regEx;
        public bool CaseSensitive { get => caseSensitive; set => Set(ref caseSensitive, value); }
        public bool WholeWord { get => wholeWord; set => Set(ref wholeWord, value); }
        public bool RegEx { get => regEx; set => Set(ref regEx, value); }
        public StringSearchOptions ToSearchOptions() => new StringSearchOptions(caseSensitive, wholeWord, regEx);

        public event PropertyChangedEventHandler PropertyChanged;
        private void Set(ref bool field, bool value, [CallerMemberName] string name = null)
        {
            if (field == value) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>Find next and replace in the text of a code editor.</summary>
    internal class ScintillaFindReplace
    {
        /// <summary>Selects the next match after the selection (wrapping round); false when there is none.</summary>
        public bool FindNext(ScintillaNET.Scintilla editor, string search, StringSearchOptions options) => Find(editor, search, options, forward: true);

        /// <summary>Selects the last match before the selection (wrapping round); false when there is none.</summary>
        public bool FindPrevious(ScintillaNET.Scintilla editor, string search, StringSearchOptions options) => Find(editor, search, options, forward: false);

        private static bool Find(ScintillaNET.Scintilla editor, string search, StringSearchOptions options, bool forward)
        {
            var matches = FindReplaceService.Matches(editor.Text, search, options).ToList();
            if (matches.Count == 0) return false;
            var match = forward ? matches.FirstOrDefault(m => m.from >= editor.SelectionEnd) : matches.LastOrDefault(m => m.from < editor.SelectionStart);
            if (match == default) match = forward ? matches[0] : matches[matches.Count - 1];
            editor.SetSelection(match.to, match.from);
            return true;
        }

        /// <summary>
        /// Replaces the selection when it is a match, then selects the next match (the previous one when
        /// <paramref name="forward"/> is false); false when there is none left.
        /// </summary>
        public bool Replace(ScintillaNET.Scintilla editor, string search, string replacement, StringSearchOptions options, bool forward = true)
        {
            var text = editor.Text;
            var selected = FindReplaceService.Matches(text, search, options).FirstOrDefault(m => m.from == editor.SelectionStart && m.to == editor.SelectionEnd);
            if (selected != default)
            {
                editor.ReplaceSelection(options.RegEx ? FindReplaceService.AsRegex(search, options).Match(text, selected.from).Result(replacement) : replacement);
                if (!forward) editor.SetSelection(selected.from, selected.from);
            }
            return Find(editor, search, options, forward);
        }

        /// <summary>Replaces every match in one undo step; returns how many were replaced.</summary>
        public int ReplaceAll(ScintillaNET.Scintilla editor, string search, string replacement, StringSearchOptions options)
        {
            var matches = FindReplaceService.Matches(editor.Text, search, options).ToList();
            if (matches.Count == 0) return 0;
            var text = editor.Text;
            var sb = new System.Text.StringBuilder();
            var regex = FindReplaceService.AsRegex(search, options);
            var last = 0;
            foreach (var (from, to) in matches)
            {
                // A regex replacement may refer to the match's groups ($1).
                sb.Append(text, last, from - last).Append(options.RegEx ? regex.Match(text, from).Result(replacement) : replacement);
                last = to;
            }
            sb.Append(text, last, text.Length - last);
            editor.BeginUndoAction();
            editor.Text = sb.ToString();
            editor.EndUndoAction();
            return matches.Count;
        }
    }
}
