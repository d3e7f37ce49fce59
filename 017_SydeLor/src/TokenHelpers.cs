/*
 * Turns DAX lexer tokens and DAX function identifiers into the text a formatter writes, in upper,
 * lower or Pascal casing. For a token, the entry point is the GetTokenName extension on IToken. It
 * asks TryGetFunction whether the token is a DAX function, then routes either to the DaxFunction
 * overload with the settings' function casing or to the int overload with the keyword casing.
 * Upper and lower forms start from a base name: the lexer vocabulary's quote-stripped literal name
 * for keywords, or GetName for functions. Pascal forms come from two hand-written switch tables,
 * each with its own fallback for anything it does not list. The class has no fields, so the
 * methods can be called in any order; IsDdlKeyword is a separate check on a token and the one
 * DaxParserHelper.GetPrev finds before it.
 */
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Parser;
using SydeLor.Configuration;
using System.Collections.Generic;
using System.ComponentModel;
using static Dax.Analyzer.Internal.DaxLexer;
using static SydeLor.Configuration.CasingStyle;

namespace SydeLor
{
    /// <summary>
    /// Localizable(false) tells designers and code analysis tools that the string literals in this
    /// class are not text to translate. Every literal here is the spelling of a DAX keyword or
    /// function name that ends up in formatted DAX.
    /// </summary>
    [Localizable(false)]
    public static class TokenHelpers
    {
        /// <summary>
        /// Extension that returns true only for a token whose Type is 12 and whose preceding token,
        /// as returned by DaxParserHelper.GetPrev, has type DaxLexer.Eof; every other token gives
        /// false. allTokens is not read here and is only passed on to GetPrev.
        /// </summary>
        public static bool IsDdlKeyword(this IToken token, IReadOnlyList<IToken> allTokens)
        {
            // The && short-circuits, so GetPrev is called only for tokens of type 12. Its result
            // is dereferenced directly, so for such tokens GetPrev has to return a token object.
            if (token.Type == 12 && DaxParserHelper.GetPrev(token, allTokens).Type == DaxLexer.Eof)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Chooses the casing setting by token kind. A token that TryGetFunction maps to a
        /// DaxFunction uses FunctionsCasing; every other token uses KeywordsCasing. For example,
        /// with functions set to Pascal and keywords to Upper, a token mapped to
        /// DaxFunction.Calculatetable yields "CalculateTable" from the Pascal table, while a
        /// keyword token yields its vocabulary name unchanged.
        /// </summary>
        public static string GetTokenName(this IToken token, ICasingSettings settings)
        {
            // TryGetFunction also hands back the DaxFunction value through its out parameter, so
            // the function branch needs no second lookup. Only that enum value is used later, not
            // the token's text.
            if (token.TryGetFunction(out var function))
            {
                return GetTokenName(function, settings.FunctionsCasing);
            }
            else
            {
                // Keywords are resolved by their numeric lexer type alone. That type indexes both
                // the ANTLR vocabulary and the keyword Pascal table, so the way the user typed the
                // keyword has no effect on the output.
                return GetTokenName(token.Type, settings.KeywordsCasing);
            }
        }

        /// <summary>
        /// Base spelling of a lexer token, used as is by the Upper casing. ANTLR's
        /// Vocabulary.GetLiteralName returns a token's literal with the grammar's single quotes
        /// around it, and Replace removes every apostrophe, so a literal name 'VAR' comes back as
        /// VAR.
        /// </summary>
        public static string GetTokenName(int daxToken)
        {
            // Lower casing applies ToLower to this result, and the keyword Pascal fallback
            // recapitalises it. A change here therefore alters all three styles for any token
            // outside the Pascal table.
            return DefaultVocabulary.GetLiteralName(daxToken).Replace("'", "");
        }

        /// <summary>
        /// Pascal spelling of a DAX function, read from a fixed table. For a member with no case,
        /// the default returns GetName() unchanged, which is the same text the Upper style gives. A
        /// DaxFunction member without an entry therefore keeps its upper-case form even when Pascal
        /// casing is selected.
        /// </summary>
        public static string GetTokenNamePascalCase(DaxFunction functionToken)
        {
            // The spellings are not mechanical Pascal case. Short math and trig names stay upper
            // case, underscore members become dotted names, and acronym parts keep their capitals.
            // Each entry is therefore written out by hand rather than derived from the enum name.
            switch (functionToken)
            {
                // ABS stays fully upper case under Pascal casing. So do AND, RRI, SLN, SYD, XIRR,
                // XNPV and the trigonometric and hyperbolic functions from ACOS through TANH.
                case DaxFunction.Abs:
                    return "ABS";
                // Multi-part financial names capitalise each part, including a trailing single
                // letter: Accrint gives AccrInt and Accrintm gives AccrIntM.
                case DaxFunction.Accrint:
                    return "AccrInt";
                case DaxFunction.Accrintm:
                    return "AccrIntM";
                case DaxFunction.Acos:
                    return "ACOS";
                case DaxFunction.Acosh:
                    return "ACOSH";
                case DaxFunction.Acot:
                    return "ACOT";
                case DaxFunction.Acoth:
                    return "ACOTH";
                // Most entries follow one pattern, with a capital for each English word in the
                // name: Addcolumns becomes AddColumns and Addmissingitems becomes AddMissingItems.
                case DaxFunction.Addcolumns:
                    return "AddColumns";
                case DaxFunction.Addmissingitems:
                    return "AddMissingItems";
                case DaxFunction.All:
                    return "All";
                case DaxFunction.Allcrossfiltered:
                    return "AllCrossFiltered";
                case DaxFunction.Allexcept:
                    return "AllExcept";
                case DaxFunction.Allnoblankrow:
                    return "AllNoBlankRow";
                case DaxFunction.Allselected:
                    return "AllSelected";
                case DaxFunction.Allselectedapply:
                    return "AllSelectedApply";
                case DaxFunction.Allselectedremove:
                    return "AllSelectedRemove";
                case DaxFunction.Amordegrc:
                    return "AmorDegrC";
                case DaxFunction.Amorlinc:
                    return "AmorLinC";
                // Case order has no effect on the result. Alwaysapply sits after the Amor entries
                // but is matched the same as if it were in alphabetical order.
                case DaxFunction.Alwaysapply:
                    return "AlwaysApply";
                case DaxFunction.And:
                    return "AND";
                case DaxFunction.Approximatedistinctcount:
                    return "ApproximateDistinctCount";
                case DaxFunction.Asin:
                    return "ASIN";
                case DaxFunction.Asinh:
                    return "ASINH";
                case DaxFunction.Atan:
                    return "ATAN";
                case DaxFunction.Atanh:
                    return "ATANH";
                case DaxFunction.Average:
                    return "Average";
                case DaxFunction.Averagea:
                    return "AverageA";
                case DaxFunction.Averagex:
                    return "AverageX";
                // Members with underscores are rendered as dot-separated capitalised parts:
                // Beta_dist gives Beta.Dist, and Chisq_dist_rt below gives Chisq.Dist.Rt.
                case DaxFunction.Beta_dist:
                    return "Beta.Dist";
                case DaxFunction.Beta_inv:
                    return "Beta.Inv";
                case DaxFunction.Bitand:
                    return "BitAnd";
                case DaxFunction.Bitlshift:
                    return "BitLShift";
                case DaxFunction.Bitor:
                    return "BitOr";
                case DaxFunction.Bitrshift:
                    return "BitRShift";
                case DaxFunction.Bitxor:
                    return "BitXor";
                case DaxFunction.Blank:
                    return "Blank";
                case DaxFunction.Calculate:
                    return "Calculate";
                case DaxFunction.Calculatetable:
                    return "CalculateTable";
                case DaxFunction.Calendar:
                    return "Calendar";
                case DaxFunction.Calendarauto:
                    return "CalendarAuto";
                case DaxFunction.Ceiling:
                    return "Ceiling";
                case DaxFunction.Chisq_dist:
                    return "Chisq.Dist";
                case DaxFunction.Chisq_dist_rt:
                    return "Chisq.Dist.Rt";
                case DaxFunction.Chisq_inv:
                    return "Chisq.Inv";
                case DaxFunction.Chisq_inv_rt:
                    return "Chisq.Inv.Rt";
                case DaxFunction.Closingbalancemonth:
                    return "ClosingBalanceMonth";
                case DaxFunction.Closingbalancequarter:
                    return "ClosingBalanceQuarter";
                case DaxFunction.Closingbalanceyear:
                    return "ClosingBalanceYear";
                case DaxFunction.Coalesce:
                    return "Coalesce";
                case DaxFunction.Columnstatistics:
                    return "ColumnStatistics";
                case DaxFunction.Combin:
                    return "Combin";
                case DaxFunction.Combina:
                    return "CombinA";
                case DaxFunction.Combinevalues:
                    return "CombineValues";
                case DaxFunction.Concatenate:
                    return "Concatenate";
                case DaxFunction.Concatenatex:
                    return "ConcatenateX";
                case DaxFunction.Confidence_norm:
                    return "Confidence.Norm";
                case DaxFunction.Confidence_t:
                    return "Confidence.T";
                case DaxFunction.Contains:
                    return "Contains";
                case DaxFunction.Containsrow:
                    return "ContainsRow";
                case DaxFunction.Containsstring:
                    return "ContainsString";
                case DaxFunction.Containsstringexact:
                    return "ContainsStringExact";
                case DaxFunction.Convert:
                    return "Convert";
                case DaxFunction.Cos:
                    return "COS";
                case DaxFunction.Cosh:
                    return "COSH";
                case DaxFunction.Cot:
                    return "COT";
                case DaxFunction.Coth:
                    return "COTH";
                case DaxFunction.Count:
                    return "Count";
                case DaxFunction.Counta:
                    return "CountA";
                case DaxFunction.Countax:
                    return "CountAX";
                case DaxFunction.Countblank:
                    return "CountBlank";
                case DaxFunction.Countrows:
                    return "CountRows";
                case DaxFunction.Countx:
                    return "CountX";
                case DaxFunction.Coupdaybs:
                    return "CoupDayBs";
                case DaxFunction.Coupdays:
                    return "CoupDays";
                case DaxFunction.Coupdaysnc:
                    return "CoupDaysNc";
                case DaxFunction.Coupncd:
                    return "CoupNcd";
                case DaxFunction.Coupnum:
                    return "CoupNum";
                case DaxFunction.Couppcd:
                    return "CoupPcd";
                case DaxFunction.Crossfilter:
                    return "CrossFilter";
                case DaxFunction.Crossjoin:
                    return "CrossJoin";
                case DaxFunction.Cumipmt:
                    return "CumIpmt";
                case DaxFunction.Cumprinc:
                    return "CumPrinc";
                case DaxFunction.Currency:
                    return "Currency";
                case DaxFunction.Currentgroup:
                    return "CurrentGroup";
                case DaxFunction.Customdata:
                    return "CustomData";
                case DaxFunction.Datatable:
                    return "DataTable";
                case DaxFunction.Date:
                    return "Date";
                case DaxFunction.Dateadd:
                    return "DateAdd";
                case DaxFunction.Datediff:
                    return "DateDiff";
                case DaxFunction.Datesbetween:
                    return "DatesBetween";
                case DaxFunction.Datesinperiod:
                    return "DatesInPeriod";
                // Period suffixes stay as acronyms: Datesmtd gives DatesMTD, in line with
                // TotalMTD, TotalQTD and TotalYTD further down.
                case DaxFunction.Datesmtd:
                    return "DatesMTD";
                case DaxFunction.Datesqtd:
                    return "DatesQTD";
                case DaxFunction.Datesytd:
                    return "DatesYTD";
                case DaxFunction.Datevalue:
                    return "DateValue";
                case DaxFunction.Day:
                    return "Day";
                case DaxFunction.Db:
                    return "Db";
                case DaxFunction.Ddb:
                    return "Ddb";
                case DaxFunction.Degrees:
                    return "Degrees";
                case DaxFunction.Dependon:
                    return "DependOn";
                case DaxFunction.Detailrows:
                    return "DetailRows";
                case DaxFunction.Disc:
                    return "Disc";
                case DaxFunction.Distinct:
                    return "Distinct";
                case DaxFunction.Distinctcount:
                    return "DistinctCount";
                case DaxFunction.Distinctcountnoblank:
                    return "DistinctCountNoBlank";
                case DaxFunction.Divide:
                    return "Divide";
                case DaxFunction.Dollarde:
                    return "DollarDe";
                case DaxFunction.Dollarfr:
                    return "DollarFr";
                case DaxFunction.Duration:
                    return "Duration";
                case DaxFunction.Earlier:
                    return "Earlier";
                case DaxFunction.Earliest:
                    return "Earliest";
                case DaxFunction.Edate:
                    return "EDate";
                case DaxFunction.Effect:
                    return "Effect";
                case DaxFunction.Endofmonth:
                    return "EndOfMonth";
                case DaxFunction.Endofquarter:
                    return "EndOfQuarter";
                case DaxFunction.Endofyear:
                    return "EndOfYear";
                case DaxFunction.Eomonth:
                    return "EOMonth";
                case DaxFunction.Error:
                    return "Error";
                case DaxFunction.Even:
                    return "Even";
                case DaxFunction.Exact:
                    return "Exact";
                case DaxFunction.Except:
                    return "Except";
                case DaxFunction.Exp:
                    return "Exp";
                case DaxFunction.Expon_dist:
                    return "Expon.Dist";
                case DaxFunction.Externalmeasure:
                    return "ExternalMeasure";
                case DaxFunction.Fact:
                    return "Fact";
                case DaxFunction.False:
                    return "False";
                case DaxFunction.Filter:
                    return "Filter";
                case DaxFunction.Filtercluster:
                    return "FilterCluster";
                case DaxFunction.Filters:
                    return "Filters";
                case DaxFunction.Find:
                    return "Find";
                case DaxFunction.Firstdate:
                    return "FirstDate";
                case DaxFunction.Firstnonblank:
                    return "FirstNonBlank";
                case DaxFunction.Firstnonblankvalue:
                    return "FirstNonBlankValue";
                case DaxFunction.Fixed:
                    return "Fixed";
                case DaxFunction.Floor:
                    return "Floor";
                case DaxFunction.Format:
                    return "Format";
                case DaxFunction.Fv:
                    return "Fv";
                case DaxFunction.Gcd:
                    return "Gcd";
                case DaxFunction.Generate:
                    return "Generate";
                case DaxFunction.Generateall:
                    return "GenerateAll";
                case DaxFunction.Generateseries:
                    return "GenerateSeries";
                case DaxFunction.Geomean:
                    return "GeoMean";
                case DaxFunction.Geomeanx:
                    return "GeoMeanX";
                case DaxFunction.Groupby:
                    return "GroupBy";
                case DaxFunction.Groupcrossapply:
                    return "GroupCrossApply";
                case DaxFunction.Groupcrossapplytable:
                    return "GroupCrossApplyTable";
                case DaxFunction.Hash:
                    return "Hash";
                case DaxFunction.Hasonefilter:
                    return "HasOneFilter";
                case DaxFunction.Hasonevalue:
                    return "HasOneValue";
                case DaxFunction.Hour:
                    return "Hour";
                case DaxFunction.If:
                    return "If";
                // Ifeager has no underscore in its member name, yet its Pascal form is dotted as
                // If.Eager.
                case DaxFunction.Ifeager:
                    return "If.Eager";
                case DaxFunction.Iferror:
                    return "IfError";
                case DaxFunction.Ignore:
                    return "Ignore";
                case DaxFunction.Intersect:
                    return "Intersect";
                case DaxFunction.Intrate:
                    return "IntRate";
                case DaxFunction.Int:
                    return "Int";
                case DaxFunction.Ipmt:
                    return "Ipmt";
                case DaxFunction.Isafter:
                    return "IsAfter";
                case DaxFunction.Isblank:
                    return "IsBlank";
                case DaxFunction.Iscrossfiltered:
                    return "IsCrossFiltered";
                case DaxFunction.Isempty:
                    return "IsEmpty";
                case DaxFunction.Iserror:
                    return "IsError";
                case DaxFunction.Iseven:
                    return "IsEven";
                case DaxFunction.Isfiltered:
                    return "IsFiltered";
                case DaxFunction.Isinscope:
                    return "IsInScope";
                case DaxFunction.Islogical:
                    return "IsLogical";
                case DaxFunction.Isnontext:
                    return "IsNonText";
                case DaxFunction.Isnumber:
                    return "IsNumber";
                // Iso_ceiling follows the underscore rule and becomes Iso.Ceiling.
                case DaxFunction.Iso_ceiling:
                    return "Iso.Ceiling";
                case DaxFunction.Isodd:
                    return "IsOdd";
                case DaxFunction.Isonorafter:
                    return "IsOnOrAfter";
                case DaxFunction.Ispmt:
                    return "Ispmt";
                case DaxFunction.Isselectedmeasure:
                    return "IsSelectedMeasure";
                case DaxFunction.Issubtotal:
                    return "IsSubtotal";
                case DaxFunction.Istext:
                    return "IsText";
                case DaxFunction.Keepfilters:
                    return "KeepFilters";
                case DaxFunction.Keywordmatch:
                    return "KeywordMatch";
                // Kmeansclustering gets a separate capital K ahead of Means, giving
                // KMeansClustering.
                case DaxFunction.Kmeansclustering:
                    return "KMeansClustering";
                case DaxFunction.Lastdate:
                    return "LastDate";
                case DaxFunction.Lastnonblank:
                    return "LastNonBlank";
                case DaxFunction.Lastnonblankvalue:
                    return "LastNonBlankValue";
                case DaxFunction.Lcm:
                    return "Lcm";
                case DaxFunction.Left:
                    return "Left";
                case DaxFunction.Len:
                    return "Len";
                case DaxFunction.Ln:
                    return "Ln";
                case DaxFunction.Log:
                    return "Log";
                case DaxFunction.Log10:
                    return "Log10";
                case DaxFunction.Lookupvalue:
                    return "LookupValue";
                case DaxFunction.Lower:
                    return "Lower";
                case DaxFunction.Max:
                    return "Max";
                case DaxFunction.Maxa:
                    return "MaxA";
                case DaxFunction.Maxx:
                    return "MaxX";
                case DaxFunction.Mduration:
                    return "MDuration";
                case DaxFunction.Median:
                    return "Median";
                case DaxFunction.Medianx:
                    return "MedianX";
                case DaxFunction.Mid:
                    return "Mid";
                case DaxFunction.Min:
                    return "Min";
                case DaxFunction.Mina:
                    return "MinA";
                case DaxFunction.Minute:
                    return "Minute";
                case DaxFunction.Minx:
                    return "MinX";
                case DaxFunction.Mod:
                    return "Mod";
                case DaxFunction.Month:
                    return "Month";
                case DaxFunction.Mround:
                    return "MRound";
                case DaxFunction.Nameof:
                    return "NameOf";
                case DaxFunction.Naturalinnerjoin:
                    return "NaturalInnerJoin";
                case DaxFunction.Naturalleftouterjoin:
                    return "NaturalLeftOuterJoin";
                case DaxFunction.Nextday:
                    return "NextDay";
                case DaxFunction.Nextmonth:
                    return "NextMonth";
                case DaxFunction.Nextquarter:
                    return "NextQuarter";
                case DaxFunction.Nextyear:
                    return "NextYear";
                case DaxFunction.Nonfilter:
                    return "NonFilter";
                case DaxFunction.Nonvisual:
                    return "NonVisual";
                case DaxFunction.Norm_dist:
                    return "Norm.Dist";
                case DaxFunction.Norm_inv:
                    return "Norm.Inv";
                case DaxFunction.Norm_s_dist:
                    return "Norm.S.Dist";
                case DaxFunction.Norm_s_inv:
                    return "Norm.S.Inv";
                case DaxFunction.Now:
                    return "Now";
                case DaxFunction.Nominal:
                    return "Nominal";
                case DaxFunction.Nper:
                    return "Nper";
                case DaxFunction.Odd:
                    return "Odd";
                case DaxFunction.Oddfprice:
                    return "OddFPrice";
                case DaxFunction.Oddfyield:
                    return "OddFYield";
                case DaxFunction.Oddlprice:
                    return "OddLPrice";
                case DaxFunction.Oddlyield:
                    return "OddLYield";
                case DaxFunction.Openingbalancemonth:
                    return "OpeningBalanceMonth";
                case DaxFunction.Openingbalancequarter:
                    return "OpeningBalanceQuarter";
                case DaxFunction.Openingbalanceyear:
                    return "OpeningBalanceYear";
                case DaxFunction.Or:
                    return "Or";
                case DaxFunction.Parallelperiod:
                    return "ParallelPeriod";
                case DaxFunction.Path:
                    return "Path";
                case DaxFunction.Pathcontains:
                    return "PathContains";
                case DaxFunction.Pathitem:
                    return "PathItem";
                case DaxFunction.Pathitemreverse:
                    return "PathItemReverse";
                case DaxFunction.Pathlength:
                    return "PathLength";
                case DaxFunction.Pduration:
                    return "PDuration";
                case DaxFunction.Percentile_exc:
                    return "Percentile.Exc";
                case DaxFunction.Percentile_inc:
                    return "Percentile.Inc";
                case DaxFunction.Percentilex_exc:
                    return "PercentileX.Exc";
                case DaxFunction.Percentilex_inc:
                    return "PercentileX.Inc";
                case DaxFunction.Permut:
                    return "Permut";
                case DaxFunction.Pi:
                    return "Pi";
                case DaxFunction.Pmt:
                    return "Pmt";
                case DaxFunction.Poisson_dist:
                    return "Poisson.Dist";
                case DaxFunction.Power:
                    return "Power";
                case DaxFunction.Ppmt:
                    return "Ppmt";
                case DaxFunction.Previousday:
                    return "PreviousDay";
                case DaxFunction.Previousmonth:
                    return "PreviousMonth";
                case DaxFunction.Previousquarter:
                    return "PreviousQuarter";
                case DaxFunction.Previousyear:
                    return "PreviousYear";
                case DaxFunction.Price:
                    return "Price";
                case DaxFunction.Pricedisc:
                    return "PriceDisc";
                case DaxFunction.Pricemat:
                    return "PriceMat";
                case DaxFunction.Product:
                    return "Product";
                case DaxFunction.Productx:
                    return "ProductX";
                case DaxFunction.Pv:
                    return "Pv";
                case DaxFunction.Quarter:
                    return "Quarter";
                case DaxFunction.Quotient:
                    return "Quotient";
                case DaxFunction.Radians:
                    return "Radians";
                case DaxFunction.Rand:
                    return "Rand";
                case DaxFunction.Randbetween:
                    return "RandBetween";
                case DaxFunction.Rate:
                    return "Rate";
                case DaxFunction.Received:
                    return "Received";
                case DaxFunction.Rank_eq:
                    return "Rank.Eq";
                case DaxFunction.Rankx:
                    return "RankX";
                case DaxFunction.Related:
                    return "Related";
                case DaxFunction.Relatedtable:
                    return "RelatedTable";
                case DaxFunction.Removefilters:
                    return "RemoveFilters";
                case DaxFunction.Replace:
                    return "Replace";
                case DaxFunction.Rept:
                    return "Rept";
                case DaxFunction.Right:
                    return "Right";
                case DaxFunction.Rollup:
                    return "Rollup";
                case DaxFunction.Rollupaddissubtotal:
                    return "RollupAddIsSubtotal";
                case DaxFunction.Rollupgroup:
                    return "RollupGroup";
                case DaxFunction.Rollupissubtotal:
                    return "RollupIsSubtotal";
                case DaxFunction.Round:
                    return "Round";
                case DaxFunction.Rounddown:
                    return "RoundDown";
                case DaxFunction.Roundup:
                    return "RoundUp";
                // RRI is one of the names kept fully upper case, as are SLN and SYD below.
                case DaxFunction.Rri:
                    return "RRI";
                case DaxFunction.Row:
                    return "Row";
                case DaxFunction.Sln:
                    return "SLN";
                case DaxFunction.Sameperiodlastyear:
                    return "SamePeriodLastYear";
                case DaxFunction.Sample:
                    return "Sample";
                case DaxFunction.Search:
                    return "Search";
                case DaxFunction.Second:
                    return "Second";
                case DaxFunction.Selectcolumns:
                    return "SelectColumns";
                case DaxFunction.Selectedmeasure:
                    return "SelectedMeasure";
                case DaxFunction.Selectedmeasureformatstring:
                    return "SelectedMeasureFormatString";
                case DaxFunction.Selectedmeasurename:
                    return "SelectedMeasureName";
                case DaxFunction.Selectedvalue:
                    return "SelectedValue";
                case DaxFunction.Shadowcluster:
                    return "ShadowCluster";
                case DaxFunction.Sign:
                    return "Sign";
                case DaxFunction.Sin:
                    return "SIN";
                case DaxFunction.Sinh:
                    return "SINH";
                case DaxFunction.Sqrt:
                    return "Sqrt";
                case DaxFunction.Sqrtpi:
                    return "SqrtPi";
                case DaxFunction.Startofmonth:
                    return "StartOfMonth";
                case DaxFunction.Startofquarter:
                    return "StartOfQuarter";
                case DaxFunction.Startofyear:
                    return "StartOfYear";
                case DaxFunction.Stdev_p:
                    return "Stdev.P";
                case DaxFunction.Stdev_s:
                    return "Stdev.S";
                case DaxFunction.Stdevx_p:
                    return "StdevX.P";
                case DaxFunction.Stdevx_s:
                    return "StdevX.S";
                case DaxFunction.Substitute:
                    return "Substitute";
                case DaxFunction.Substitutewithindex:
                    return "SubstituteWithIndex";
                case DaxFunction.Sum:
                    return "Sum";
                case DaxFunction.Summarize:
                    return "Summarize";
                case DaxFunction.Summarizecolumns:
                    return "SummarizeColumns";
                case DaxFunction.Sumx:
                    return "SumX";
                case DaxFunction.Syd:
                    return "SYD";
                case DaxFunction.Switch:
                    return "Switch";
                case DaxFunction.Tan:
                    return "TAN";
                case DaxFunction.Tanh:
                    return "TANH";
                case DaxFunction.Tbilleq:
                    return "TBillEq";
                case DaxFunction.Tbillprice:
                    return "TBillPrice";
                case DaxFunction.Tbillyield:
                    return "TBillYield";
                case DaxFunction.Textcontains:
                    return "TextContains";
                case DaxFunction.Textsimilarity:
                    return "TextSimilarity";
                case DaxFunction.Time:
                    return "Time";
                case DaxFunction.Timevalue:
                    return "TimeValue";
                case DaxFunction.T_dist:
                    return "T.Dist";
                // Parts containing a digit keep their letters upper case: T_dist_2t gives
                // T.Dist.2T, and T_inv_2t gives T.Inv.2T.
                case DaxFunction.T_dist_2t:
                    return "T.Dist.2T";
                case DaxFunction.T_dist_rt:
                    return "T.Dist.Rt";
                case DaxFunction.T_inv:
                    return "T.Inv";
                case DaxFunction.T_inv_2t:
                    return "T.Inv.2T";
                case DaxFunction.Today:
                    return "Today";
                case DaxFunction.Topn:
                    return "TopN";
                case DaxFunction.Topnperlevel:
                    return "TopNPerLevel";
                case DaxFunction.Topnskip:
                    return "TopNSkip";
                case DaxFunction.Totalmtd:
                    return "TotalMTD";
                case DaxFunction.Totalqtd:
                    return "TotalQTD";
                case DaxFunction.Totalytd:
                    return "TotalYTD";
                case DaxFunction.Treatas:
                    return "TreatAs";
                case DaxFunction.Trim:
                    return "Trim";
                case DaxFunction.True:
                    return "True";
                case DaxFunction.Trunc:
                    return "Trunc";
                case DaxFunction.Unichar:
                    return "UniChar";
                // Unicode is split as UniCode, in line with UniChar just above.
                case DaxFunction.Unicode:
                    return "UniCode";
                case DaxFunction.Union:
                    return "Union";
                case DaxFunction.Upper:
                    return "Upper";
                case DaxFunction.Userculture:
                    return "UserCulture";
                case DaxFunction.Userelationship:
                    return "UseRelationship";
                case DaxFunction.Username:
                    return "UserName";
                case DaxFunction.Userobjectid:
                    return "UserObjectId";
                case DaxFunction.Userprincipalname:
                    return "UserPrincipalName";
                case DaxFunction.Utcnow:
                    return "UtcNow";
                case DaxFunction.Utctoday:
                    return "UtcToday";
                case DaxFunction.Vdb:
                    return "Vdb";
                case DaxFunction.Value:
                    return "Value";
                case DaxFunction.Values:
                    return "Values";
                case DaxFunction.Var_p:
                    return "Var.P";
                case DaxFunction.Var_s:
                    return "Var.S";
                case DaxFunction.Varx_p:
                    return "VarX.P";
                case DaxFunction.Varx_s:
                    return "VarX.S";
                case DaxFunction.Weekday:
                    return "WeekDay";
                case DaxFunction.Weeknum:
                    return "WeekNum";
                case DaxFunction.Xirr:
                    return "XIRR";
                case DaxFunction.Xnpv:
                    return "XNPV";
                case DaxFunction.Yearfrac:
                    return "YearFrac";
                case DaxFunction.Year:
                    return "Year";
                case DaxFunction.Yield:
                    return "Yield";
                case DaxFunction.Yielddisc:
                    return "YieldDisc";
                case DaxFunction.Yieldmat:
                    return "YieldMat";
                // Any DaxFunction member not listed above lands here and gets the same spelling as
                // the Upper style.
                default:
                    return functionToken.GetName();
            }
        }

        /// <summary>
        /// Pascal spelling of a keyword or other lexer token, chosen by numeric type. The case
        /// labels are the lexer's token-type constants, made available by the using static DaxLexer
        /// directive. Unlike the function table, whose fallback keeps the upper form, this fallback
        /// computes a capitalised name.
        /// </summary>
        public static string GetTokenNamePascalCase(int tokenType)
        {
            // Only the numeric type is consulted, so two tokens of the same type always get the
            // same text, whatever casing they had in the source.
            switch (tokenType)
            {
                // Single-word keywords simply get an initial capital, as NOT gives Not.
                case NOT:
                    return "Not";
                case MPARAMETER:
                    return "MParameter";
                case TEXT_MATCHING:
                    return "TextMatching";
                case FUZZY_MATCHING:
                    return "FuzzyMatching";
                case PHRASE_MATCHING:
                    return "PhraseMatching";
                case MEASURE:
                    return "Measure";
                case COLUMN:
                    return "Column";
                case TABLE:
                    return "Table";
                case CALCULATIONGROUP:
                    return "CalculationGroup";
                case CALCULATIONITEM:
                    return "CalculationItem";
                case DEFINE:
                    return "Define";
                case EVALUATE:
                    return "Evaluate";
                case ORDER:
                    return "Order";
                case BY:
                    return "By";
                case START:
                    return "Start";
                case AT:
                    return "At";
                case RETURN:
                    return "Return";
                case VAR:
                    return "Var";
                case IN:
                    return "In";
                case ASC:
                    return "Asc";
                case DESC:
                    return "Desc";
                case SKIP:
                    return "Skip";
                case DENSE:
                    return "Dense";
                case WEEK:
                    return "Week";
                case BOTH:
                    return "Both";
                case NONE:
                    return "None";
                case ONEWAY:
                    return "Oneway";
                // The two directional variants keep their underscore and capitalise the words
                // after it, giving Oneway_RightFiltersLeft and Oneway_LeftFiltersRight.
                case ONEWAY_RIGHTFILTERSLEFT:
                    return "Oneway_RightFiltersLeft";
                case ONEWAY_LEFTFILTERSRIGHT:
                    return "Oneway_LeftFiltersRight";
                // The type tokens map to fixed words (Integer, Double, String, Boolean, DateTime,
                // Variant and Text) rather than to a recasing computed from the vocabulary name.
                case INT64TYPE:
                    return "Integer";
                case DOUBLETYPE:
                    return "Double";
                case STRINGTYPE:
                    return "String";
                case BOOLEANTYPE:
                    return "Boolean";
                case DATETYPE:
                    return "DateTime";
                case VARIANTTYPE:
                    return "Variant";
                case UNANNOTATEDTYPE:
                    return "Text";
                case DISPLAYFOLDER:
                    return "DisplayFolder";
                case FORMATSTRING:
                    return "FormatString";
                case DESCRIPTION:
                    return "Description";
                case VISIBLE:
                    return "Visible";
                case DATATYPE:
                    return "DataType";
                // The KPI tokens capitalise each word inside the name, which the computed fallback
                // below could not do on its own.
                case KPISTATUSEXPRESSION:
                    return "KpiStatusExpression";
                case KPISTATUSDESCRIPTION:
                    return "KpiStatusDescription";
                case KPISTATUSGRAPHIC:
                    return "KpiStatusGraphic";
                case KPITRENDEXPRESSION:
                    return "KpiTrendExpression";
                case KPITRENDDESCRIPTION:
                    return "KpiTrendDescription";
                case KPITRENDGRAPHIC:
                    return "KpiTrendGraphic";
                case KPITARGETEXPRESSION:
                    return "KpiTargetExpression";
                case KPITARGETDESCRIPTION:
                    return "KpiTargetDescription";
                case KPITARGETFORMATSTRING:
                    return "KpiTargetFormatstring";
                case PRECEDENCE:
                    return "Precedence";
                case ORDINAL:
                    return "Ordinal";
                case ANYREF:
                    return "AnyRef";
                case ANYVAL:
                    return "AnyVal";
                case CALENDARREF:
                    return "CalendarRef";
                case TABLEREF:
                    return "TableRef";
                case COLUMNREF:
                    return "ColumnRef";
                case MEASUREREF:
                    return "MeasureRef";
                // Tokens not in the table get a computed form: the vocabulary name is taken, its
                // first character is upper-cased and the rest lower-cased, so a name ABC becomes
                // Abc. A keyword whose name contains several words comes out as one capitalised
                // run unless it has an explicit case above.
                default:
                    string tokenName = GetTokenName(tokenType);
                    // Indexing tokenName[0] requires a name of at least one character, since
                    // indexing an empty string throws IndexOutOfRangeException. A one-character
                    // name such as A stays A, because Substring(1) then yields an empty string.
                    return char.ToUpper(tokenName[0]) + tokenName.Substring(1).ToLower();
            }
        }

        /// <summary>
        /// Function name under a casing style. Lower lower-cases GetName's text, Pascal uses the
        /// hand-written table, and Upper shares its body with default. Any CasingStyle value other
        /// than Lower or Pascal therefore renders functions exactly as the Upper style does.
        /// </summary>
        public static string GetTokenName(DaxFunction functionToken, Configuration.CasingStyle casingStyle)
        {
            switch (casingStyle)
            {
                // Lower is computed from GetName rather than from the Pascal table, so dotted
                // names such as Beta.Dist appear with the dots that GetName gives, in lower case.
                case Lower:
                    return functionToken.GetName().ToLower();
                // Pascal is the only style that reads the hand-written function table; the other
                // styles never consult it.
                case Pascal:
                    return GetTokenNamePascalCase(functionToken);
                case Upper:
                default:
                    return functionToken.GetName();
            }
        }

        /// <summary>
        /// Casing for a function name given as text rather than as a DaxFunction value. Upper and
        /// Lower recase the whole string. Pascal and any other style return the string exactly as
        /// passed, because no table exists for arbitrary names; for example, "sumx" stays "sumx"
        /// under Pascal.
        /// </summary>
        public static string GetFunctionName(string functionName, CasingStyle casingStyle)
        {
            // Unlike the DaxFunction overload, this switch has no Pascal case, so the caller's own
            // spelling is what Pascal produces.
            switch (casingStyle)
            {
                case Upper:
                    return functionName.ToUpper();
                case Lower:
                    return functionName.ToLower();
                default:
                    return functionName;
            }
        }

        /// <summary>
        /// Keyword text under a casing style; the IToken overload calls this with KeywordsCasing.
        /// Upper returns the quote-stripped vocabulary name, Lower returns its lower-cased form,
        /// and Pascal uses the keyword table with its capitalise-first fallback.
        /// </summary>
        public static string GetTokenName(int daxToken, CasingStyle casingStyle)
        {
            switch (casingStyle)
            {
                // Upper does not special-case any token, so BOTH, ONEWAY and the two ONEWAY
                // variants come out as their plain vocabulary names here.
                case Upper:
                    return GetTokenName(daxToken);
                case Lower:
                    return GetTokenName(daxToken).ToLower();
                case Pascal:
                    return GetTokenNamePascalCase(daxToken);
                // Any style value other than Upper, Lower or Pascal lands here. The four tokens
                // BOTH, ONEWAY, ONEWAY_RIGHTFILTERSLEFT and ONEWAY_LEFTFILTERSRIGHT still get
                // their Pascal spelling, for example Oneway_RightFiltersLeft. Every other token
                // falls back to the Upper spelling.
                default:
                    if (daxToken == BOTH || daxToken == ONEWAY || daxToken == ONEWAY_RIGHTFILTERSLEFT || daxToken == ONEWAY_LEFTFILTERSRIGHT)
                    {
                        // The recursive call passes Pascal explicitly, so it is resolved by the
                        // Pascal branch and never recurses a second time.
                        return GetTokenName(daxToken, Pascal);
                    }
                    else
                    {
                        // Gives the same result as the Upper branch, the vocabulary name with its
                        // quotes removed.
                        return GetTokenName(daxToken);
                    }
            }
        }
    }
}
