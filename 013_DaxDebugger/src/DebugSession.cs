/*
 * Drives an interactive DAX debugging session against a tabular model server. Reset parses the
 * entry-point measure, builds the shared DaxInfo, pushes the outer filter context onto the
 * evaluation context stack and builds the call tree. Moving the call tree's current node, or the
 * stack's selected index, raises events that rebuild the stack, recompute locals and refresh watch
 * expressions. A refresh puts the wrapped DAX of many items into one single-row query and runs it
 * through ExecuteDebugQuery, which a DebugQuery subscriber may take over. It then reads the
 * columns back into item values, stack row counts and IF/SWITCH branch states. Reset has to run
 * before any refresh, because it sets the handler, the server session and the DaxInfo that the
 * query methods rely on.
 */
namespace Dax.Debugger
{
    using Dax.Analyzer;
    using Dax.Analyzer.Ast;
    using Dax.Analyzer.Contexts;
    using Dax.Analyzer.Syntax;
    using SydeLor.Configuration;
    using Microsoft.AnalysisServices;
    using Microsoft.AnalysisServices.Tabular;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using WelriTia;
    using WelriTia.TOMWrapper;
    using Dax.Analyzer.Internal;
    using Parser = Dax.Analyzer.Parser;

    /// <summary>
    /// Acts as its own IDaxInfoProvider and passes itself to EvaluationContextStack and
    /// LocalsCollection, so both read the DaxInfo built by the latest Reset rather than a copy
    /// taken at construction.
    /// </summary>
    internal class DebugSession : IDebugSession, IDisposable, IDaxInfoProvider
    {
        private readonly IAutoFormatSettings _autoFormatSettings;
        /// <summary>
        /// Replaced only when Reset receives a different handler, and released by Dispose. Every
        /// query runs on this session, and cancellation targets its SessionID.
        /// </summary>
        private IServerSession _serverSession;
        /// <summary>
        /// Rebuilt on each Reset that has an entry point. It is null before the first such Reset,
        /// and a Reset without an entry point keeps the previous value.
        /// </summary>
        private DaxInfo _daxInfo;
        private ITabularModelHandler _handler;
        /// <summary>
        /// Set only while CallTree_CurrentChanged reassigns the stack. Index change events raised
        /// during that assignment then skip their own watch refresh, and the handler runs one
        /// combined refresh afterwards.
        /// </summary>
        private bool _suspendWatchExpressionRefresh;
        /// <summary>
        /// True for the duration of Reset, so OnDebugContextChanged raises nothing while the stack
        /// and tree are rebuilt; Reset raises a single Reset notification at its end instead.
        /// </summary>
        private bool _suspendEvents;

        public EvaluationContextStack EvaluationContextStack { get; }
        public CallTree CallTree { get; }
        public WatchItemCollection WatchExpressions { get; }
        public LocalsCollection Locals { get; }
        DaxInfo IDaxInfoProvider.DaxInfo { get => _daxInfo; }
        public DebugPreferences Preferences { get; set; }

        public DebugSession(DebugPreferences preferences, IAutoFormatSettings autoFormatSettings)
        {
            // Without preferences, a fixed set of four default flags is used.
            Preferences = preferences ?? new DebugPreferences(false, true, false, true);

            CallTree = new CallTree();
            EvaluationContextStack = new EvaluationContextStack(this);
            WatchExpressions = new WatchItemCollection();
            Locals = new LocalsCollection(this);

            // Subscribed once for the session's lifetime. Reset clears and reinitialises this same
            // CallTree instance instead of replacing it, so the subscription stays valid.
            CallTree.CurrentChanged += CallTree_CurrentChanged;
            _autoFormatSettings = autoFormatSettings;
        }

        /// <summary>
        /// Raises the position change first. When a node is selected, it rebuilds the evaluation
        /// context stack for that node, recomputes which locals apply, and runs one combined
        /// refresh. A null Current, as after clearing, only raises the event.
        /// </summary>
        private void CallTree_CurrentChanged(object sender, EventArgs e)
        {
            OnDebugContextChanged(DebugContextChangeType.CallTreePosition);

            if (CallTree.Current != null)
            {
                // Suppresses the watch refresh that each index change would trigger while the
                // stack is rebuilt; the call at the end of this handler refreshes watches once.
                _suspendWatchExpressionRefresh = true;
                EvaluationContextStack.AssignFromNode(CallTree.Current, _daxInfo);
                _suspendWatchExpressionRefresh = false;
                // Locals are determined only after the stack is assigned, because the refresh that
                // follows evaluates them against that stack.
                Locals.DetermineLocals(CallTree, Preferences);

                // With false, RefreshLocals reports no current-row change; only a flip in
                // empty-row-context or branch state produces a notification from it.
                RefreshLocalsAndWatchExpressions(false);
            }
        }

        /// <summary>
        /// Refreshes the <see cref="Locals"/> and <see cref="WatchExpressions"/> collections through a single query.
        /// If any of the local variables has caused the <see cref="EvaluationContext.RowIndex"/> to change, this must be stated
        /// with the <paramref name="rowIndexChange"/> parameter, which will refresh all watch expressions.
        /// </summary>
        public void RefreshLocalsAndWatchExpressions(bool rowIndexChange)
        {
            // Locals run first because their query updates the row count and row index of stack
            // entries. The watch query is then built from that updated stack.
            RefreshLocals(rowIndexChange);
            RefreshWatchExpressions();
        }

