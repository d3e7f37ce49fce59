using System.ComponentModel;
using Dax.Analyzer.Syntax;
using System.Collections;
using System.Collections.Generic;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Debugger
{
    /// <summary>
    /// A <see cref="BindingList{T}"/> of <see cref="IToggleableFilter"/> items that allows for suspending the
    /// change notifications if modifying the container.
    /// 
    /// Useful for when initializing or hooking the debugger up to a model.
    /// </summary>
    public interface IToggleableFilterContext
    {
        /// <summary>
        /// The items correpsonding to the <see cref="IToggleableFilter"/>s in this context. Note that this includes
        /// both lineage and non-lineage filters.
        /// </summary>
        BindingList<IToggleableFilter> Filters { get; }

        /// <summary>
        /// Suspends notifications on change for the collection, until <see cref="ResumeNotifications"/> is called.
        /// </summary>
        void SuspendNotifications();

        /// <summary>
        /// Resumes notifications on collection and item change.
        /// </summary>
        void ResumeNotifications();
    }

    /// <summary>
    /// Represents a filter in a data model (columns) that be overridden or otherwise modified.
    /// Because it's intended for a data model, no dependency is made on the underlying
    /// type of data model used.
    /// </summary>
    public interface IToggleableFilter : INotifyPropertyChanged
    {
        /// <summary>
        /// If the filter has been (fully or partially) overridden or not.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// If the filter can be disabled or not.
        /// </summary>
        bool CanDisable { get; }

        /// <summary>
        /// The expression corresponding to the filter.
        /// </summary>
        string Expression { get; }

        /// <summary>
        /// The unique identifier for the filter. This provides stability between changes to the filter context
        /// (as filters can be added, removed or re-ordered in the filter context).
        /// </summary>
        int FilterId { get; }

        /// <summary>
        /// Higher-level overview of the status of the filter. Can be active, overridden or partially overridden.
        /// </summary>
        FilterStatus Status { get; }

        /// <summary>
        /// The text to display in a tooltip when hovering the filter item.
        /// </summary>
        string Tooltip { get; }

        /// <summary>
        /// Type of filter operation.
        /// </summary>
        string Description { get; }
    }

    /// <summary>
    /// Represents a data model filter on column(s) that can be overridden or otherwise modified, and can be translated
    /// to the <see cref="Filter"/> (syntax) type.
    /// </summary>
    internal interface IToggleableLineageFilter : IToggleableFilter
    {
        /// <summary>
        /// The underlying columns of the filter. May be multiple columns with different lineage tokens.
        /// </summary>
        IEnumerable<TOM.Column> LineageColumns { get; }

        /// <summary>
        /// Converts the filter into the <see cref="Syntax.Filter"/> representation.
        /// </summary>
        DaxExpression ToSyntax(bool allowTreatAs);
    }

    #region Enums

    /// <summary>
    /// Summary state of a toggleable filter. Overridden and PartiallyOverridden distinguish filters
    /// whose columns are all or only some overridden.
    /// </summary>
    public enum FilterStatus
    {
        Active,
        Overridden,
        PartiallyOverridden
    }

    /// <summary>
    /// Comparison kind of a column filter. Between takes two bounds, In and NotIn take a list, and
    /// the others take a single value.
    /// </summary>
    public enum ColumnFilterType
    {
        Equal,
        NotEqual,
        Between,
        GreaterThan,
        LessThan,
        GreaterThanOrEqual,
        LessThanOrEqual,
        /// <summary>
        /// In and NotIn compare against a set of values rather than one value.
        /// </summary>
        In,
        NotIn
    }
    #endregion
}
