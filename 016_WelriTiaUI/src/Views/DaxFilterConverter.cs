/*
 * Translates a DevExpress CriteriaOperator filter tree into DAX text for one table.
 * ApplyColumnFilter is the entry point: it wraps a base expression in CALCULATE or CALCULATETABLE,
 * with filter arguments built by a set of recursive Visit overloads, one per criteria node type.
 * QuoteColumnRef quotes each column against the constructor's table name and records it in a
 * shared set. The OR branch clears that set first and reads it back afterwards to build an ALL
 * over the columns it used. Node types or operators with no case throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.Data.Filtering;

namespace WelriTia.UI.Views;

[System.ComponentModel.Localizable(false)]
public class DaxFilterConverter
{
    private readonly string tableName;
    /// <summary>
    /// Filled by every QuoteColumnRef call, including those from GetColumnRef, and kept across
    /// calls; it is cleared only at the start of the OR branch in ApplyColumnFilter.
    /// </summary>
    private HashSet<string> columnRefs = new HashSet<string>();

    public DaxFilterConverter(string tableName)
    {
        this.tableName = tableName;
    }

    /// <summary>
    /// A GetDate wrapping a single property maps to that property's column, so a date-truncated
    /// column resolves to the same DAX column as the bare one.
    /// </summary>
    public string GetColumnRef(CriteriaOperator criteria)
    {
        if (criteria is OperandProperty op) return QuoteColumnRef(op.PropertyName);
        else if (criteria is FunctionOperator fo && fo.OperatorType == FunctionOperatorType.GetDate &&
                 fo.Operands.Count == 1 && fo.Operands[0] is OperandProperty c) return QuoteColumnRef(c.PropertyName);
        else throw new NotSupportedException();
    }

    /// <summary>
    /// ApplyColumnFilter upper-cases the member name to get the DAX function, so CalculateTable
    /// becomes CALCULATETABLE.
    /// </summary>
    public enum FilterFunction
    {
        Calculate,
        CalculateTable
    }

    public string ApplyColumnFilter(FilterFunction function, string baseExpression, CriteriaOperator criteria)
    {
        // A null criteria leaves the base expression unwrapped.
        if (criteria is null) return baseExpression;
        string filter;
        // Each operand of a top-level AND becomes a separate filter argument, and CALCULATE treats
        // separate arguments as a conjunction. For example, And(A=1,B=2) on table T gives
        // CALCULATE(base,('T'[A]=1),('T'[B]=2)).
        if (criteria is GroupOperator g && g.OperatorType == GroupOperatorType.And)
            filter = string.Join(",", g.Operands.Select(o => Visit(o)).ToArray());
        else if (criteria is GroupOperator g2 && g2.OperatorType == GroupOperatorType.Or)
        {
            // Clearing first makes the set hold only the columns quoted while visiting this OR's
            // operands, which is what ALL must list.
            columnRefs.Clear();
            filter = string.Join(" || ", g2.Operands.Select(o => Visit(o)).ToArray());
            // If no operand quoted a column, no FILTER can be built and the base is returned
            // unfiltered.
            if (columnRefs.Count == 0) return baseExpression;
            string columns = string.Join(",", columnRefs);
            // A disjunction cannot be split into separate arguments, so it becomes one boolean
            // expression evaluated row by row over ALL of the touched columns. For example,
            // Or(A=1,B=2) yields FILTER over ALL of 'T'[A] and 'T'[B] with ('T'[A]=1) ||
            // ('T'[B]=2).
            filter = $"FILTER(ALL({columns}),{filter})";
        }
        else
            filter = Visit(criteria);
        if (string.IsNullOrEmpty(filter)) return baseExpression;
        return $"{function.ToString().ToUpper()}({baseExpression},{filter})";
    }

    /// <summary>
    /// ConstantValue and OperandValue both end in ConvertConstant, so the order of those two checks
    /// does not change the output.
    /// </summary>
    private string Visit(CriteriaOperator criteria)
    {
        if (criteria is BinaryOperator binOp) return Visit(binOp);
        else if (criteria is GroupOperator grpOp) return Visit(grpOp);
        else if (criteria is OperandProperty opProp) return Visit(opProp);
        else if (criteria is InOperator inOp) return Visit(inOp);
        else if (criteria is ConstantValue c) return Visit(c);
        else if (criteria is OperandValue oper) return Visit(oper);
        else if (criteria is BetweenOperator b) return Visit(b);
        else if (criteria is FunctionOperator f) return Visit(f);
        else if (criteria is UnaryOperator u) return Visit(u);
        else throw new NotSupportedException();
    }

    /// <summary>
    /// Unary types other than Not and IsNull, such as arithmetic minus, throw.
    /// </summary>
    private string Visit(UnaryOperator unaryOperator)
    {
        switch (unaryOperator.OperatorType)
        {
            case UnaryOperatorType.Not:
                return "NOT(" + Visit(unaryOperator.Operand) + ")";
            case UnaryOperatorType.IsNull:
                return "ISBLANK(" + Visit(unaryOperator.Operand) + ")";
        }
        throw new NotSupportedException();
    }

    private string Visit(FunctionOperator functionOperator)
    {
        // Operand 0 is the tested expression and the rest go into operands. Every operand is
        // visited before the switch, so an unsupported operand node throws whatever the function
        // type is.
        string first = Visit(functionOperator.Operands[0]);
        string[] operands = functionOperator.Operands.Skip(1).Select(o => Visit(o)).ToArray();
        // Empty when the function has no extra operands, so the string cases still build text.
        string operand0 = operands.Length > 0 ? operands[0] : "";
        // Passed to WEEKNUM as its return-type argument: 1 when the culture's week starts on
        // Sunday, otherwise 2, including cultures whose week starts on Saturday.
        int dayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == DayOfWeek.Sunday ? 1 : 2;
        switch (functionOperator.OperatorType)
        {
            case FunctionOperatorType.GetMonth: return "MONTH(" + first + ")";
            case FunctionOperatorType.IsOutlookIntervalBeyondThisYear: return "(YEAR(" + first + ") > YEAR(TODAY()))";
            case FunctionOperatorType.IsOutlookIntervalEarlierThisMonth: return $"(MONTH({first}) = MONTH(TODAY()) && {first} < TODAY())";
            // The week cases share the boundary TODAY()-WEEKNUM(first,dayOfWeek)+1 and shift it by
            // -7, +7 or +14 days for the neighbouring weeks.
            case FunctionOperatorType.IsOutlookIntervalEarlierThisWeek: return $"({first} >= TODAY()-WEEKNUM({first},{dayOfWeek})+1 && {first} < TODAY())";
            case FunctionOperatorType.IsOutlookIntervalEarlierThisYear: return $"(YEAR({first}) = YEAR(TODAY()) && {first} < TODAY())";
            case FunctionOperatorType.IsOutlookIntervalLastWeek: return $"({first} >= TODAY()-WEEKNUM({first},{dayOfWeek})+1-7 && {first} < TODAY()-WEEKNUM({first},{dayOfWeek})+1)";
            case FunctionOperatorType.IsOutlookIntervalLaterThisMonth: return $"(MONTH({first}) = MONTH(TODAY()) && {first} >= TODAY()+1)";
            case FunctionOperatorType.IsOutlookIntervalLaterThisWeek: return $"({first} >= TODAY() + 1 && {first} < TODAY()-WEEKNUM({first},{dayOfWeek})+1+7)";
            case FunctionOperatorType.IsOutlookIntervalLaterThisYear: return $"(YEAR({first}) = YEAR(TODAY()) && {first} >= TODAY() + 1)";
            case FunctionOperatorType.IsOutlookIntervalNextWeek: return $"({first} >= TODAY()-WEEKNUM({first},{dayOfWeek})+1+7 && {first} < TODAY()-WEEKNUM({first},{dayOfWeek})+1+14)";
            case FunctionOperatorType.IsOutlookIntervalPriorThisYear: return "(YEAR(" + first + ") < YEAR(TODAY()))";
            // The day cases use half-open ranges [TODAY()+n, TODAY()+n+1), so a value at any time
            // on that date matches.
            case FunctionOperatorType.IsOutlookIntervalToday: return $"(TODAY() <= {first} && {first} < TODAY()+1)";
            case FunctionOperatorType.IsOutlookIntervalTomorrow: return $"(TODAY()+1 <= {first} && {first} < TODAY()+2)";
            case FunctionOperatorType.IsOutlookIntervalYesterday: return $"(TODAY()-1 <= {first} && {first} < TODAY())";
            // The month cases compare end-of-month dates, which also works across year boundaries:
            // a December value matches IsLastMonth when TODAY is in January, because both EOMONTH
            // results are the same December date.
            case FunctionOperatorType.IsLastMonth: return "(EOMONTH(" + first + ",0)=EOMONTH(TODAY(),-1))";
            case FunctionOperatorType.IsLastYear: return "(YEAR(" + first + ")=YEAR(TODAY())-1)";
            case FunctionOperatorType.IsNextYear: return "(YEAR(" + first + ")=YEAR(TODAY())+1)";
            case FunctionOperatorType.IsNextMonth: return "(EOMONTH(" + first + ",0)=EOMONTH(TODAY(),1))";
            case FunctionOperatorType.IsThisMonth: return "(EOMONTH(" + first + ",0)=EOMONTH(TODAY(),0))";
            case FunctionOperatorType.IsThisWeek: return $"({first} >= TODAY()-WEEKNUM({first},{dayOfWeek})+1 && {first} < TODAY()-WEEKNUM({first},{dayOfWeek})+1+7)";
            case FunctionOperatorType.IsThisYear: return "(YEAR(" + first + ")=YEAR(TODAY()))";
            case FunctionOperatorType.IsYearToDate: return $"(YEAR({first}) = YEAR(TODAY()) && {first} < TODAY() + 1)";
            // Builds a DAX table constructor from the remaining operands and tests whether the
            // first value is one of its rows.
            case FunctionOperatorType.IsSameDay: return $"CONTAINSROW({{{string.Join(",", operands)}}},{first})";
            case FunctionOperatorType.InRange:
            // Both bounds are inclusive. At least two extra operands are required, otherwise
            // indexing operands throws.
            case FunctionOperatorType.InDateRange: return $"({first} >= {operands[0]} && ({first} <= {operands[1]}))";
            case FunctionOperatorType.IsNullOrEmpty: return $"ISBLANK({first}) || {first}=\"\"";
            // Compares the leftmost LEN(pattern) characters with the pattern. Contains passes 0 as
            // SEARCH's not-found value, so a result > 0 means found.
            case FunctionOperatorType.StartsWith: return $"(LEFT({first}, LEN({operand0})) = {operand0})";
            case FunctionOperatorType.EndsWith: return $"(RIGHT({first}, LEN({operand0})) = {operand0})";
            case FunctionOperatorType.Contains: return $"(SEARCH({operand0}, {first}, 1, 0) > 0)";
            case FunctionOperatorType.IsJanuary: return "(MONTH(" + first + ")=1)";
            case FunctionOperatorType.IsFebruary: return "(MONTH(" + first + ")=2)";
            case FunctionOperatorType.IsMarch: return "(MONTH(" + first + ")=3)";
            case FunctionOperatorType.IsApril: return "(MONTH(" + first + ")=4)";
            case FunctionOperatorType.IsMay: return "(MONTH(" + first + ")=5)";
            case FunctionOperatorType.IsJune: return "(MONTH(" + first + ")=6)";
            case FunctionOperatorType.IsJuly: return "(MONTH(" + first + ")=7)";
            case FunctionOperatorType.IsAugust: return "(MONTH(" + first + ")=8)";
            case FunctionOperatorType.IsSeptember: return "(MONTH(" + first + ")=9)";
            case FunctionOperatorType.IsOctober: return "(MONTH(" + first + ")=10)";
            case FunctionOperatorType.IsNovember: return "(MONTH(" + first + ")=11)";
            case FunctionOperatorType.IsDecember: return "(MONTH(" + first + ")=12)";
        }
        throw new NotSupportedException();
    }

    private string Visit(BetweenOperator betweenOperator)
    {
        string first = Visit(betweenOperator.TestExpression);
        string begin = Visit(betweenOperator.BeginExpression);
        string end = Visit(betweenOperator.EndExpression);
        // Both the begin and end bounds are inclusive.
        return $"({first} >= {begin} && {first} <= {end})";
    }

    private string Visit(OperandValue operand)
    {
        return ConvertConstant(operand.Value);
    }

    private string ConvertConstant(object value)
    {
        // Embedded double quotes are doubled, so a"b becomes "a""b". A null or an unlisted type
        // reaches the final throw.
        if (value is string)
            return "\"" + ((string)value).Replace("\"", "\"\"") + "\"";
        else if (value is int)
            return ((int)value).ToString();
        else if (value is long)
            return ((long)value).ToString();
        else if (value is decimal)
            return ((decimal)value).ToString(CultureInfo.InvariantCulture);
        else if (value is double)
            return ((double)value).ToString(CultureInfo.InvariantCulture);
        else if (value is bool)
            return ((bool)value) ? "TRUE()" : "FALSE()";
        else if (value is DateTime)
        {
            DateTime dt = (DateTime)value;
            // Years from 1900 on are treated as dates. Earlier years are treated as time-only
            // values, so a value in year 1 at 08:30:00 becomes TIME(8,30,0).
            if (dt.Year >= 1900)
            {
                // Milliseconds are not emitted, so a time of 500 ms alone still takes this branch
                // and yields TIME(0,0,0).
                if (dt.TimeOfDay.TotalMilliseconds > 0)
                    return $"(DATE({dt.Year},{dt.Month},{dt.Day}) + TIME({dt.Hour},{dt.Minute},{dt.Second}))";
                else
                    return $"DATE({dt.Year},{dt.Month},{dt.Day})";
            }
            else
            {
                return $"TIME({dt.Hour},{dt.Minute},{dt.Second})";
            }
        }
        else
            throw new NotSupportedException();
    }

    private string Visit(ConstantValue constant)
    {
        return ConvertConstant(constant.Value);
    }

    private string Visit(InOperator inOperator)
    {

        string op = "";
        bool first = true;
        foreach (CriteriaOperator o in inOperator.Operands)
        {
            if (!first) op += ",";
            op += Visit(o);
            first = false;
        }

        // Joins the visited operands into a table constructor, e.g. ('T'[A] IN {1,2,3}).
        return $"({Visit(inOperator.LeftOperand)} IN {{{op}}})";
    }

    public string QuoteColumnRef(string columnRef, bool fullyQualify = true)
    {
        string columnName;
        // Text before the first '[' is dropped and the last character is assumed to be ']'. For
        // example, "Orders[Qty]" with table T gives 'T'[Qty], so the table is always the
        // constructor's.
        var lbIndex = columnRef.IndexOf("[");
        if (lbIndex == -1) columnName = columnRef;
        else columnName = columnRef.Substring(lbIndex + 1, columnRef.Length - lbIndex - 2);
        string result = fullyQualify ? $"'{tableName}'[{columnName}]" : $"[{columnName}]";
        // Both the qualified and the unqualified form are recorded, and ALL in the OR branch uses
        // the recorded text as given.
        columnRefs.Add(result);
        return result;
    }

    private string Visit(OperandProperty operandProperty)
    {
        return QuoteColumnRef(operandProperty.PropertyName);
    }

    private string Visit(GroupOperator groupOperator)
    {
        // Exactly two operands use the AND()/OR() function form, and more use an infix chain. One
        // operand gives "(x)", and zero operands throw on Operands[0].
        if (groupOperator.Operands.Count == 2) return
                $"{(groupOperator.OperatorType == GroupOperatorType.And ? "AND" : "OR")}({Visit(groupOperator.Operands[0])},{Visit(groupOperator.Operands[1])})";
        string result = "(" + Visit(groupOperator.Operands[0]);
        for (int i = 1; i < groupOperator.Operands.Count; i++)
        {
            // Any operator type other than And is joined as OR.
            result += groupOperator.OperatorType == GroupOperatorType.And ? " && " : " || ";
            result += Visit(groupOperator.Operands[i]);
        }
        result += ")";
        return result;
    }

    private string Visit(BinaryOperator binaryOperator)
    {
        string left = Visit(binaryOperator.LeftOperand);
        string right = Visit(binaryOperator.RightOperand);
        // Only comparison operators are supported. Arithmetic, Like and other binary types throw
        // after both sides have been visited.
        switch (binaryOperator.OperatorType)
        {
            case BinaryOperatorType.Equal:
                return $"({left}={right})";
            case BinaryOperatorType.NotEqual:
                return $"({left}<>{right})";
            case BinaryOperatorType.Greater:
                return $"({left}>{right})";
            case BinaryOperatorType.GreaterOrEqual:
                return $"({left}>={right})";
            case BinaryOperatorType.Less:
                return $"({left}<{right})";
            case BinaryOperatorType.LessOrEqual:
                return $"({left}<={right})";
        }
        throw new NotSupportedException();
    }
}