        public event EventHandler<DebugContextChangedEventArgs> DebugContextChanged;

        /// <summary>
        /// Returns an invalid info for blank or failing expressions, so callers leave them out of
        /// the combined query. A blank watch is also removed from WatchExpressions. An analysis
        /// error becomes the item's value, using the first error message.
        /// </summary>
        private InnerDaxInfo GetWatchExpressionInnerDax(WatchItem watchExpression)
        {
            if (string.IsNullOrWhiteSpace(watchExpression.Dax))
            {
                watchExpression.Value = null;
                WatchExpressions.Remove(watchExpression);
                return InnerDaxInfo.Invalid;
            }

            // The analysis runs against the current context, so variables in scope at the selected
            // node resolve.
            var analysis = GetAnalysis(watchExpression.Dax);
            if (analysis.HasError)
            {
                watchExpression.Value = new DebugValue(analysis.Messages.First(m => m.Type == MessageType.Error).Message, false);
                return InnerDaxInfo.Invalid;
            }

            // The text is parsed a second time into syntax for the generator. The analysis result
            // only decides between scalar and table, and supplies the table's columns.
            var expression = DebugSyntax.Parse(watchExpression.Dax);

            if (!analysis.EvaluationResult.IsTable)
            {
                // Scalar expression:
                return DaxGenerator.WrapScalarExpression(watchExpression, expression);
            }
            else
            {
                // Table expression:
                var columns = analysis.EvaluationResult.Columns;
                return DaxGenerator.WrapTableExpression(watchExpression, expression, columns);
            }
        }

        /// <summary>
        /// Lets DebugQuery subscribers see the query and take over execution. The event args carry
        /// a delegate that runs the query with the subscriber's own cancellation token. When a
        /// subscriber sets Handled, running the query is left to it; otherwise the query runs here
        /// synchronously with no cancellation.
        /// </summary>
        private void ExecuteDebugQuery(string dax, Action<IDataReader> callback)
        {
            var queryEventArgs = new DebugQueryEventArgs(dax, (ct) => ExecuteDebugQuery(dax, ct, callback));

            DebugQuery?.Invoke(this, queryEventArgs);

            if (!queryEventArgs.Handled)
            {
                ExecuteDebugQuery(dax, default, callback);
            }
        }

        /// <summary>
        /// Runs the reader on a task so that waiting can be abandoned on cancellation. The callback
        /// runs on the calling thread after the task finishes. A server error is captured inside
        /// the task and rethrown as DaxQueryException, so callers can show its message on the item.
        /// </summary>
        private void ExecuteDebugQuery(string dax, CancellationToken token, Action<IDataReader> callback)
        {
            IDataReader reader = null;
            try
            {
                Exception queryException = null;
                bool queryComplete = false;
                var task = Task.Factory.StartNew(() => {
                    try
                    {
                        // Exceptions are caught inside the task instead of faulting it, so Wait
                        // below throws only on cancellation.
                        reader = _serverSession.ExecuteReader(dax);
                        queryComplete = true;
                    }
                    catch (Exception ex)
                    {
                        queryException = ex;
                    }
                }, token);

                try
                {
                    // When the token fires, Wait throws OperationCanceledException. That exception
                    // is caught below, and it becomes a DaxQueryException only if the query had
                    // already completed.
                    task.Wait(token);

                    if (queryException == null)
                    {
                        // The callback sees the reader only after a successful query. An exception
                        // thrown by the callback is also reported as DaxQueryException.
                        callback(reader);
                    }
                }
                catch (Exception ex)
                {
                    queryException = ex;
                }

                // Cancelled before the server replied: the running command is cancelled on the
                // server by this session's ID and nothing is thrown. The callback has not run, so
                // item values keep their previous state.
                if (token.IsCancellationRequested && !queryComplete)
                {
                    ((Microsoft.AnalysisServices.Core.Server)_handler.Database.Server).CancelCommand(_serverSession.SessionID);
                }
                else if (queryException != null)
                {
                    throw new DaxQueryException(queryException.Message);
                }
            }
            finally
            {
                // Closes the reader whether the callback ran, failed or was skipped; the reader is
                // null when the query never returned one.
                reader?.Close();
            }
        }

        public event EventHandler<DebugQueryEventArgs> DebugQuery;

        /// <summary>
        /// Returns sample rows for a row-context stack item, evaluated at the node chosen by
        /// GetNodeFromCurrentCallStack. It returns null for items that are not row contexts, or
        /// when the query fills no table.
        /// </summary>
        public DataTable GetRowContextData(CallStackItem item)
        {
            if (!item.IsRowContext)
            {
                return null;
            }

            var daxGenerator = new DaxGenerator(_daxInfo)
            {
                GenerateFullQuery = GenerateFullQuery,
                DisableTreatAs = DisableTreatAs,
                DisableIsInScope = DisableIsInScope,
            };
            var node = GetNodeFromCurrentCallStack();
            var query = daxGenerator
                .GetRowContextSampleQuery(EvaluationContextStack, node, item)
                .ToQuery(_daxInfo);

            var ds = new DataSet();

            // Fill may add no tables, which the count check below turns into null.
            ExecuteDebugQuery(query, (reader) => new AmoDataAdapter(reader as AmoDataReader).Fill(ds));
            if (ds.Tables.Count == 0) return null;
            return ds.Tables[0];
        }

