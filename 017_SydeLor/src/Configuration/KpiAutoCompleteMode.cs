/*
 * KPI autocomplete options; DaxCodeAssistSettings defaults to AllDefinedExpressions, not
 * NeverShow.
 */
namespace SydeLor.Configuration;

public enum KpiAutoCompleteMode
{
    NeverShow,
    AllDefinedExpressions,
    AllKpis,
    AllMeasures
}
