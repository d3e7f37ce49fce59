/*
 * Kinds of autocomplete entries; KpiExpression aliases KPI, so Calendar takes the value after KPI.
 */
namespace SydeLor.Features.AutoComplete;

public enum AutoCompleteItemType
{
    Function,
    Table,
    Column,
    Measure,
    Variable,
    Keyword,
    KPI,
    KpiExpression = KPI,
    Calendar
}