        /// <summary>
        /// Starts at the current tree node. When the stack's selected index is above zero, it
        /// climbs to the ancestor whose DAX node is the parent of the node that generated the stack
        /// entry just below the selected one. For example, with CurrentIndex 2 the target is the
        /// parent of the generating node of entry 1. Index zero keeps the current node, and no
        /// matching ancestor yields null.
        /// </summary>
        private CallTreeNode GetNodeFromCurrentCallStack()
        {
            CallTreeNode node = CallTree.Current;
            if (EvaluationContextStack.CurrentIndex > 0)
            {
                while (node != null && node.DaxNode != EvaluationContextStack[EvaluationContextStack.CurrentIndex - 1].GeneratingNode?.Parent)
                {
                    node = node.Parent;
                }
            }

            return node;
        }

        /// <summary>
        /// Copies one item's columns from the reader's current row into its value, bracketing the
        /// column names. When readValue is false, it writes an empty value of the right shape;
        /// callers pass false when the query returned no row.
        /// </summary>
        private void Read(IDataReader reader, InnerDaxInfo info, bool readValue = true)
        {
            var valueColumnIndex = reader.GetOrdinal("[" + info.ValueColumnName + "]");

            if (info.IsScalar)
            {
                // An unrecognised type name leaves type at its default of 0, which is replaced by
                // Variant.
                Enum.TryParse(reader.GetDataTypeName(valueColumnIndex), out DataType type);
                type = type == 0 ? DataType.Variant : type;

                if (!readValue || reader.IsDBNull(valueColumnIndex))
                {
                    info.Item.Value = new DebugValue(type, null);
                }
                else
                {
                    info.Item.Value = new DebugValue(type, reader.GetValue(valueColumnIndex));
                }
            }
            else
            {
                var rowCountColumnIndex = reader.GetOrdinal("[" + info.RowCountColumnName + "]");
                // For a table, the value column holds a text preview and the row-count column
                // holds the full count. If MaxSampleRows gave 10 and the count were 25, the
                // preview would get the suffix " // + 15 rows". A null count is read as 0 rows.
                int maxRows = DaxGenerator.MaxSampleRows(info.SourceColumnCount);

                if (readValue)
                {
                    var pviResult = reader.IsDBNull(valueColumnIndex) ? LocalizableStrings.Blank : reader.GetString(valueColumnIndex);
                    var rowCount = reader.IsDBNull(rowCountColumnIndex) ? 0 : reader.GetInt64(rowCountColumnIndex);
                    if (rowCount > maxRows) pviResult += $" // + {rowCount - maxRows} rows";

                    info.Item.Value = new DebugValue(info.SourceColumnCount, rowCount, pviResult);
                }
                else
                {
                    // No row was returned: the value shows zero rows and an empty table literal.
                    info.Item.Value = new DebugValue(info.SourceColumnCount, 0L, "{}");
                }
            }
        }

        /// <summary>
        /// Wraps the provided expression with context transitons and filters to simulate the current evaluation context as filter context.
        /// </summary>
        private string WrapFilterCurrent(DaxExpression tableExpression, IList<string> columnNames, bool multipleRowsExpected, bool skipFirstRowContext = false)
        {
            // The generator starts at the node from GetNodeFromCurrentCallStack and the selected
            // stack index, so the expression sees the context the user is inspecting.
            var daxGenerator = new DaxGenerator(_daxInfo)
            {
                GenerateFullQuery = GenerateFullQuery,
                DisableTreatAs = DisableTreatAs,
                DisableIsInScope = DisableIsInScope
            };

            var node = GetNodeFromCurrentCallStack();
            var stackIndex = EvaluationContextStack.CurrentIndex;

            // skipFirstRowContext moves the start from index 0 to 1 only when the entry at index 0
            // is a row context and at least one more entry exists. For any other selected index,
            // the flag has no effect.
            if (skipFirstRowContext && stackIndex == 0 && EvaluationContextStack.Count > 1 && EvaluationContextStack[0].Context is RowContext)
            {
                stackIndex++;
            }

            var expressionToEvaluate = new DebugExpression(tableExpression, multipleRowsExpected);
            var query = daxGenerator.WrapCurrentContext(expressionToEvaluate, columnNames, node, EvaluationContextStack, stackIndex);

            return query.ToQuery(_daxInfo);
        }

