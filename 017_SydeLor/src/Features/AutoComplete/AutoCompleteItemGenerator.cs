/*
 * Turns DAX keyword tokens and fixed argument values into AutoCompleteItem entries for the
 * editor's completion list. Keyword(int) is the central switch. It spells each token in the casing
 * chosen in settings, attaches localized tooltips and sets a priority. For a few definition
 * keywords it also inserts a snippet with caret and anchor offsets, and any token it does not list
 * falls through to a bare item. The collection properties build fresh arrays for particular
 * argument slots from these builders, and the priority overloads adjust an item after it is built.
 * Settings and provider are only read, at the moment each item is created.
 */
using System.Collections.Generic;
using System.ComponentModel;
using SydeLor;
using SydeLor.Configuration;
using SydeLor.Contracts;
using Strings = SydeLor.Shared.Localization.Strings;

namespace SydeLor.Features.AutoComplete
{
    using DaxToken = SydeLor.DaxKeyword;

    class AutoCompleteItemGenerator
    {
        /// <summary>
        /// Read on every call for KeywordsCasing, so a casing change in settings shows up in items
        /// built afterwards without recreating the generator.
        /// </summary>
        private readonly IAutoCompleteSettings settings;
        /// <summary>
        /// Only its Mode is consulted. Query selects the query tooltips for MEASURE, FUNCTION,
        /// COLUMN and TABLE, and any other mode selects the DDL ones.
        /// </summary>
        private readonly IDaxProvider provider;

        /// <summary>
        /// Stores both references without checks; a null settings fails on the first item built,
        /// since every path reads KeywordsCasing.
        /// </summary>
        public AutoCompleteItemGenerator(IAutoCompleteSettings settings, IDaxProvider provider)
        {
            this.settings = settings;
            this.provider = provider;
        }

