/*
 * Shows search results in a grid and lets a double-click jump to each match. SearchAsync runs a
 * search delegate on a worker thread, then returns to the UI thread to call SetSearchResults. That
 * method stores the list in `results`, binds the same list as the grid's DataSource, and switches
 * columns between document mode and model mode. The close and delete handlers edit that shared
 * list in place and refresh the grid. Search pairs a result list with a status line, and
 * SearchResult holds either object data or a code editor view, plus the offsets used for
 * highlighting and selection.
 */
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using WelriTia.Services;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Documents;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.Utils;

namespace WelriTia.UI.Views
{
    internal partial class SearchResultsView : BaseUIView
    {
        private readonly IModelManagerService modelManager;
        private readonly INavigationService navigationService;
        private readonly IStatusService statusService;
        private readonly IViewService viewService;
        private List<SearchResult> results;

        public SearchResultsView()
        {
            InitializeComponent();
            // In design mode no services are resolved and no handlers are attached, so the service
            // fields stay null.
            if (Program.DesignMode) return;

            modelManager = Program.DI<IModelManagerService>();
            navigationService = Program.DI<INavigationService>();
            statusService = Program.DI<IStatusService>();
            viewService = Program.DI<IViewService>();

            viewService.ViewClosed += ViewService_ViewClosed;

            gridView1.CustomUnboundColumnData += GridView1_CustomUnboundColumnData;
            gridView1.CustomColumnDisplayText += GridView1_CustomColumnDisplayText;
            gridView1.DoubleClick += GridView1_DoubleClick;
        }

        private void ViewService_ViewClosed(object sender, ViewEventArgs e)
        {
            // Remove any search results associated with the view:
            if (gridControl1.DataSource is List<SearchResult> list)
            {
                // Removing in place also shrinks `results` when it is the bound list, so the
                // `results.Count` bound check in the double-click handler stays in step with the
                // grid.
                list.RemoveAll(r => r.CodeEditorView == e.View);
                gridControl1.RefreshDataSource();
            }
        }

        internal override void RegisterView()
        {
            // These model subscriptions are made here and undone in UnregisterView, so the two
            // calls must stay paired.
            modelManager.ModelUnloaded += ModelManager_ModelUnloaded;
            modelManager.ObjectDeleted += ModelManager_ObjectDeleted; ;
        }

        internal override void UnregisterView()
        {
            modelManager.ModelUnloaded -= ModelManager_ModelUnloaded;
            modelManager.ObjectDeleted -= ModelManager_ObjectDeleted;
        }

        private void GridView1_DoubleClick(object sender, EventArgs e)
        {
            // The `as` cast yields null if the event args are not mouse args, and the next line
            // then fails, so this handler assumes a mouse double-click.
            var mouseEvent = e as DXMouseEventArgs;
            var hi = gridView1.CalcHitInfo(mouseEvent.Location);
            if (hi.InRow || hi.InRowCell)
            {
                // Negative row handles, such as group rows, fail this check and nothing happens.
                if (hi.RowHandle >= 0 && hi.RowHandle < results.Count)
                {
                    var row = gridView1.GetRow(hi.RowHandle) as SearchResult;
                    // Three cases in order: an expression property opens the editor with a
                    // highlight, an object alone opens the property grid at its path, and a result
                    // that has only a view selects text in that editor.
                    if (row.Object != null && row.EditorProperty != null)
                    {
                        // ToChar is exclusive, so subtracting 1 gives an inclusive end; FromChar
                        // 10 and ToChar 15 highlight characters 10 through 14.
                        navigationService.GoTo(row.Object, new GotoBehavior()
                        {
                            PreselectEditorProperty = row.EditorProperty,
                            HighlightFrom = row.FromChar,
                            HighlightTo = row.ToChar - 1,
                            FocusTarget = FocusTarget.Editor
                        });

                    } else if (row.Object != null)
                    {
                        navigationService.GoTo(row.Object, new GotoBehavior()
                        {
                            FocusTarget = FocusTarget.PropertyGrid,
                            PropertyGridItemPath = row.ObjectPropertyPath
                        });
                    }
                    else if (row.CodeEditorView is BaseUIView view)
                    {
                        navigationService.GoTo(view);
                        // Select takes a start and a length; FromChar 10 and ToChar 15 select 5
                        // characters.
                        row.CodeEditorView.Editor.Select(row.FromChar, row.ToChar - row.FromChar);
                    }
                }
            }
        }
        