        /// <summary>
        /// Unlike WrapFilterCurrent, this always starts at the current tree node and stack index 0,
        /// whatever index is selected. It also turns on the generator's branch evaluation and
        /// row-context count options, whose _B and _RC columns RefreshLocals reads back.
        /// </summary>
        private string WrapFilterLocal(DaxExpression tableExpression, IList<string> columnNames)
        {
            var daxGenerator = new DaxGenerator(_daxInfo)
            {
                EvaluateBranches = true,
                EvaluateRowContextCounts = true,
                GenerateFullQuery = GenerateFullQuery,
                DisableIsInScope = DisableIsInScope,
                DisableTreatAs = DisableTreatAs
            };

            var node = CallTree.Current;
            var expressionToEvaluate = new DebugExpression(tableExpression, false);
            var query = daxGenerator.WrapCurrentContext(expressionToEvaluate, columnNames, node, EvaluationContextStack, 0);

            return query.ToQuery(_daxInfo);
        }

        /// <summary>
        /// Returns a <see cref="Dax.Analyzer.SemanticAnalysis"/> for the specified expression in the current evaluation context.
        /// The analysis is generated with a context that mimics the <see cref="CallTree.Current"/> node.
        /// </summary>
        private SemanticAnalysis GetAnalysis(string dax)
        {
            // Only the current row context becomes the analysis context; it is null when no row
            // context exists.
            var currentRow = EvaluationContextStack.GetCurrentRowContext();
            var currentContext = currentRow == null ? null : new EvaluationContext(currentRow);

            // Build variable scopes matching current context:
            var currentNode = EvaluationContextStack.CurrentIndex == 0 ? CallTree.Current.DaxNode : EvaluationContextStack[EvaluationContextStack.CurrentIndex - 1].GeneratingNode?.Parent;
            var scopes = new List<VariableScope>();
            // Walks from the starting node up to the root and collects one scope for each
            // enclosing VAR block, so the expression can refer to variables visible at that point.
            // The starting node is the current tree node at index 0; otherwise it is the parent of
            // the generating node of the entry below the selected one, which matches
            // GetNodeFromCurrentCallStack.
            while (currentNode != null)
            {
                if (currentNode is VariableDeclarationNode varContext && currentNode.Parent is IVariableDeclarationBlock block)
                {
                    var pos = block.Variables.IndexOf(varContext);
                    // For the third variable of a block, pos is 2 and the first two variables are
                    // added; the first variable, at pos 0, adds no scope.
                    if (pos > 0)
                    {
                        // Variables are scoped such that each variable expression only has access to preceeding variables within the same VAR block.
                        var scope = new VariableScope(false);
                        string _ = null;
                        foreach (var variable in block.Variables.Take(pos))
                        {
                            scope.AddVariable(Model, variable.Variable, _daxInfo.EngineFeatures.AllowTableNamedVariables, ref _);
                        }
                        scopes.Add(scope);
                    }

                    currentNode = currentNode.Parent; // Move the node directly to the parent node of the variables block, so another variable context can't be found
                    continue;
                }

                // Any other VAR block met on the way up adds all of its variables; the block that
                // is the current tree node itself is excluded.
                if (currentNode is IVariableDeclarationBlock block2 && currentNode != CallTree.Current.DaxNode)
                {
                    var scope = new VariableScope(false);
                    string _ = null;
                    foreach (var variable in block2.Variables)
                    {
                        scope.AddVariable(Model, variable.Variable, _daxInfo.EngineFeatures.AllowTableNamedVariables, ref _);
                    }
                    scopes.Add(scope);
                }

                currentNode = currentNode.Parent;
            }

            // Scopes are passed in the order they were met, innermost first, and parsing uses the
            // en-US locale against the TOM model metadata.
            return AstHelper.Parse(InitInfo.Handler.Model.MetadataObject, dax, ExpressionType.DaxExpression, TomOnlyDependencyResolver.Instance, null,
                currentContext, false, DaxLocale.en_US, null, null, false, scopes);
        }

        public DebugSessionInitInfo InitInfo { get; private set; }

        /// <summary>
        /// Metadata of the handler set by the most recent Reset.
        /// </summary>
        private Microsoft.AnalysisServices.Tabular.Model Model => _handler.Model.MetadataObject;

        /// <summary>
        /// Releases only the server session; event subscriptions stay in place.
        /// </summary>
        public void Dispose()
        {
            _serverSession?.Dispose();
        }

        public string DaxScript { get; private set; }