        /// <summary>
        /// Maps a token to its item case by case. Priorities are relative to the 0 given to tokens
        /// that reach the default branch: EVALUATE, VAR, DEFINE and RETURN get -5, NOT gets -4, and
        /// the definition keywords plus ORDER BY and START AT get 20. For example, the Var token
        /// yields the GetTokenName spelling for the current casing as both display and replace
        /// text, priority -5 and the VAR tooltip strings.
        /// </summary>
        public AutoCompleteItem Keyword(int daxToken)
        {
            switch (daxToken)
            {
                case (int)DaxToken.Evaluate:
                {
                    // Each case like this one asks GetTokenName for the spelling under the current
                    // casing and passes it as both replace and display text.
                    string text = TokenHelpers.GetTokenName(daxToken, this.settings.KeywordsCasing);
                    return this.Keyword(replaceText: text, displayText: text, priority: -5, tooltipTitle: Strings.KeywordEvaluateTitle, tooltipDescription: Strings.KeywordEvaluateDesc);
                }
                case (int)DaxToken.Var:
                {
                    string text = TokenHelpers.GetTokenName(daxToken, this.settings.KeywordsCasing);
                    return this.Keyword(replaceText: text, displayText: text, priority: -5, tooltipTitle: Strings.KeywordVarTitle, tooltipDescription: Strings.KeywordVarDesc);
                }
                case (int)DaxToken.Define:
                {
                    string text = TokenHelpers.GetTokenName(daxToken, this.settings.KeywordsCasing);
                    return this.Keyword(replaceText: text, displayText: text, priority: -5, tooltipTitle: Strings.KeywordDefineTitle, tooltipDescription: Strings.KeywordDefineDesc);                }
                case (int)DaxToken.MParameter:
                {
                    string text = TokenHelpers.GetTokenName(daxToken, this.settings.KeywordsCasing);
                    return this.Keyword(replaceText: text, displayText: text, priority: 20, tooltipTitle: Strings.KeywordMParameterTitle, tooltipDescription: Strings.KeywordMParameterDesc);
                }
                case (int)DaxToken.Measure:
                {
                    string text = TokenHelpers.GetTokenName(daxToken, this.settings.KeywordsCasing);
                    // The mode test is repeated for title and description, so both come from the
                    // same pair. A mode other than Query falls to the Ddl strings.
                    return this.Keyword(replaceText: text, displayText: text, priority: 20, tooltipTitle: this.provider.Mode == DaxEditMode.Query ? Strings.KeywordMeasureTitleQuery : Strings.KeywordMeasureTitleDdl, tooltipDescription: this.provider.Mode == DaxEditMode.Query ? Strings.KeywordMeasureDescQuery : Strings.KeywordMeasureDescDdl);
                }
                case (int)DaxToken.Function:
                {
                    string text = TokenHelpers.GetTokenName(daxToken, this.settings.KeywordsCasing);
                    return this.Keyword(replaceText: text, displayText: text, priority: 20, tooltipTitle: this.provider.Mode == DaxEditMode.Query ? Strings.KeywordFunctionTitleQuery : Strings.KeywordFunctionTitleDdl, tooltipDescription: this.provider.Mode == DaxEditMode.Query ? Strings.KeywordFunctionDescQuery : Strings.KeywordFunctionDescDdl);
                }
                case (int)DaxToken.Column:
                {
                    string text = TokenHelpers.GetTokenName(daxToken, this.settings.KeywordsCasing);
                    return this.Keyword(replaceText: text, displayText: text, priority: 20, tooltipTitle: this.provider.Mode == DaxEditMode.Query ? Strings.KeywordColumnTitleQuery : Strings.KeywordColumnTitleDdl, tooltipDescription: this.provider.Mode == DaxEditMode.Query ? Strings.KeywordColumnDescQuery : Strings.KeywordColumnDescDdl);
                }
                case (int)DaxToken.Table:
                {
                    string text = TokenHelpers.GetTokenName(daxToken, this.settings.KeywordsCasing);
                    // The replace text adds a placeholder definition after the keyword. The suffix
                    // " 'New Table' = " is 15 characters long. Counting back from the end, -13
                    // reaches the N of New and -4 reaches the closing quote, so the two offsets
                    // enclose the 9 characters of New Table (13 - 4 = 9). Editing the placeholder
                    // means recounting both numbers. DisplayText stays the bare keyword, while
                    // OrderText falls back to the full replace text.
                    return this.Keyword(replaceText: text + " 'New Table' = ", displayText: text, priority: 20, afterInsertionAnchor: -13, afterInsertionCaret: -4, tooltipTitle: this.provider.Mode == DaxEditMode.Query ? Strings.KeywordTableTitleQuery : Strings.KeywordTableTitleDdl, tooltipDescription: this.provider.Mode == DaxEditMode.Query ? Strings.KeywordTableDescQuery : Strings.KeywordTableDescDdl);
                }
                case (int)DaxToken.CalculationGroup:
                {
                    string text = TokenHelpers.GetTokenName(daxToken, this.settings.KeywordsCasing);
                    // Same scheme as TABLE. The suffix " 'New Calculation Group'[Name]" is 30
                    // characters long; -28 reaches back to the start of New and -7 to the quote
                    // before [Name], enclosing the 21 characters of New Calculation Group.
                    return this.Keyword(replaceText: text + " 'New Calculation Group'[Name]", displayText: text, priority: 20, afterInsertionAnchor: -28, afterInsertionCaret: -7, tooltipTitle: Strings.KeywordCalcGroupTitle, tooltipDescription: Strings.KeywordCalcGroupDesc);
                }
                case (int)DaxToken.CalculationItem:
                {
                    string text = TokenHelpers.GetTokenName(daxToken, this.settings.KeywordsCasing);
                    // Same scheme with a double-quoted name. The suffix is 26 characters long; -24
                    // lands at the start of New and -4 at the closing double quote, enclosing the
                    // 20 characters of New Calculation Item.
                    return this.Keyword(replaceText: text + " \"New Calculation Item\" = ", displayText: text, priority: 20, afterInsertionAnchor: -24, afterInsertionCaret: -4, tooltipTitle: Strings.KeywordCalcItemTitle, tooltipDescription: Strings.KeywordCalcItemDesc);
                }
                case (int)DaxToken.Return:
                {
                    string text = TokenHelpers.GetTokenName(daxToken, this.settings.KeywordsCasing);
                    return this.Keyword(replaceText: text, displayText: text, priority: -5, tooltipTitle: Strings.KeywordReturnTitle, tooltipDescription: Strings.KeywordReturnDesc);
                }
                case (int)DaxToken.OrderBy:
                {
                    // The two-word keyword is spelled out here rather than taken from
                    // GetTokenName. Pascal gives Order By, Lower gives order by, and every other
                    // casing value gives the upper-case form.
                    string replaceText = this.settings.KeywordsCasing == CasingStyle.Pascal ? "Order By" : this.settings.KeywordsCasing == CasingStyle.Lower ? "order by" : "ORDER BY";
                    return this.Keyword(replaceText: replaceText, displayText: replaceText, priority: 20, tooltipTitle: Strings.KeywordOrderByTitle, tooltipDescription: Strings.KeywordOrderByDesc);
                }
                case (int)DaxToken.StartAt:
                {
                    // Uses the same three-way casing rule as ORDER BY.
                    string replaceText = this.settings.KeywordsCasing == CasingStyle.Pascal ? "Start At" : this.settings.KeywordsCasing == CasingStyle.Lower ? "start at" : "START AT";
                    return this.Keyword(replaceText: replaceText, displayText: replaceText, priority: 20, tooltipTitle: Strings.KeywordStartAtTitle, tooltipDescription: Strings.KeywordStartAtDesc);
                }
                case (int)DaxToken.Not:
                {
                    string text = TokenHelpers.GetTokenName(daxToken, this.settings.KeywordsCasing);
                    // NOT gets -4, one above the -5 of EVALUATE, VAR, DEFINE and RETURN.
                    return this.Keyword(replaceText: text, displayText: text, priority: -4, tooltipTitle: Strings.KeywordNotTitle, tooltipDescription: Strings.KeywordNotDesc);
                }
                case (int)DaxToken.Precise:
                {
                    // These five cases go through the two-argument overload, so the tooltip title
                    // is the keyword text itself in the configured casing and the priority stays
                    // 0.
                    return this.Keyword(daxToken, Strings.KeywordPreciseDesc);
                }
                case (int)DaxToken.Extending:
                {
                    return this.Keyword(daxToken, Strings.KeywordExtendingDesc);
                }
                case (int)DaxToken.Endaligned:
                {
                    return this.Keyword(daxToken, Strings.KeywordEndalignedDesc);
                }
                case (int)DaxToken.Anchored:
                {
                    return this.Keyword(daxToken, Strings.KeywordAnchoredDesc);
                }
                case (int)DaxToken.Blanks:
                {
                    return this.Keyword(daxToken, Strings.KeywordBlanksDesc);
                }
                default:
                {
                    // Unlisted tokens become plain items with no tooltip and priority 0. These
                    // include ASC, DESC and the type and interval names used by the properties
                    // below.
                    return KeywordRaw(daxToken);
                }                
            }
        }