        private void GridView1_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column == colText)
            {
                // ListSourceRowIndex indexes the underlying list rather than the visible order, so
                // it matches `results` after sorting.
                var result = results[e.ListSourceRowIndex];
                if (result.HighlightFrom >= 0)
                {
                    var str = (string)e.Value;
                    // Wraps the inclusive span in bold tags. For "SUM(Sales)" with HighlightFrom 4
                    // and HighlightTo 8, this builds "SUM(" + "<b>Sales</b>" + ")".
                    e.DisplayText = str.Substring(0, result.HighlightFrom) + "<b>" + str.Substring(result.HighlightFrom, (result.HighlightTo - result.HighlightFrom + 1)) + "</b>" + str.Substring(result.HighlightTo + 1);
                }
            }
        }

        public void SearchAsync(Func<Search> searchDelegate)
        {
            // The loading panel is hidden on both paths, in the catch block or in
            // SetSearchResults.
            gridView1.ShowLoadingPanel();
            Task.Run(() =>
            {
                Search search;
                try
                {
                    // The delegate runs on a thread-pool thread, and any exception it throws
                    // becomes the status message instead of results.
                    search = searchDelegate();
                }
                catch (Exception ex)
                {
                    this.Invoke(() => { gridView1.HideLoadingPanel(); statusService.Status = ex.Message; });
                    return;
                }
                // Invoke moves back to the UI thread, because the grid and the columns must be
                // touched there.
                this.Invoke(() => SetSearchResults(search, false));
            });
        }

        public void SetSearchResults(Search search, bool documentMode)
        {
            // Document mode shows only the editor column, while model mode shows the object
            // columns and hides the editor column.
            colObjectName.Visible = !documentMode;
            colObjectParentName.Visible = !documentMode;
            colObjectProperty.Visible = !documentMode;
            colObjectTypeName.Visible = !documentMode;
            colEditor.Visible = documentMode;

            results = search.Results;

            statusService.Status = search.Status;
            
            gridControl1.DataSource = results;
            gridView1.HideLoadingPanel();
        }

        private void ModelManager_ObjectDeleted(object sender, ObjectDeletedEventArgs e)
        {
            // Remove any search results for the deleted object:
            if (gridControl1.DataSource is List<SearchResult> list)
            {
                // Removes every result whose object is now removed, not only the object named in
                // the event args.
                list.RemoveAll(r => r.Object != null && r.Object.IsRemoved);
                gridControl1.RefreshDataSource();
            }
        }
        private void ModelManager_ModelUnloaded(object sender, EventArgs e)
        {
            // Once DataSource is null, the type tests in the removal handlers fail, so they do
            // nothing until new results are set.
            gridControl1.DataSource = null;
        }        
        
        private void GridView1_CustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            if (e.Column == colObjectName)
            {
                var row = (SearchResult)e.Row;
                var imgKey = TabularObjectImageProvider.GetImageKey(row.Object);
                // The image tag is rendered from the shared resources that the designer assigns to
                // HtmlImages.
                e.Value = $"<image={imgKey}> {row.ObjectName}";
            }
        }
    }

    internal class Search
    {
        public List<SearchResult> Results { get; set; }
        public string Status { get; set; }

        public Search()
        {

        }

        /// <summary>
        /// Materializes the sequence so that Results has a count and can be edited in place.
        /// </summary>
        public Search(IEnumerable<SearchResult> results) : this(results.ToList())
        {

        }

        public Search(List<SearchResult> results)
        {
            Results = results;
            // The status message embeds the number of results.
            Status = Strings.SearchComplete.Format(Results.Count);
        }
    }

    internal class SearchResult
    {
        /// <summary>
        /// Set only by the view constructor, and in that case Object is null.
        /// </summary>
        public ICodeEditorView CodeEditorView { get; }
        public ITabularNamedObject Object { get; }

        /// <summary>
        /// Null when there is no code editor view.
        /// </summary>
        public string EditorName => CodeEditorView?.Caption;
        public string ObjectName { get; }
        public string ObjectParentName { get; }
        public string ObjectTypeName { get; }
        public string ObjectProperty { get; }
        public string ObjectPropertyPath { get; }
        public ExpressionProperty? EditorProperty { get; }
        public string Text { get; }
        public string Location { get; }
        /// <summary>
        /// A value of -1 means no highlight, and the display-text handler then leaves the text
        /// unchanged.
        /// </summary>
        public int HighlightFrom { get; } = -1;
        public int HighlightTo { get; } = -1;
        public int FromChar { get; }
        public int ToChar { get; }

        public SearchResult(ITabularNamedObject obj, string property, string propertyPath, SearchTextResult searchTextResult) : this(obj, searchTextResult)
        {
            ObjectProperty = property;
            ObjectPropertyPath = propertyPath;
            Text = searchTextResult.LineText;
        }

        /// <summary>
        /// The null is cast so that the call resolves to the ITabularNamedObject constructor.
        /// </summary>
        public SearchResult(ICodeEditorView view, SearchTextResult searchTextResult) : this((TabularNamedObject)null, searchTextResult)
        {
            CodeEditorView = view;
        }

        /// <summary>
        /// The description becomes the visible property text, and the name becomes the
        /// property-grid path used when navigating.
        /// </summary>
        public SearchResult(IExpressionObject obj, ExpressionProperty editorProperty, SearchTextResult searchTextResult) : this(obj, editorProperty.GetDescription(obj.ObjectType), editorProperty.GetName(obj.ObjectType), searchTextResult)
        {
            EditorProperty = editorProperty;
        }

        public SearchResult(ITabularNamedObject obj, SearchTextResult searchTextResult = null)
        {
            if (obj != null)
            {
                Object = obj;
                ObjectName = obj.Name;
                // A removed object gets an empty parent name, and an object with no table falls
                // back to the model name.
                ObjectParentName = obj.IsRemoved ? string.Empty : obj.GetTable()?.Name ?? Strings.ModelName;
                ObjectTypeName = TabularObjectHelper.GetTypeName(obj);
            }
            if (searchTextResult != null)
            {
                Text = searchTextResult.LineText;
                // Line and column are shown as given, for example "(3,5)".
                Location = $"({searchTextResult.Line},{searchTextResult.Column})";
                // Column is treated as 1-based. With Column 5, FromChar 40 and ToChar 45,
                // HighlightFrom is 4 and HighlightTo is 5+5-2=8, an inclusive span of 5 characters
                // in LineText.
                HighlightFrom = searchTextResult.Column - 1;
                HighlightTo = searchTextResult.Column + (searchTextResult.ToChar - searchTextResult.FromChar) - 2;
                FromChar = searchTextResult.FromChar;
                ToChar = searchTextResult.ToChar;
            }
        }
    }
   
}