        /// <summary>
        /// Rebuilds the session for a new entry point. Events are muted and the index handler is
        /// detached while the stack and tree are rebuilt, so intermediate states cause no refresh.
        /// The handler is reattached and one Reset notification is raised at the end. A new server
        /// session is opened only when the handler changes.
        /// </summary>
        public void Reset(DebugSessionInitInfo initInfo)
        {
            _suspendEvents = true;
            InitInfo = initInfo;
            // Detached before the stack is reset and refilled, so those changes do not trigger
            // watch refreshes against the previous DaxInfo.
            EvaluationContextStack.CurrentIndexChanged -= Context_CurrentIndexChanged;
            EvaluationContextStack.Reset();
            CallTree.Clear();

            if (_handler != initInfo.Handler)
            {
                _handler = initInfo.Handler;
                _serverSession?.Dispose();
                _serverSession = _handler.NewServerSession(null);
            }

            var entryPoint = initInfo.EntryPoint;

            // With no entry point, the stack and tree stay empty, and only the watches are
            // refreshed below.
            if (entryPoint != null)
            {
                var engineFeatures = Model.GetEngineFeatures();
                (DaxBaseNode root, DaxBaseNode evaluated, var debugScript) = Analyse(entryPoint, engineFeatures, initInfo.DaxFormattingOptions ?? DaxFormattingOptions.Default);

                DaxScript = debugScript.Text;
                // DaxInfo is built before the filter-context item and the call tree are created,
                // because both read it.
                _daxInfo = new DaxInfo(initInfo.Handler.Model, engineFeatures, root, debugScript, entryPoint, _autoFormatSettings, QueryOverrides.For(entryPoint.QueryNode, Model));

                if (entryPoint.FilterContext != null)
                {
                    // Filters are sorted before the stack item is built from them. The outer
                    // filter context is pushed before the call tree is initialised.
                    entryPoint.FilterContext.SortFilters();
                    var item = new CallStackItem(this, entryPoint.FilterContext, true)
                    {
                        SourceTag = _daxInfo.Root.EvaluationContext.FirstOrDefault()
                    };
                    EvaluationContextStack.Push(item);
                }

                var root2 = CallTreeFactory.CreateCallTreeFromMeasure(entryPoint.MeasureName, root, evaluated, _daxInfo);

                CallTree.Init(root2);

                if (entryPoint.FilterContext != null)
                {
                    // Removing the handler before adding it keeps a single subscription when the
                    // same filter context object is reused across resets.
                    entryPoint.FilterContext.FiltersChanged -= FilterContext_FiltersChanged;
                    entryPoint.FilterContext.FiltersChanged += FilterContext_FiltersChanged;
                }
            }

            EvaluationContextStack.CurrentIndexChanged += Context_CurrentIndexChanged;
            // Called directly because the index handler was detached during the rebuild.
            RefreshWatchExpressions();
            _suspendEvents = false;
            OnDebugContextChanged(DebugContextChangeType.Reset);
        }

        /// <summary>
        /// Returns the root node, the expression node to evaluate and the formatted script. A query
        /// entry point parses the whole query and picks the measure declaration whose table and
        /// measure names match QueryMeasure, ignoring case. Otherwise the model measure is parsed
        /// as DDL, and Single requires exactly one object. Outer filter columns are passed to both
        /// parsers.
        /// </summary>
        private (DaxBaseNode, DaxBaseNode, DebugScript) Analyse(DebugEntryPoint entryPoint, SemanticEngineFeatures engineFeatures, IDaxFormattingOptions formattingOptions)
        {
            var outerFilterColumns = entryPoint.FilterContext?.ColumnFilters.Select(cf => cf.Column);

            if (entryPoint.QueryMeasure != null)
            {
                var semanticTree = AstHelper.ParseQueryDebug(Model, entryPoint.QuerySource, outerFilterColumns, engineFeatures).SemanticTree;
                // First throws InvalidOperationException when no declaration matches.
                var measure = ((QueryNode)semanticTree).MeasureDeclarations.First(m => m.MeasureName.EqualsI(entryPoint.QueryMeasure.MeasureName) && m.TableName.EqualsI(entryPoint.QueryMeasure.TableName));
                return (measure, measure.MeasureExpression, DebugScript.For(measure, entryPoint.QuerySource, formattingOptions));
            }

            var result = (DdlNode)AstHelper.ParseMeasureDebug(Model, entryPoint.Measure, outerFilterColumns, engineFeatures).SemanticTree;
            var measure2 = result.Objects.Single();
            return (measure2, measure2.Expression, DebugScript.For(measure2, entryPoint.QuerySource, formattingOptions));
        }

        /// <summary>
        /// A change to the outer filters affects every shown value, so both locals and watches are
        /// queried again.
        /// </summary>
        private void FilterContext_FiltersChanged(object sender, EventArgs e)
        {
            RefreshLocalsAndWatchExpressions(false);
        }

        /// <summary>
        /// Selecting another stack entry changes only the context that watches are evaluated in.
        /// Locals are always evaluated from index 0, so they are not queried again here.
        /// </summary>
        private void Context_CurrentIndexChanged(object sender, EventArgs e)
        {
            OnDebugContextChanged(DebugContextChangeType.EvaluationContextIndex);
            if (!_suspendWatchExpressionRefresh)
                RefreshWatchExpressions();
        }

        protected virtual void OnDebugContextChanged(DebugContextChangeType type)
        {
            if (_suspendEvents) return;
            DebugContextChanged?.Invoke(this, new DebugContextChangedEventArgs(type));
        }

        /// <summary>
        /// These options are copied into each DaxGenerator that this class creates.
        /// </summary>
        internal bool GenerateFullQuery { get; set; }
        internal bool DisableTreatAs { get; set; }
        internal bool DisableIsInScope { get; set; }