        /// <summary>
        /// Builds the minimal item. The cased token name serves as display, replace and sort text,
        /// and no tooltip or insertion offsets are set.
        /// </summary>
        private AutoCompleteItem KeywordRaw(int daxToken)
        {
            string commandText = TokenHelpers.GetTokenName(daxToken, settings.KeywordsCasing);
            return new AutoCompleteItem
            {
                DisplayText = commandText,
                ReplaceText = commandText,
                OrderText = commandText,
                ItemType = AutoCompleteItemType.Keyword,
                Priority = 0,
            };
        }

        /// <summary>
        /// Tooltip variant whose title is the cased keyword and whose description is supplied;
        /// ParamSpecKeyword and the PRECISE-family cases rely on it. A call with an int and one
        /// string resolves here, because the other int-first overloads need a second string or take
        /// an int priority.
        /// </summary>
        private AutoCompleteItem Keyword(int daxToken, string tooltipDescription, int priority = 0)
        {            
            string text = TokenHelpers.GetTokenName(daxToken, this.settings.KeywordsCasing);
            return new AutoCompleteItem
            {
                DisplayText = text,
                ReplaceText = text,
                OrderText = text,
                ItemType = AutoCompleteItemType.Keyword,
                Priority = priority,
                TooltipTitle = text,
                TooltipDescription = tooltipDescription,
            };
        }

