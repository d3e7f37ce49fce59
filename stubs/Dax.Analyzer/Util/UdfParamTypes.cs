// Stands in for the Dax.Analyzer library: the type and sub-type hints a user-defined function's
// parameter may carry (FUNCTION f = (x : SCALAR INT64 VAL) => ...).
namespace Dax.Analyzer
{
    /// <summary>The parameter type: what kind of argument it takes. Anything when no type is written.</summary>
    public enum ParamType
    {
        Anything,
        AnyVal,
        Scalar,
        Table,
        AnyRef,
        ColumnRef,
        TableRef,
        MeasureRef,
        CalendarRef,
        Expr,
        // Other names callers use for the same types.
        AnyExpression = Anything,
        Variant = AnyVal,
        Column = ColumnRef,
        Measure = MeasureRef,
        TableExpression = Expr,
    }

    /// <summary>The scalar sub-type of a parameter. Anything when none is written.</summary>
    public enum ParamSubType
    {
        Anything,
        Variant,
        Int64,
        Decimal,
        Double,
        String,
        DateTime,
        Boolean,
        Numeric,
        // Other names callers use for the same sub-types.
        AnyScalar = Variant,
        ScalarInt = Int64,
        WholeNumber = Int64,
        Integer = Int64,
        ScalarDecimal = Decimal,
        ScalarDouble = Double,
        ScalarStr = String,
        ScalarDateTime = DateTime,
        ScalarBool = Boolean,
        ScalarNumeric = Numeric,
    }

    public static class ParamTypeExtensions
    {
        /// <summary>Whether the parameter may take its argument as an expression (EXPR): values, not references.</summary>
        public static bool IsExprAllowed(this ParamType type) => type is ParamType.Anything or ParamType.AnyVal or ParamType.Scalar or ParamType.Table;

        /// <summary>Whether the parameter may take its argument as a value (VAL).</summary>
        public static bool IsValAllowed(this ParamType type) => type is ParamType.Anything or ParamType.AnyVal or ParamType.Scalar or ParamType.Table;

        /// <summary>Whether a scalar sub-type may follow the type.</summary>
        public static bool IsSubTypesAllowed(this ParamType type) => type is ParamType.Anything or ParamType.Scalar;
    }
}
