using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Syntax;
using Microsoft.AnalysisServices.Tabular;

namespace Dax.Debugger
{
    /// <summary>
    /// A filter given as a table expression (FILTER(...), ALL(...), a table reference ...). Its
    /// lineage is the model columns of the table it returns. Implicit filters (those of the outer
    /// context, such as a pivot grid selection) can be switched off; filters written in the
    /// expression cannot.
    /// </summary>
    internal class TableValueFilter : IToggleableLineageFilter, INotifyPropertyChanged
    {
        private static int maxFilterId;

        private FilterStatus status;
        private bool enabled = true;

        /// <summary>
        /// A filter given as DAX text, with the table it returns.
        /// </summary>
        public TableValueFilter(string expression, DaxResult daxResult, bool isImplicit, string tooltip = null)
            : this(DaxSyntaxFactory.Verbatim(expression), expression, daxResult, null, isImplicit, tooltip)
        {
        }

        /// <summary>
        /// A filter argument of the expression being debugged; the text is the argument's DAX.
        /// </summary>
        public TableValueFilter(string expression, DaxBaseNode filterNode, bool isImplicit)
            : this(DaxSyntaxFactory.Verbatim(expression), expression, filterNode.Result, filterNode, isImplicit, null)
        {
        }

        /// <summary>
        /// A filter built as syntax, with the table it returns.
        /// </summary>
        public TableValueFilter(DaxExpression syntax, DaxResult daxResult, bool isImplicit)
            : this(syntax, DaxEmitter.Emit(syntax).Text, daxResult, null, isImplicit, null)
        {
        }

        private TableValueFilter(DaxExpression syntax, string expression, DaxResult daxResult, DaxBaseNode filterNode, bool isImplicit, string tooltip)
        {
            FilterId = maxFilterId++;
            Syntax = syntax;
            Expression = expression;
            DaxResult = daxResult;
            FilterNode = filterNode;
            IsImplicit = isImplicit;
            Tooltip = tooltip;
        }

        public int FilterId { get; }

        /// <summary>
        /// The filter as syntax, as it is put into the CALCULATE that rebuilds the context.
        /// </summary>
        public DaxExpression Syntax { get; }

        public string Expression { get; }

        public string Description => Expression;

        public string Tooltip { get; }

        /// <summary>
        /// The table the filter expression returns.
        /// </summary>
        public DaxResult DaxResult { get; }

        /// <summary>
        /// The filter argument node, for filters written in the expression; otherwise null.
        /// </summary>
        public DaxBaseNode FilterNode { get; }

        public bool IsImplicit { get; }

        public bool CanDisable => IsImplicit;

        public bool Enabled
        {
            get => enabled;
            set
            {
                // Ignored when the filter cannot be disabled, so Enabled stays true.
                if (!CanDisable || value == enabled)
                    return;

                enabled = value;
                OnPropertyChanged();
            }
        }

        public FilterStatus Status
        {
            get => status;
            internal set
            {
                if (status == value) return;
                status = value;
                OnPropertyChanged();
            }
        }

        public IEnumerable<Column> LineageColumns => DaxResult?.Columns.Where(c => c.HasLineage).Select(c => c.TomColumn) ?? Enumerable.Empty<Column>();

        public DaxExpression ToSyntax(bool allowTreatAs) => Syntax;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