        /// <summary>
        /// Like the overload above, but with a caller-supplied tooltip title in place of the
        /// keyword text.
        /// </summary>
        private AutoCompleteItem Keyword(int daxToken, string tooltipTitle, string tooltipDescription, int priority = 0)
        {
            string text = TokenHelpers.GetTokenName(daxToken, this.settings.KeywordsCasing);
            return new AutoCompleteItem
            {
                DisplayText = text,
                ReplaceText = text,
                OrderText = text,
                ItemType = AutoCompleteItemType.Keyword,
                Priority = priority,
                TooltipTitle = tooltipTitle,
                TooltipDescription = tooltipDescription,
            };
        }

        /// <summary>
        /// Wraps a word verbatim as a keyword item with no casing applied and priority 0, so the
        /// caller decides the spelling.
        /// </summary>
        public AutoCompleteItem Keyword(string word)
        {
            return new AutoCompleteItem
            {
                DisplayText = word,
                ReplaceText = word,
                OrderText = word,
                ItemType = AutoCompleteItemType.Keyword,
                Priority = 0,
            };
        }

        /// <summary>
        /// Main builder, called with named arguments. OrderText falls back to replaceText, so a
        /// snippet item sorts by its full inserted text. Both offsets default to 0 and are stored
        /// unchanged.
        /// </summary>
        public AutoCompleteItem Keyword
        (
            [Localizable(false)] string replaceText,
            [Localizable(false)] string displayText,
            string orderText = null,
            string tooltipTitle = null,
            string tooltipDescription = null,
            int priority = 0,
            int afterInsertionAnchor = 0,
            int afterInsertionCaret = 0
        )
        {
            return new AutoCompleteItem
            {
                DisplayText = displayText,
                ReplaceText = replaceText,
                OrderText = orderText ?? replaceText,
                ItemType = AutoCompleteItemType.Keyword,
                Priority = priority,
                TooltipTitle = tooltipTitle,
                TooltipDescription = tooltipDescription,
                AfterInsertionAnchor = afterInsertionAnchor,
                AfterInsertionCaret = afterInsertionCaret
            };
        }

        /// <summary>
        /// Each item inserts the numeric code but shows a localized name. OrderText is zero-padded
        /// to two digits so a text sort keeps numeric order: compared as strings, 12 would come
        /// before 2, whereas 02 comes before 12.
        /// </summary>
        [Localizable(false)]
        public IEnumerable<AutoCompleteItem> FrequencyKeywords
        {
            get
            {
                return new[]
                {
                    Keyword(replaceText: "1", displayText: Strings.FrequencyAnnual, orderText: "01"),
                    Keyword(replaceText: "2", displayText: Strings.FrequencySemiannual, orderText: "02"),
                    Keyword(replaceText: "4", displayText: Strings.FrequencyQuarterly,orderText: "04"),
                    Keyword(replaceText: "12", displayText: Strings.FrequencyMonthly, orderText: "12")
                };
            }
        }