        [System.ComponentModel.Localizable(false)]
        public void RefreshLocals(bool rowIndexChange)
        {
            if (Locals.Count == 0) return;

            var daxGenerator = new DaxGenerator(_daxInfo)
            {
                GenerateFullQuery = GenerateFullQuery,
                DisableTreatAs = DisableTreatAs,
                DisableIsInScope = DisableIsInScope
            };

            var columnNames = new List<string>();
            var includedItems = new List<InnerDaxInfo>();

            foreach (var local in Locals)
            {
                var innerDax = daxGenerator.GetLocalInnerDax(local);
                if (innerDax.IsValid)
                {
                    includedItems.Add(innerDax);
                    columnNames.AddRange(innerDax.GetColumnNames());
                }
            }

            if (includedItems.Count == 0) return;

            bool treeStateChanged = false;
            // A row index change is reported only in the notification at the end, after the values
            // are in place.
            var varChanged = rowIndexChange;
            var query = WrapFilterLocal(InnerDaxInfo.Row(includedItems), columnNames);

            try
            {
                ExecuteDebugQuery(query, (reader) =>
                {
                    if (reader.Read())
                    {
                        foreach (var innerDax in includedItems)
                        {
                            Read(reader, innerDax);
                        }

                        // Read evaluation context row count columns (_RC_x)
                        foreach (var rcColumn in columnNames.Where(n => n.StartsWith("_RC")))
                        {
                            // Matches each _RC_<id> column to the stack entry with that Id;
                            // columns without a match are ignored.
                            var ci = EvaluationContextStack.FirstOrDefault(i => $"_RC_{i.Id}" == rcColumn);
                            if (ci != null)
                            {
                                var rowCountIndex = reader.GetOrdinal("[" + rcColumn + "]");
                                ci.TotalRowCount = reader.IsDBNull(rowCountIndex) ? 0 : reader.GetInt64(rowCountIndex);
                                // Keeps the row index in range: zero rows sets it to 0, and a
                                // positive count with an index of 0 or below starts at row 1. A
                                // context that gains rows therefore points at a real row.
                                if (ci.TotalRowCount == 0)
                                    ci.ResetRowIndex(0);
                                else if (ci.RowIndex <= 0)
                                    ci.ResetRowIndex(1);
                            }
                        }

                        // Identify empty row contexts:
                        foreach (var node in CallTree.Root.Dfs())
                        {
                            // Every tree node is visited. A node is flagged when its stack entry
                            // is a row context with no rows, and treeStateChanged is set only when
                            // a flag flips.
                            var stackItem = EvaluationContextStack.GetFromNode(node.DaxNode);
                            var isEmptyRowContext = stackItem.IsRowContext && stackItem.TotalRowCount == 0;
                            if (node.EmptyRowContext != isEmptyRowContext)
                            {
                                treeStateChanged = true;
                                node.EmptyRowContext = stackItem.IsRowContext && stackItem.TotalRowCount == 0;
                                if (node.EmptyRowContext)
                                {
                                    // The local at a newly empty node shows a blank-no-rows
                                    // message but keeps its data type.
                                    var local = Locals.FirstOrDefault(l => l.Node == node.DaxNode);
                                    if (local != null)
                                    {
                                        local.Value = new DebugValue(local.Value.DataType, LocalizableStrings.BlankNoRowsInIteration);
                                    }
                                }
                            }
                        }

                        // When branch columns are present, only the chosen IF and SWITCH branches
                        // stay enabled. When none are present, every branch is enabled again, so
                        // no earlier disabled state remains.
                        var branchValues = GetBranchValues(reader, columnNames);
                        if (branchValues.Count > 0)
                        {
                            var changes = UpdateBranchEnabledStatus(CallTree.Root, branchValues);
                            treeStateChanged |= changes;
                        }
                        else
                        {
                            var ch = EnableAllBranches(CallTree.Root);
                            treeStateChanged |= ch;
                        }
                    }
                    else
                    {
                        // No row was returned: each local gets an empty value of its shape.
                        foreach (var innerDax in includedItems)
                        {
                            Read(reader, innerDax, false);
                        }
                    }
                });
            }
            catch (DaxQueryException ex)
            {
                // The message goes to every local, including those left out of the query.
                foreach (var local in Locals)
                {
                    local.Value = new DebugValue(ex.Message, false);
                }
            }

            // The flags combine, so one event can report both kinds of change.
            var changeType = default(DebugContextChangeType);
            if (treeStateChanged) changeType |= DebugContextChangeType.CallTreeStatus;
            if (varChanged) changeType |= DebugContextChangeType.EvaluationContextCurrentRow;
            if (changeType != 0) OnDebugContextChanged(changeType);
        }

        /// <summary>
        /// Returns true when this node or any descendant was disabled before, which means the tree
        /// state changed.
        /// </summary>
        private static bool EnableAllBranches(CallTreeNode node)
        {
            bool changes = node.DisabledBranch;
            node.DisabledBranch = false;

            foreach (var child in node.Children)
            {
                var ch = EnableAllBranches(child);
                changes |= ch;
            }

            return changes;
        }

