// Stands in for DevExpress (DevExpress.Data, DevExpress.Data.Filtering): filter criteria trees
// (operators, operands, functions) and the shared data enums.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
    public enum ColumnSortOrder { None, Ascending, Descending }
    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
    public enum CustomSummaryProcess { Start, Calculate, Finalize }
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs() { }
        public SelectionChangedEventArgs(System.ComponentModel.CollectionChangeAction action, int controllerRow) { Action = action; ControllerRow = controllerRow; }
        public System.ComponentModel.CollectionChangeAction Action { get; }
        public int ControllerRow { get; }
    }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
    public class CustomSummaryEventArgs : EventArgs { public object TotalValue { get; set; } public object FieldValue { get; set; } public CustomSummaryProcess SummaryProcess { get; set; } public object Item { get; set; } public int RowHandle { get; set; } }
    public class UnboundColumnDataEventArgs : EventArgs { public object Value { get; set; } public bool IsGetData { get; set; } public bool IsSetData => !IsGetData; public int ListSourceRowIndex { get; set; } public object Row { get; set; } }
}

namespace DevExpress.Data.Helpers { }
namespace DevExpress.Data.Linq.Helpers { }

namespace DevExpress.Data.Filtering
{
    public enum FilterCondition { Default, Contains, StartsWith, Like, Equals }
    public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual, Like, BitwiseAnd, BitwiseOr, BitwiseXor, Divide, Modulo, Multiply, Plus, Minus }
    public enum GroupOperatorType { And, Or }
    public enum UnaryOperatorType { BitwiseNot, Plus, Minus, Not, IsNull }
    public enum FunctionOperatorType
    {
        None, Custom, CustomNonDeterministic, Iif, IsNull, IsNullOrEmpty, Trim, Len, Substring, Upper, Lower, Concat, Ascii, Char, ToStr, Replace, Reverse, Insert, CharIndex, Remove,
        Abs, Sqr, Cos, Sin, Atn, Exp, Log, Rnd, Tan, Power, Sign, Round, Ceiling, Floor, Max, Min, Acos, Asin, Atn2, BigMul, Cosh, Log10, Sinh, Tanh, PadLeft, PadRight, StartsWith, EndsWith, Contains, ToInt, ToLong, ToFloat, ToDouble, ToDecimal,
        LocalDateTimeThisYear, LocalDateTimeThisMonth, LocalDateTimeLastWeek, LocalDateTimeThisWeek, LocalDateTimeYesterday, LocalDateTimeToday, LocalDateTimeNow, LocalDateTimeTomorrow, LocalDateTimeDayAfterTomorrow, LocalDateTimeNextWeek, LocalDateTimeTwoWeeksAway, LocalDateTimeNextMonth, LocalDateTimeNextYear, LocalDateTimeTwoMonthsAway, LocalDateTimeTwoYearsAway, LocalDateTimeLastMonth, LocalDateTimeLastYear, LocalDateTimeYearBeforeToday,
        IsOutlookIntervalBeyondThisYear, IsOutlookIntervalLaterThisYear, IsOutlookIntervalLaterThisMonth, IsOutlookIntervalNextWeek, IsOutlookIntervalLaterThisWeek, IsOutlookIntervalTomorrow, IsOutlookIntervalToday, IsOutlookIntervalYesterday, IsOutlookIntervalEarlierThisWeek, IsOutlookIntervalLastWeek, IsOutlookIntervalEarlierThisMonth, IsOutlookIntervalEarlierThisYear, IsOutlookIntervalPriorThisYear,
        IsThisWeek, IsThisMonth, IsThisYear, IsNextMonth, IsNextYear, IsLastMonth, IsLastYear, IsYearToDate, IsSameDay, InRange, InDateRange, IsJanuary, IsFebruary, IsMarch, IsApril, IsMay, IsJune, IsJuly, IsAugust, IsSeptember, IsOctober, IsNovember, IsDecember,
        DateDiffTick, DateDiffSecond, DateDiffMilliSecond, DateDiffMinute, DateDiffHour, DateDiffDay, DateDiffMonth, DateDiffYear, GetDate, GetMilliSecond, GetSecond, GetMinute, GetHour, GetDay, GetMonth, GetYear, GetDayOfWeek, GetDayOfYear, GetTimeOfDay, Now, UtcNow, Today,
        AddTimeSpan, AddTicks, AddMilliSeconds, AddSeconds, AddMinutes, AddHours, AddDays, AddMonths, AddYears
    }

    /// <summary>Base of filter criteria; ToString gives the criteria text.</summary>
    public abstract class CriteriaOperator
    {
        public static CriteriaOperator And(params CriteriaOperator[] operands) => GroupOperator.Combine(GroupOperatorType.And, operands);
        public static CriteriaOperator Or(params CriteriaOperator[] operands) => GroupOperator.Combine(GroupOperatorType.Or, operands);
        public static CriteriaOperator And(IEnumerable<CriteriaOperator> operands) => GroupOperator.Combine(GroupOperatorType.And, operands.ToArray());
        public static CriteriaOperator Or(IEnumerable<CriteriaOperator> operands) => GroupOperator.Combine(GroupOperatorType.Or, operands.ToArray());
        public static bool ReferenceEqualsNull(CriteriaOperator c) => ReferenceEquals(c, null);
        public static string ToString(CriteriaOperator c) => ReferenceEquals(c, null) ? "" : c.ToString();
        /// <summary>
        /// Returns the same instance, unlike DevExpress, where Clone gives a deep copy, so here a
        /// change made to the result's operands or properties also changes c.
        /// </summary>
        public static CriteriaOperator Clone(CriteriaOperator c) => c;
        public static CriteriaOperator operator &(CriteriaOperator a, CriteriaOperator b) => And(a, b);
        public static CriteriaOperator operator |(CriteriaOperator a, CriteriaOperator b) => Or(a, b);
        public static CriteriaOperator operator !(CriteriaOperator a) => new UnaryOperator(UnaryOperatorType.Not, a);
        public string LegacyToString() => ToString();
    }
    public class OperandProperty : CriteriaOperator
    {
        public OperandProperty() { }
        public OperandProperty(string propertyName) { PropertyName = propertyName; }
        public string PropertyName { get; set; }
        public override string ToString() => "[" + PropertyName + "]";
    }
    public class OperandValue : CriteriaOperator
    {
        public OperandValue() { }
        public OperandValue(object value) { Value = value; }
        public virtual object Value { get; set; }
        public override string ToString() => Value switch { null => "null", string s => "'" + s.Replace("'", "''") + "'", DateTime d => "#" + d.ToString("yyyy-MM-dd HH:mm:ss") + "#", bool b => b ? "True" : "False", IFormattable f => f.ToString(null, System.Globalization.CultureInfo.InvariantCulture), _ => Value.ToString() };
    }
    public class ConstantValue : OperandValue { public ConstantValue() { } public ConstantValue(object value) : base(value) { } }
    public class OperandParameter : OperandValue { public OperandParameter() { } public OperandParameter(string name) { ParameterName = name; } public OperandParameter(string name, object value) : base(value) { ParameterName = name; } public string ParameterName { get; set; } }
    public class BinaryOperator : CriteriaOperator
    {
        public BinaryOperator() { }
        public BinaryOperator(CriteriaOperator left, CriteriaOperator right, BinaryOperatorType type) { LeftOperand = left; RightOperand = right; OperatorType = type; }
        public BinaryOperator(string propertyName, object value, BinaryOperatorType type) : this(new OperandProperty(propertyName), new OperandValue(value), type) { }
        public BinaryOperator(string propertyName, object value) : this(propertyName, value, BinaryOperatorType.Equal) { }
        public CriteriaOperator LeftOperand { get; set; }
        public CriteriaOperator RightOperand { get; set; }
        public BinaryOperatorType OperatorType { get; set; }
        public override string ToString() => LeftOperand + " " + (OperatorType switch { BinaryOperatorType.Equal => "=", BinaryOperatorType.NotEqual => "<>", BinaryOperatorType.Greater => ">", BinaryOperatorType.Less => "<", BinaryOperatorType.LessOrEqual => "<=", BinaryOperatorType.GreaterOrEqual => ">=", BinaryOperatorType.Like => "Like", BinaryOperatorType.Plus => "+", BinaryOperatorType.Minus => "-", BinaryOperatorType.Multiply => "*", BinaryOperatorType.Divide => "/", BinaryOperatorType.Modulo => "%", BinaryOperatorType.BitwiseAnd => "&", BinaryOperatorType.BitwiseOr => "|", _ => "^" }) + " " + RightOperand;
    }
    public class GroupOperator : CriteriaOperator
    {
        public GroupOperator() { }
        public GroupOperator(params CriteriaOperator[] operands) : this(GroupOperatorType.And, operands) { }
        public GroupOperator(GroupOperatorType type, params CriteriaOperator[] operands) { OperatorType = type; Operands.AddRange(operands.Where(o => !ReferenceEquals(o, null))); }
        public GroupOperator(GroupOperatorType type, IEnumerable<CriteriaOperator> operands) : this(type, operands.ToArray()) { }
        public GroupOperatorType OperatorType { get; set; }
        public CriteriaOperatorCollection Operands { get; } = new CriteriaOperatorCollection();
        public static CriteriaOperator Combine(GroupOperatorType type, params CriteriaOperator[] operands) { var ops = operands.Where(o => !ReferenceEquals(o, null)).ToArray(); return ops.Length == 0 ? null : ops.Length == 1 ? ops[0] : new GroupOperator(type, ops); }
        public static CriteriaOperator Combine(GroupOperatorType type, CriteriaOperator left, CriteriaOperator right) => Combine(type, new[] { left, right });
        public override string ToString() => string.Join(OperatorType == GroupOperatorType.And ? " And " : " Or ", Operands.Select(o => o is GroupOperator ? "(" + o + ")" : o.ToString()));
    }
    public class CriteriaOperatorCollection : List<CriteriaOperator> { public CriteriaOperatorCollection() { } public CriteriaOperatorCollection(int capacity) : base(capacity) { } }
    public class UnaryOperator : CriteriaOperator
    {
        public UnaryOperator() { }
        public UnaryOperator(UnaryOperatorType type, CriteriaOperator operand) { OperatorType = type; Operand = operand; }
        public UnaryOperator(UnaryOperatorType type, string propertyName) : this(type, new OperandProperty(propertyName)) { }
        public UnaryOperatorType OperatorType { get; set; }
        public CriteriaOperator Operand { get; set; }
        public override string ToString() => OperatorType switch { UnaryOperatorType.Not => "Not " + Operand, UnaryOperatorType.IsNull => Operand + " Is Null", UnaryOperatorType.Minus => "-" + Operand, UnaryOperatorType.Plus => "+" + Operand, _ => "~" + Operand };
    }
    public class InOperator : CriteriaOperator
    {
        public InOperator() { }
        public InOperator(CriteriaOperator left, params CriteriaOperator[] operands) { LeftOperand = left; Operands.AddRange(operands); }
        public InOperator(string propertyName, System.Collections.IEnumerable values) { LeftOperand = new OperandProperty(propertyName); foreach (var v in values) Operands.Add(new OperandValue(v)); }
        public InOperator(CriteriaOperator left, IEnumerable<CriteriaOperator> operands) { LeftOperand = left; Operands.AddRange(operands); }
        public CriteriaOperator LeftOperand { get; set; }
        public CriteriaOperatorCollection Operands { get; } = new CriteriaOperatorCollection();
        public override string ToString() => LeftOperand + " In (" + string.Join(", ", Operands) + ")";
    }
    public class BetweenOperator : CriteriaOperator
    {
        public BetweenOperator() { }
        public BetweenOperator(CriteriaOperator test, CriteriaOperator begin, CriteriaOperator end) { TestExpression = test; BeginExpression = begin; EndExpression = end; }
        public BetweenOperator(string propertyName, object begin, object end) : this(new OperandProperty(propertyName), new OperandValue(begin), new OperandValue(end)) { }
        public CriteriaOperator TestExpression { get; set; }
        public CriteriaOperator BeginExpression { get; set; }
        public CriteriaOperator EndExpression { get; set; }
        public override string ToString() => TestExpression + " Between(" + BeginExpression + ", " + EndExpression + ")";
    }
    public class FunctionOperator : CriteriaOperator
    {
        public FunctionOperator() { }
        public FunctionOperator(FunctionOperatorType type, params CriteriaOperator[] operands) { OperatorType = type; Operands.AddRange(operands); }
        public FunctionOperator(FunctionOperatorType type, IEnumerable<CriteriaOperator> operands) { OperatorType = type; Operands.AddRange(operands); }
        public FunctionOperator(string customName, params CriteriaOperator[] operands) { OperatorType = FunctionOperatorType.Custom; Operands.Add(new OperandValue(customName)); Operands.AddRange(operands); }
        public FunctionOperatorType OperatorType { get; set; }
        public CriteriaOperatorCollection Operands { get; } = new CriteriaOperatorCollection();
        public override string ToString() => OperatorType + "(" + string.Join(", ", Operands) + ")";
    }
    /// <summary>
    /// Empty in this stub, unlike DevExpress, whose AggregateOperand carries a collection property,
    /// aggregate type, aggregated expression and condition; here ToString falls back to
    /// object.ToString and gives only the type name.
    /// </summary>
    public class AggregateOperand : CriteriaOperator { }
    /// <summary>
    /// Empty in this stub, unlike DevExpress, whose JoinOperand carries the joined type name,
    /// condition, aggregated expression and aggregate type; ToString gives only the type name.
    /// </summary>
    public class JoinOperand : CriteriaOperator { }
    /// <summary>
    /// Declares no members here, unlike DevExpress, whose visitor has a Visit method for each
    /// operator kind, and no operator in this stub has an Accept method to call one.
    /// </summary>
    public interface ICriteriaVisitor<T> { }
    /// <summary>
    /// Declares no members here, unlike DevExpress, whose client visitor visits aggregate, join and
    /// property operands.
    /// </summary>
    public interface IClientCriteriaVisitor<T> { }
}
