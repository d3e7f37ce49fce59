// Stands in for the Dax.Analyzer library: what the catalog knows about one DAX function (or a
// user-defined function): its parameters, their groups, its result type and description.
using System.Collections.Generic;
using System.Linq;

namespace Dax.Analyzer.Util
{
    /// <summary>The kind of value a function returns.</summary>
    public enum ReturnValue
    {
        Void,
        Variant,
        Numeric,
        Integer,
        Currency,
        Text,
        Boolean,
        DateTime,
        Table,
    }

    public class FunctionMetadata
    {
        /// <summary>The function as written in DAX, such as BETA.DIST.</summary>
        public string Name { get; set; }

        /// <summary>The built-in function, or UNKNOWN for a user-defined one.</summary>
        public DaxFunction Token { get; set; }

        public string Description { get; set; }

        public ReturnValue Returns { get; set; }

        /// <summary>Every parameter in order, across all groups.</summary>
        public ParameterMetadata[] Parameters { get; set; } = new ParameterMetadata[0];

        /// <summary>The parameters split into the groups the syntax repeats on its own.</summary>
        public IReadOnlyList<ParameterGroup> ParameterGroups { get; set; } = new ParameterGroup[0];

        public bool HasRepeatableParameters => Parameters.Any(p => p.Repeatable);

        public bool HasOptionalParameters => Parameters.Any(p => p.Optional);

        /// <summary>True for the functions that only visual calculations may call.</summary>
        public bool VisualCalculationOnly { get; set; }

        /// <summary>The first engine version (as a year) that has the function.</summary>
        public int AsVersion { get; set; }

        /// <summary>False for the engine's internal functions, which auto-complete does not offer.</summary>
        public bool IsVisibleInAutoComplete { get; set; } = true;

        /// <summary>True when a parameter is evaluated for each row of a table (SUMX, FILTER...).</summary>
        public bool IsIterator => Parameters.Any(p => p.Iterator);

        /// <summary>What the function does to the evaluation context.</summary>
        public FunctionAttributes Attributes => new FunctionAttributes
        {
            ContextTransition = Token is DaxFunction.CALCULATE or DaxFunction.CALCULATETABLE,
        };

        public bool ReturnsTable() => Returns == ReturnValue.Table;
        // A variant result may be any scalar: a date, a text or a number.
        public bool ReturnsDate() => Returns is ReturnValue.DateTime or ReturnValue.Variant;
        public bool ReturnsText() => Returns is ReturnValue.Text or ReturnValue.Variant;
        public bool ReturnsNumeric() => Returns is ReturnValue.Numeric or ReturnValue.Integer or ReturnValue.Currency or ReturnValue.Variant;

        /// <summary>Functions the catalog advises against, or marks as deprecated; auto-complete hides them unless asked.</summary>
        public bool NotRecommended { get; set; }
        public bool Deprecated { get; set; }

        /// <summary>True for a user-defined function whose definition does not parse.</summary>
        public bool HasError { get; set; }

        public override string ToString() => Name;
    }

    public class FunctionAttributes
    {
        /// <summary>True for CALCULATE and CALCULATETABLE: the first argument sees the row context turned into filters.</summary>
        public bool ContextTransition { get; set; }
    }

    public class ParameterGroup
    {
        public ParameterMetadata[] Parameters { get; set; } = new ParameterMetadata[0];

        /// <summary>True when the whole group may be given again, as SUMMARIZECOLUMNS' name/expression pairs.</summary>
        public bool Repeatable => Parameters.Any(p => p.Repeatable);

        public bool Optional => Parameters.All(p => p.Optional);
    }

    public class ParameterMetadata
    {
        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>What the parameter takes, as the catalog writes it (Scalar, Table, ColumnRef, Filter, RowExpr...).</summary>
        public string Type { get; set; }

        public bool Optional { get; set; }

        public bool Repeatable { get; set; }

        /// <summary>True when the argument is evaluated in the row context of an iterated table.</summary>
        public bool Iterator { get; set; }

        /// <summary>True when the argument sees a row context (the catalog's RowExpr parameters).</summary>
        public bool RowContext => Iterator;

        /// <summary>Position among the function's parameters.</summary>
        public int Index { get; set; }

        public override string ToString() => Optional ? "[" + Name + "]" : Name;
    }

    /// <summary>A parameter of a user-defined function (FUNCTION f = (x : SCALAR VAL) => ...).</summary>
    public class UdfParameterMetadata : ParameterMetadata
    {
        /// <summary>The type hints after the colon (for example SCALAR VAL), defaults filled in.</summary>
        public Ast.UdfParamSpec Spec { get; set; } = Ast.UdfParamSpec.Of(new string[0], false);

        public Ast.UdfParamSpec ParamSpec => Spec;

        /// <summary>The spec as written: null when the parameter has no type hints.</summary>
        public Ast.UdfParamSpec ExactParamSpec { get; set; }

        /// <summary>True for EXPR parameters, which take the argument as an expression rather than a value.</summary>
        public bool PassByRef { get; set; }
    }
}