        /// <summary>
        /// Enables nodes on the taken branches and disables the others, returning whether any flag
        /// changed. For IF, the node's branch value selects child 1 (then) or child 2 (else). For
        /// SWITCH, each WHEN expression's value is stored under its negated Id; a WHEN equal to the
        /// node's value enables its THEN and disables every later pair. An IF or SWITCH without a
        /// branch value falls through to the general case below.
        /// </summary>
        private static bool UpdateBranchEnabledStatus(CallTreeNode node, Dictionary<int, object> branchValues)
        {
            if (node.DaxNode is FunctionNode funcNode)
            {
                if (funcNode.Function == DaxFunction.IF || funcNode.Function == DaxFunction.IF2)
                {
                    // If node ID exists in list of "branch" indicators, use it.
                    if (branchValues.TryGetValue(node.Id, out var value))
                    {
                        // A value counts as true when it is boolean true, a nonzero long or a
                        // non-empty string; null, zero and any other type count as false. For
                        // example, 0L takes the else branch and 1L takes the then branch.
                        var isTrue = value is bool b && b || value is long l && l != 0 || value is string s && !string.IsNullOrEmpty(s);
                        if (isTrue && node.Children.Count >= 2)
                        {
                            // TRUE branch
                            var changes = UpdateBranchEnabledStatus(node.Children[1], branchValues);
                            // DisableBranch is written before || so short-circuiting never skips
                            // it. With two children, there is no else branch to disable.
                            return node.Children.Count == 3 ? DisableBranch(node.Children[2]) || changes : changes;
                        }
                        else if (!isTrue && node.Children.Count >= 2)
                        {
                            // FALSE branch
                            var changes = DisableBranch(node.Children[1]);
                            // The recursive update is written first for the same reason, so it
                            // always runs.
                            return node.Children.Count == 3 ? UpdateBranchEnabledStatus(node.Children[2], branchValues) || changes : changes;
                        }
                    }
                }
                else if (funcNode.Function == DaxFunction.SWITCH && node.Children.Count >= 3)
                {
                    // The presence of a branch value indicates the position of the selected branch.
                    // Branch values are calculated as 1-based positions for SWITCH functions.
                    if (branchValues.TryGetValue(node.Id, out var value))
                    {
                        var anyMatch = false;
                        // Child 0 is the switch expression and is always processed. The children
                        // after it come in WHEN/THEN pairs starting at index 1.
                        var changes = UpdateBranchEnabledStatus(node.Children[0], branchValues);
                        for (var i = 1; i < node.Children.Count; i += 2)
                        {
                            // Once a pair has matched, every later WHEN and THEN is disabled.
                            if (anyMatch)
                            {
                                changes = DisableBranch(node.Children[i]) || changes;
                                if (i + 1 < node.Children.Count)
                                {
                                    changes = DisableBranch(node.Children[i + 1]) || changes;
                                }
                                continue;
                            }

                            var expr = node.Children[i];
                            changes = UpdateBranchEnabledStatus(expr, branchValues) || changes;

                            // Negative keys hold WHEN values, which GetBranchValues derives from
                            // _B_<id> column names. A WHEN without one leaves its THEN enabled.
                            if (branchValues.TryGetValue(-expr.Id, out var branchId2))
                            {
                                anyMatch = branchId2 != null && branchId2.Equals(value);
                                if (anyMatch && i + 1 < node.Children.Count)
                                {
                                    changes = UpdateBranchEnabledStatus(node.Children[i + 1], branchValues) || changes;
                                }
                                else if (!anyMatch && i + 1 < node.Children.Count)
                                {
                                    changes = DisableBranch(node.Children[i + 1]) || changes;
                                }
                            }
                            else if (i + 1 < node.Children.Count)
                            {
                                changes = UpdateBranchEnabledStatus(node.Children[i + 1], branchValues) || changes;
                            }
                        }

                        // An even child count means a trailing ELSE. For example, 6 children are
                        // the expression, two pairs and an ELSE at index 5, which is updated as
                        // enabled when no WHEN matched.
                        if (!anyMatch && node.Children.Count % 2 == 0)
                        {
                            changes = UpdateBranchEnabledStatus(node.Children[^1], branchValues) || changes;
                        }

                        return changes;
                    }
                }
            }

            // General case, also reached by IF and SWITCH nodes that have no branch value. The
            // node is enabled and its children are processed; the result is true when this node
            // was disabled or any child changed.
            bool isDisabled = node.DisabledBranch;
            node.DisabledBranch = false;
            foreach (var child in node.Children)
            {
                var childDisabled = UpdateBranchEnabledStatus(child, branchValues);
                isDisabled |= childDisabled;
            }

            return isDisabled;
        }

        /// <summary>
        /// Returns true when this node or any descendant was enabled before.
        /// </summary>
        private static bool DisableBranch(CallTreeNode node)
        {
            bool changes = !node.DisabledBranch;
            node.DisabledBranch = true;

            foreach (var child in node.Children)
            {
                var ch = DisableBranch(child);
                changes |= ch;
            }

            return changes;
        }

        [System.ComponentModel.Localizable(false)]
        private static Dictionary<int, object> GetBranchValues(IDataReader reader, IEnumerable<string> columnNames)
        {
            var result = new Dictionary<int, object>();
            foreach (string c in columnNames.Where(c => c.StartsWith("_B")))
            {
                var splitted = c.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

                int exprId;
                if (splitted.Length == 1)
                {
                    exprId = int.Parse(splitted[0].Substring(1));
                }
                else
                {
                    exprId = -int.Parse(splitted[1]);
                }

                var branchColumnIndex = reader.GetOrdinal("[" + c + "]");
                var value = reader.IsDBNull(branchColumnIndex) ? null : reader.GetValue(branchColumnIndex);
                result.Add(exprId, value);
            }
            return result;
        }