        /// <summary>
        /// These calls name replaceText and pass the display text in its position. No orderText is
        /// given, so sorting uses the replace texts 0 to 4, whose single digits already sort in
        /// numeric order.
        /// </summary>
        public IEnumerable<AutoCompleteItem> Basis
        {
            get
            {
                return new[] 
                { 
                    Keyword(replaceText: "0", Strings.BasisUsNasd), 
                    Keyword(replaceText: "1", Strings.BasisActualActual), 
                    Keyword(replaceText: "2", Strings.BasisActual360), 
                    Keyword(replaceText: "3", Strings.BasisActual365), 
                    Keyword(replaceText: "4", Strings.BasisEuropean), 
                };
            }
        }

        /// <summary>
        /// ASC and DESC have no case in the Keyword switch, so both come from KeywordRaw in the
        /// configured casing.
        /// </summary>
        public IEnumerable<AutoCompleteItem> OrderKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.Asc),
                    Keyword((int)DaxToken.Desc),
                };
            }
        }

        /// <summary>
        /// ASC and DESC follow the casing setting, but the BLANKS variants are fixed strings. They
        /// always have upper-case replace text and Pascal display text, and their OrderText falls
        /// back to the upper-case replace text.
        /// </summary>
        public IEnumerable<AutoCompleteItem> OrderBlanksKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.Asc),
                    Keyword(replaceText: "ASC BLANKS FIRST", displayText: "Asc Blanks First", tooltipDescription: Strings.OrderAscBlanksFirst),
                    Keyword(replaceText: "ASC BLANKS LAST", displayText: "Asc Blanks Last", tooltipDescription: Strings.OrderAscBlanksLast),
                    Keyword(replaceText: "ASC BLANKS DEFAULT", displayText: "Asc Blanks Default", tooltipDescription: Strings.OrderAscBlanksDefault),
                    Keyword((int)DaxToken.Desc),
                    Keyword(replaceText: "DESC BLANKS FIRST", displayText: "Desc Blanks First", tooltipDescription: Strings.OrderDescBlanksFirst),
                    Keyword(replaceText: "DESC BLANKS LAST", displayText: "Desc Blanks Last", tooltipDescription: Strings.OrderDescBlanksLast),
                    Keyword(replaceText: "DESC BLANKS DEFAULT", displayText: "Desc Blanks Default", tooltipDescription: Strings.OrderDescBlanksDefault),
                };
            }
        }

        /// <summary>
        /// A named priority argument resolves to the public Keyword(int, int) overload, which
        /// builds through the switch and then overrides the priority to 1. The blank option inserts
        /// a single space, shows a localized label and has priority 2.
        /// </summary>
        public IEnumerable<AutoCompleteItem> DynamicSeriesSelectionCriteriaKeywords
        {
            get 
            { 
                return new[]
                {
                    Keyword((int)DaxToken.Index, priority: 1),
                    Keyword(replaceText: " ", displayText: Strings.AutoCompleteBlank, priority: 2) 
                }; 
            }
        }

        public IEnumerable<AutoCompleteItem> TiesKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.Rank),
                    Keyword((int)DaxToken.Dense)
                };
            }
        }

        public IEnumerable<AutoCompleteItem> PathItemTypeKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.TextTypeName),
                    Keyword((int)DaxToken.IntegerTypeName)
                };
            }
        }

        public IEnumerable<AutoCompleteItem> CrossFilterDirectionKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.Both),
                    Keyword((int)DaxToken.One),
                    Keyword((int)DaxToken.None)
                };
            }
        }

        /// <summary>
        /// Holds the same three entries as CrossFilterDirectionKeywords, followed by AUTOMATIC and
        /// SINGLECOLUMN.
        /// </summary>
        public IEnumerable<AutoCompleteItem> CrossFilterDirectionKeywordsDirectional
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.Both),
                    Keyword((int)DaxToken.One),
                    Keyword((int)DaxToken.None),
                    Keyword((int)DaxToken.Automatic),
                    Keyword((int)DaxToken.SingleColumn)
                };
            }
        }
        public IEnumerable<AutoCompleteItem> AssociatedColumnsBehaviourKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.LeftCoreColumns),
                    Keyword((int)DaxToken.LeftOnlyColumns)
                };
            }
        }

        public IEnumerable<AutoCompleteItem> TextSearchMatchModeKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.All),
                    Keyword((int)DaxToken.Exact),
                    Keyword((int)DaxToken.Subset)
                };
            }
        }

        public IEnumerable<AutoCompleteItem> LogicalKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.False),
                    Keyword((int)DaxToken.True)
                };
            }
        }

        public IEnumerable<AutoCompleteItem> BlanksKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.Strict),
                    Keyword((int)DaxToken.Ignore),
                    Keyword((int)DaxToken.CoercedToZero), 
                    Keyword((int)DaxToken.PropagateNull)
                };
            }
        }

        /// <summary>
        /// All three tokens have cases in the Keyword switch. These items therefore carry localized
        /// tooltips with the keyword as title, unlike most lists here.
        /// </summary>
        public IEnumerable<AutoCompleteItem> ExtensionKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.Extending),
                    Keyword((int)DaxToken.Precise),
                    Keyword((int)DaxToken.Endaligned)
                };
            }
        }

        /// <summary>
        /// ANCHORED and BLANKS also hit switch cases and carry tooltips.
        /// </summary>
        public IEnumerable<AutoCompleteItem> TruncationKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.Anchored),
                    Keyword((int)DaxToken.Blanks)
                };
            }
        }

        /// <summary>
        /// The type-name tokens have no switch case and come out as plain cased items.
        /// </summary>
        public IEnumerable<AutoCompleteItem> DataTypeKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.IntegerTypeName),
                    Keyword((int)DaxToken.DoubleTypeName),
                    Keyword((int)DaxToken.StringTypeName),
                    Keyword((int)DaxToken.BooleanTypeName),
                    Keyword((int)DaxToken.DateTimeTypeName),
                    Keyword((int)DaxToken.DecimalTypeName)
                };
            }
        }
        /// <summary>
        /// TABLE, COLUMN and MEASURE are passed to Keyword(string) as already cased strings. Going
        /// through Keyword(int) would hit their switch cases, which add mode-dependent tooltips,
        /// priority 20 and, for TABLE, the New Table snippet. The other four tokens have no switch
        /// case and yield plain items.
        /// </summary>
        public IEnumerable<AutoCompleteItem> NameOfComponentKeywords
        {
            get
            {
                return new[]
                {
                    Keyword(TokenHelpers.GetTokenName((int)DaxToken.Table, settings.KeywordsCasing)),
                    Keyword(TokenHelpers.GetTokenName((int)DaxToken.Column, settings.KeywordsCasing)),
                    Keyword(TokenHelpers.GetTokenName((int)DaxToken.Measure, settings.KeywordsCasing)),
                    Keyword((int)DaxToken.Hierarchy),
                    Keyword((int)DaxToken.Role),
                    Keyword((int)DaxToken.Variation),
                    Keyword((int)DaxToken.Level)
                };
            }
        }

        public IEnumerable<AutoCompleteItem> NameOfEscapedKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.Inline),
                    Keyword((int)DaxToken.Object),
                    Keyword((int)DaxToken.Array)
                };
            }
        }

        /// <summary>
        /// Each item inserts the numeric code and shows a localized label. The codes run 1 to 7 and
        /// 11 to 17, with 8 to 10 absent. As in FrequencyKeywords, single-digit codes get a leading
        /// zero in OrderText so text order matches numeric order.
        /// </summary>
        [Localizable(false)]
        public IEnumerable<AutoCompleteItem> WeekendKeywords
        {
            get
            {
                return new[]
                {
                    Keyword(replaceText: "1", displayText: Strings.Weekend1, orderText: "01"),
                    Keyword(replaceText: "2", displayText: Strings.Weekend2, orderText: "02"),
                    Keyword(replaceText: "3", displayText: Strings.Weekend3, orderText: "03"),
                    Keyword(replaceText: "4", displayText: Strings.Weekend4, orderText: "04"),
                    Keyword(replaceText: "5", displayText: Strings.Weekend5, orderText: "05"),
                    Keyword(replaceText: "6", displayText: Strings.Weekend6, orderText: "06"),
                    Keyword(replaceText: "7", displayText: Strings.Weekend7, orderText: "07"),
                    Keyword(replaceText: "11", displayText: Strings.Weekend11, orderText: "11"),
                    Keyword(replaceText: "12", displayText: Strings.Weekend12, orderText: "12"),
                    Keyword(replaceText: "13", displayText: Strings.Weekend13, orderText: "13"),
                    Keyword(replaceText: "14", displayText: Strings.Weekend14, orderText: "14"),
                    Keyword(replaceText: "15", displayText: Strings.Weekend15, orderText: "15"),
                    Keyword(replaceText: "16", displayText: Strings.Weekend16, orderText: "16"),
                    Keyword(replaceText: "17", displayText: Strings.Weekend17, orderText: "17")
                };
            }
        }

        /// <summary>
        /// This is the full interval set including time-of-day units; the two date interval lists
        /// below are date-only subsets of it.
        /// </summary>
        public IEnumerable<AutoCompleteItem> TimeIntervalKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.Day),
                    Keyword((int)DaxToken.Week),
                    Keyword((int)DaxToken.Month),
                    Keyword((int)DaxToken.Quarter),
                    Keyword((int)DaxToken.Year),
                    Keyword((int)DaxToken.Minute),
                    Keyword((int)DaxToken.Second),
                    Keyword((int)DaxToken.Hour)
                };
            }
        }

        public IEnumerable<AutoCompleteItem> DateIntervalKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.Day),
                    Keyword((int)DaxToken.Month),
                    Keyword((int)DaxToken.Quarter),
                    Keyword((int)DaxToken.Year)
                };
            }
        }

        public IEnumerable<AutoCompleteItem> DateIntervalKeywordsNoDay
        {
            get
            {
                return new[]
                {                    
                    Keyword((int)DaxToken.Month),
                    Keyword((int)DaxToken.Quarter),
                    Keyword((int)DaxToken.Year)
                };
            }
        }

        /// <summary>
        /// Both tokens have switch cases, so these items carry localized tooltips.
        /// </summary>
        public IEnumerable<AutoCompleteItem> EndBehaviorKeywords
        {
            get
            {
                return new[]
                {
                    Keyword((int)DaxToken.Precise),
                    Keyword((int)DaxToken.Endaligned)
                };
            }
        }

        /// <summary>
        /// Builds items for parameter type names. Each gets the cased keyword as tooltip title, a
        /// localized description and priority 0, and unlisted tokens become plain items through
        /// KeywordRaw.
        /// </summary>
        public AutoCompleteItem ParamSpecKeyword(int daxToken)
        {
            switch (daxToken)
            {
                case (int)DaxToken.Expression:
                {
                    return Keyword((int)DaxToken.Expression, Strings.ParamSpecExpr);
                }
                case (int)DaxToken.Val:
                {
                    return Keyword((int)DaxToken.Val, Strings.ParamSpecVal);
                }
                case (int)DaxToken.Integer:
                {
                    return Keyword((int)DaxToken.Integer, Strings.ParamSpecVariant);
                }
                case (int)DaxToken.Int64:
                {
                    return Keyword((int)DaxToken.Int64, Strings.ParamSpecInt64);
                }
                case (int)DaxToken.Decimal:
                {
                    return Keyword((int)DaxToken.Decimal, Strings.ParamSpecDecimal);
                }
                case (int)DaxToken.Double:
                {
                    return Keyword((int)DaxToken.Double, Strings.ParamSpecDouble);
                }
                case (int)DaxToken.String:
                {
                    return Keyword((int)DaxToken.String, Strings.ParamSpecString);
                }
                case (int)DaxToken.DateTime:
                {
                    return Keyword((int)DaxToken.DateTime, Strings.ParamSpecDateTime);
                }
                case (int)DaxToken.Boolean:
                {
                    return Keyword((int)DaxToken.Boolean, Strings.ParamSpecBoolean);
                }                
                case (int)DaxToken.Numeric:
                {
                    return Keyword((int)DaxToken.Numeric, Strings.ParamSpecNumeric);
                }
                case (int)DaxToken.AnyVal:
                {
                    return Keyword((int)DaxToken.AnyVal, Strings.ParamSpecAnyVal);
                }
                case (int)DaxToken.Scalar:
                {
                    return Keyword((int)DaxToken.Scalar, Strings.ParamSpecScalar);
                }
                case (int)DaxToken.TableType:
                {
                    // TableType is shown and inserted under the Table token's name, not its own.
                    return Keyword((int)DaxToken.Table, Strings.ParamSpecTable);
                }                
                case (int)DaxToken.AnyRef:
                {
                    return Keyword((int)DaxToken.AnyRef, Strings.ParamSpecAnyRef);
                }
                case (int)DaxToken.MeasureRef:
                {
                    return Keyword((int)DaxToken.MeasureRef, Strings.ParamSpecMeasureRef);
                }
                case (int)DaxToken.ColumnRef:
                {
                    return Keyword((int)DaxToken.ColumnRef, Strings.ParamSpecColumnRef);
                }
                case (int)DaxToken.TableRef:
                {
                    return Keyword((int)DaxToken.TableRef, Strings.ParamSpecTableRef);
                }
                case (int)DaxToken.Calendar:
                {
                    return Keyword((int)DaxToken.Calendar, Strings.ParamSpecCalendarRef);
                }
                default:
                {
                    return KeywordRaw(daxToken);
                }                
            }
        }

        /// <summary>
        /// Builds through ParamSpecKeyword and then overwrites Priority. The change touches only
        /// this call's item, because every branch creates a new one.
        /// </summary>
        public AutoCompleteItem ParamSpecKeyword(int keywordTokenType, int priority)
        {
            var item = ParamSpecKeyword(keywordTokenType);
            item.Priority = priority;
            return item;
        }

        /// <summary>
        /// Same pattern for Keyword(int): the given priority replaces whatever the switch chose.
        /// For example, the Table token keeps its snippet and tooltips but takes the given priority
        /// instead of 20.
        /// </summary>
        public AutoCompleteItem Keyword(int keywordTokenType, int priority)
        {
            var item = Keyword(keywordTokenType);
            item.Priority = priority;
            return item;
        }

        /// <summary>
        /// Builds a keyword item whose shown and sort text may differ from the inserted text.
        /// </summary>
        public AutoCompleteItem GetKeywordItem(string text, string replaceText, int priority, int? insertionCaret = null, int? insertionAnchor = null)
        {
            AutoCompleteItem item = new AutoCompleteItem
            {
                DisplayText = text,
                ReplaceText = replaceText,
                OrderText = text,
                ItemType = AutoCompleteItemType.Keyword,
                Priority = priority
            };

            // The two offsets fall back to each other. Passing only insertionCaret -3 sets both
            // caret and anchor to -3, passing both keeps each value, and passing neither leaves
            // the values the new item already holds.
            item.AfterInsertionCaret = insertionCaret ?? insertionAnchor ?? item.AfterInsertionCaret;
            item.AfterInsertionAnchor = insertionAnchor ?? insertionCaret ?? item.AfterInsertionAnchor;

            return item;
        }
    }
}