        /// <summary>
        /// Returns the query text for a watch or local without executing it. Other item types, and
        /// blank or failing expressions, give null.
        /// </summary>
        public string GetItemDaxQuery(DebugItem item)
        {
            switch (item)
            {
                case WatchItem watchItem:
                    return GetWatchItemDaxQuery(watchItem);
                case LocalItem localItem:
                    return GetLocalItemDaxQuery(localItem);
                default:
                    return null;
            }
        }

        [System.ComponentModel.Localizable(false)]
        private string GetWatchItemDaxQuery(WatchItem watchItem)
        {
            if (string.IsNullOrWhiteSpace(watchItem.Dax))
            {
                return null;
            }

            var analysis = GetAnalysis(watchItem.Dax);
            if (analysis.HasError)
            {
                return null;
            }

            var parsedResult = analysis.EvaluationResult;
            var exprToEvaluate = DebugSyntax.Parse(watchItem.Dax);

            // Build expression and column list:
            var daxExpr = parsedResult.IsTable ? exprToEvaluate : DaxSyntaxFactory.Call(DaxFunction.FORMAT, DaxSyntaxFactory.Str("Watch Expression"), exprToEvaluate);

            // Scalars give a single column named "Watch Expression". Tables list their analysed
            // columns, and WrapFilterCurrent is told to expect multiple rows.
            var columns = parsedResult.IsTable
                    ? parsedResult.Columns.Select(c => c.Name).ToList()
                    : new List<string> { "Watch Expression" };

            return WrapFilterCurrent(daxExpr, columns, parsedResult.IsTable);
        }

        [System.ComponentModel.Localizable(false)]
        private string GetLocalItemDaxQuery(LocalItem localItem)
        {
            if (string.IsNullOrWhiteSpace(localItem.Expression))
            {
                return null;
            }

            var analysis = GetAnalysis(localItem.Expression);
            if (analysis.HasError)
            {
                return null;
            }

            var parsedResult = analysis.EvaluationResult;

            // Build expression and column list:
            var daxExpr = parsedResult.IsTable ? localItem.Syntax : DaxSyntaxFactory.Call(DaxFunction.FORMAT, DaxSyntaxFactory.Str("Local Expression"), localItem.Syntax);

            var columns = parsedResult.IsTable
                    ? parsedResult.Columns.Select(c => c.Name).ToList()
                    : new List<string> { "Local Expression" };

            // Uses the local's stored syntax instead of reparsing its text. For a scalar-predicate
            // local outside its inner expression, WrapFilterCurrent skips a base row context.
            return WrapFilterCurrent(daxExpr, columns, parsedResult.IsTable, localItem.Node.IsScalarPredicate && !localItem.IsScalarPredicateInnerExpression);
        }

        /// <summary>
        /// Queries this one watch immediately in the selected context; a DebugQuery subscriber may
        /// take the run over. No returned row gives an empty value, and a query error becomes the
        /// watch's value.
        /// </summary>
        public void QueueWatchExpressionRefresh(WatchItem watchItem)
        {
            var watchInfo = GetWatchExpressionInnerDax(watchItem);
            if (!watchInfo.IsValid) return;

            try
            {
                var query = WrapFilterCurrent(InnerDaxInfo.Row([watchInfo]), watchInfo.GetColumnNames(), false);

                ExecuteDebugQuery(query, (reader) =>
                {
                    var rc = reader.Read();
                    Read(reader, watchInfo, rc);
                });
            }
            catch (DaxQueryException ex)
            {
                watchItem.Value = new DebugValue(ex.Message, false);
            }
        }

        [System.ComponentModel.Localizable(false)]
        public void RefreshWatchExpressions()
        {
            // All valid watches share one single-row query built for the selected stack index.
            // Blank watches are removed, and invalid ones already hold their error before the
            // query runs.
            if (WatchExpressions.Count == 0) return;

            var columnNames = new List<string>();
            var includedItems = new List<InnerDaxInfo>();

            // Iterates over a copy because blank expressions are removed from the collection
            // during the loop.
            foreach (var watchExpression in WatchExpressions.ToList())
            {
                var innerDax = GetWatchExpressionInnerDax(watchExpression);
                if (innerDax.IsValid)
                {
                    columnNames.AddRange(innerDax.GetColumnNames());
                    includedItems.Add(innerDax);
                }
            }

            if (includedItems.Count == 0) return;

            var query = WrapFilterCurrent(InnerDaxInfo.Row(includedItems), columnNames, false);
            try
            {
                ExecuteDebugQuery(query, (reader) =>
                {
                    // When no row returns, rc is false and each watch gets an empty value of its
                    // shape.
                    var rc = reader.Read();
                    foreach (var innerDax in includedItems)
                    {
                        Read(reader, innerDax, rc);
                    }
                });
            }
            catch (DaxQueryException ex)
            {
                // Only the watches included in the query receive the error message.
                foreach (var innerDax in includedItems)
                {
                    innerDax.Item.Value = new DebugValue(ex.Message, false);
                }
            }
        }
    }
}
