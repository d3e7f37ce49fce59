namespace WelriTia.UI.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class DevExpressStrings {
        
        internal static string StringId_DataUpdateTriggerIncreased {
            get {
                return ResourceManager.GetString("StringId_DataUpdateTriggerIncreased", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear.
        /// </summary>
        internal static string StringId_DateEditClear {
            get {
                return ResourceManager.GetString("StringId_DateEditClear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Today.
        /// </summary>
        internal static string StringId_DateEditToday {
            get {
                return ResourceManager.GetString("StringId_DateEditToday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Days.
        /// </summary>
        internal static string StringId_Days {
            get {
                return ResourceManager.GetString("StringId_Days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        internal static string StringId_DefaultBooleanDefault {
            get {
                return ResourceManager.GetString("StringId_DefaultBooleanDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to False.
        /// </summary>
        internal static string StringId_DefaultBooleanFalse {
            get {
                return ResourceManager.GetString("StringId_DefaultBooleanFalse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to True.
        /// </summary>
        internal static string StringId_DefaultBooleanTrue {
            get {
                return ResourceManager.GetString("StringId_DefaultBooleanTrue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add.
        /// </summary>
        internal static string StringId_DXCollectionEditorAddItemButtonText {
            get {
                return ResourceManager.GetString("StringId_DXCollectionEditorAddItemButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string StringId_DXCollectionEditorCancelButtonText {
            get {
                return ResourceManager.GetString("StringId_DXCollectionEditorCancelButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected Item Properties.
        /// </summary>
        internal static string StringId_DXCollectionEditorItemPropertiesGroupCaption {
            get {
                return ResourceManager.GetString("StringId_DXCollectionEditorItemPropertiesGroupCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Members - {0}.
        /// </summary>
        internal static string StringId_DXCollectionEditorItemsListGroupCaptionStringFormat {
            get {
                return ResourceManager.GetString("StringId_DXCollectionEditorItemsListGroupCaptionStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string StringId_DXCollectionEditorOKButtonText {
            get {
                return ResourceManager.GetString("StringId_DXCollectionEditorOKButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current Item Preview.
        /// </summary>
        internal static string StringId_DXCollectionEditorPreviewGroupCaption {
            get {
                return ResourceManager.GetString("StringId_DXCollectionEditorPreviewGroupCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        internal static string StringId_DXCollectionEditorRemoveItemButtonText {
            get {
                return ResourceManager.GetString("StringId_DXCollectionEditorRemoveItemButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add {0}.
        /// </summary>
        internal static string StringId_DXCollectionEditorSomeItemsTypeAddItemButtonStringFormat {
            get {
                return ResourceManager.GetString("StringId_DXCollectionEditorSomeItemsTypeAddItemButtonStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Conditional Formatting.
        /// </summary>
        internal static string StringId_EditFormattingRule {
            get {
                return ResourceManager.GetString("StringId_EditFormattingRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Field List.
        /// </summary>
        internal static string StringId_FieldListName {
            get {
                return ResourceManager.GetString("StringId_FieldListName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date-Time Conditions.
        /// </summary>
        internal static string StringId_FilterAdvancedDateTimeOperatorMenuCaption {
            get {
                return ResourceManager.GetString("StringId_FilterAdvancedDateTimeOperatorMenuCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Average.
        /// </summary>
        internal static string StringId_FilterAggregateAvg {
            get {
                return ResourceManager.GetString("StringId_FilterAggregateAvg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Count.
        /// </summary>
        internal static string StringId_FilterAggregateCount {
            get {
                return ResourceManager.GetString("StringId_FilterAggregateCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exists.
        /// </summary>
        internal static string StringId_FilterAggregateExists {
            get {
                return ResourceManager.GetString("StringId_FilterAggregateExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum.
        /// </summary>
        internal static string StringId_FilterAggregateMax {
            get {
                return ResourceManager.GetString("StringId_FilterAggregateMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum.
        /// </summary>
        internal static string StringId_FilterAggregateMin {
            get {
                return ResourceManager.GetString("StringId_FilterAggregateMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sum.
        /// </summary>
        internal static string StringId_FilterAggregateSum {
            get {
                return ResourceManager.GetString("StringId_FilterAggregateSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Any of.
        /// </summary>
        internal static string StringId_FilterClauseAnyOf {
            get {
                return ResourceManager.GetString("StringId_FilterClauseAnyOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Begins with.
        /// </summary>
        internal static string StringId_FilterClauseBeginsWith {
            get {
                return ResourceManager.GetString("StringId_FilterClauseBeginsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Between {#1} and {#2}.
        /// </summary>
        internal static string StringId_FilterClauseBetween {
            get {
                return ResourceManager.GetString("StringId_FilterClauseBetween", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Between {#1} and {#2}.
        /// </summary>
        internal static string StringId_FilterClauseBetweenAnd {
            get {
                return ResourceManager.GetString("StringId_FilterClauseBetweenAnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bottom {#} %.
        /// </summary>
        internal static string StringId_FilterClauseBottomPercent {
            get {
                return ResourceManager.GetString("StringId_FilterClauseBottomPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Color Scale.
        /// </summary>
        internal static string StringId_FilterClauseColorScale {
            get {
                return ResourceManager.GetString("StringId_FilterClauseColorScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contains.
        /// </summary>
        internal static string StringId_FilterClauseContains {
            get {
                return ResourceManager.GetString("StringId_FilterClauseContains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Does not contain.
        /// </summary>
        internal static string StringId_FilterClauseDoesNotContain {
            get {
                return ResourceManager.GetString("StringId_FilterClauseDoesNotContain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Does not equal.
        /// </summary>
        internal static string StringId_FilterClauseDoesNotEqual {
            get {
                return ResourceManager.GetString("StringId_FilterClauseDoesNotEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ends with.
        /// </summary>
        internal static string StringId_FilterClauseEndsWith {
            get {
                return ResourceManager.GetString("StringId_FilterClauseEndsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Equals.
        /// </summary>
        internal static string StringId_FilterClauseEquals {
            get {
                return ResourceManager.GetString("StringId_FilterClauseEquals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expression.
        /// </summary>
        internal static string StringId_FilterClauseExpression {
            get {
                return ResourceManager.GetString("StringId_FilterClauseExpression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Greater than.
        /// </summary>
        internal static string StringId_FilterClauseGreater {
            get {
                return ResourceManager.GetString("StringId_FilterClauseGreater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Greater than or equal to.
        /// </summary>
        internal static string StringId_FilterClauseGreaterOrEqual {
            get {
                return ResourceManager.GetString("StringId_FilterClauseGreaterOrEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Icon Set.
        /// </summary>
        internal static string StringId_FilterClauseIconSet {
            get {
                return ResourceManager.GetString("StringId_FilterClauseIconSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In date range.
        /// </summary>
        internal static string StringId_FilterClauseInDateRange {
            get {
                return ResourceManager.GetString("StringId_FilterClauseInDateRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In range.
        /// </summary>
        internal static string StringId_FilterClauseInRange {
            get {
                return ResourceManager.GetString("StringId_FilterClauseInRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From {#}.
        /// </summary>
        internal static string StringId_FilterClauseInRangeFrom {
            get {
                return ResourceManager.GetString("StringId_FilterClauseInRangeFrom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To {#}.
        /// </summary>
        internal static string StringId_FilterClauseInRangeTo {
            get {
                return ResourceManager.GetString("StringId_FilterClauseInRangeTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In time range.
        /// </summary>
        internal static string StringId_FilterClauseInTimeRange {
            get {
                return ResourceManager.GetString("StringId_FilterClauseInTimeRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is not null.
        /// </summary>
        internal static string StringId_FilterClauseIsNotNull {
            get {
                return ResourceManager.GetString("StringId_FilterClauseIsNotNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is not null or empty.
        /// </summary>
        internal static string StringId_FilterClauseIsNotNullOrEmpty {
            get {
                return ResourceManager.GetString("StringId_FilterClauseIsNotNullOrEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is null.
        /// </summary>
        internal static string StringId_FilterClauseIsNull {
            get {
                return ResourceManager.GetString("StringId_FilterClauseIsNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Is null or empty.
        /// </summary>
        internal static string StringId_FilterClauseIsNullOrEmpty {
            get {
                return ResourceManager.GetString("StringId_FilterClauseIsNullOrEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Less than.
        /// </summary>
        internal static string StringId_FilterClauseLess {
            get {
                return ResourceManager.GetString("StringId_FilterClauseLess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Less than or equal to.
        /// </summary>
        internal static string StringId_FilterClauseLessOrEqual {
            get {
                return ResourceManager.GetString("StringId_FilterClauseLessOrEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Like.
        /// </summary>
        internal static string StringId_FilterClauseLike {
            get {
                return ResourceManager.GetString("StringId_FilterClauseLike", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None of.
        /// </summary>
        internal static string StringId_FilterClauseNoneOf {
            get {
                return ResourceManager.GetString("StringId_FilterClauseNoneOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not between {#1} and {#2}.
        /// </summary>
        internal static string StringId_FilterClauseNotBetween {
            get {
                return ResourceManager.GetString("StringId_FilterClauseNotBetween", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not in date range.
        /// </summary>
        internal static string StringId_FilterClauseNotInDateRange {
            get {
                return ResourceManager.GetString("StringId_FilterClauseNotInDateRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not in range.
        /// </summary>
        internal static string StringId_FilterClauseNotInRange {
            get {
                return ResourceManager.GetString("StringId_FilterClauseNotInRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not like.
        /// </summary>
        internal static string StringId_FilterClauseNotLike {
            get {
                return ResourceManager.GetString("StringId_FilterClauseNotLike", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Out of time range.
        /// </summary>
        internal static string StringId_FilterClauseOutOfTimeRange {
            get {
                return ResourceManager.GetString("StringId_FilterClauseOutOfTimeRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Top {#} %.
        /// </summary>
        internal static string StringId_FilterClauseTopPercent {
            get {
                return ResourceManager.GetString("StringId_FilterClauseTopPercent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;{0}&apos; is not a valid expression.
        /// </summary>
        internal static string StringId_FilterCriteriaInvalidExpression {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaInvalidExpression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;{0}&apos; is not a valid expression.
        ///{1}.
        /// </summary>
        internal static string StringId_FilterCriteriaInvalidExpressionEx {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaInvalidExpressionEx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [{0}] Between({1}, {2}).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBetween {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBetween", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [{0}] &amp; [{1}].
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBinaryOperatorBitwiseAnd {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBinaryOperatorBitwiseAnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [{0}] | [{1}].
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBinaryOperatorBitwiseOr {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBinaryOperatorBitwiseOr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [{0}] ^ [{1}].
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBinaryOperatorBitwiseXor {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBinaryOperatorBitwiseXor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ([{0}] / [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBinaryOperatorDivide {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBinaryOperatorDivide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [{0}] = [{1}].
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBinaryOperatorEqual {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBinaryOperatorEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [{0}] &gt; [{1}].
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBinaryOperatorGreater {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBinaryOperatorGreater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [{0}] &gt;= [{1}].
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBinaryOperatorGreaterOrEqual {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBinaryOperatorGreaterOrEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [{0}] &lt; [{1}].
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBinaryOperatorLess {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBinaryOperatorLess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [{0}] &lt;= [{1}].
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBinaryOperatorLessOrEqual {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBinaryOperatorLessOrEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [{0}] Like [{1}].
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBinaryOperatorLike {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBinaryOperatorLike", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ([{0}] - [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBinaryOperatorMinus {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBinaryOperatorMinus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ([{0}] % [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBinaryOperatorModulo {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBinaryOperatorModulo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ([{0}] * [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBinaryOperatorMultiply {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBinaryOperatorMultiply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [{0}] &lt;&gt; [{1}].
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBinaryOperatorNotEqual {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBinaryOperatorNotEqual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ([{0}] + [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringBinaryOperatorPlus {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringBinaryOperatorPlus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Abs([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAbs {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAbs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Acos([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAcos {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAcos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AddDays([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAddDays {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAddDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AddHours([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAddHours {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAddHours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AddMilliSeconds([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAddMilliSeconds {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAddMilliSeconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AddMinutes([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAddMinutes {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAddMinutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AddMonths([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAddMonths {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAddMonths", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AddSeconds([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAddSeconds {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAddSeconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AddTicks([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAddTicks {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAddTicks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AddTimeSpan([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAddTimeSpan {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAddTimeSpan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AddYears([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAddYears {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAddYears", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AfterMidday([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAfterMidday {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAfterMidday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ascii([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAscii {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAscii", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Asin([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAsin {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAsin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Atn([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAtn {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Atn2([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionAtn2 {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionAtn2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BeforeMidday([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionBeforeMidday {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionBeforeMidday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BigMul([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionBigMul {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionBigMul", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ceiling([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionCeiling {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionCeiling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Char([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionChar {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionChar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CharIndex([{0}], [{1}], [{2}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionCharIndex {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionCharIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Concat.
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionConcat {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionConcat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contains([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionContains {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionContains", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cos([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionCos {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionCos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cosh([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionCosh {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionCosh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [{0}]([{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionCustom {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to [{0}]().
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionCustomNonDeterministic {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionCustomNonDeterministic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DateDiffDay([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionDateDiffDay {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionDateDiffDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DateDiffHour([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionDateDiffHour {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionDateDiffHour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DateDiffMilliSecond([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionDateDiffMilliSecond {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionDateDiffMilliSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DateDiffMinute([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionDateDiffMinute {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionDateDiffMinute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DateDiffMonth([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionDateDiffMonth {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionDateDiffMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DateDiffSecond([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionDateDiffSecond {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionDateDiffSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DateDiffTick([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionDateDiffTick {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionDateDiffTick", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DateDiffYear([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionDateDiffYear {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionDateDiffYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DateOnlyFromParts([{0}], [{1}], [{2}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionDateOnlyFromParts {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionDateOnlyFromParts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DateTimeFromParts([{0}], [{1}], [{2}], [{3}], [{4}], [{5}], [{6}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionDateTimeFromParts {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionDateTimeFromParts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EndsWith([{0}], [{1}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionEndsWith {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionEndsWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exp([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionExp {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionExp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Floor([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionFloor {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionFloor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GetDate([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionGetDate {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionGetDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GetDay([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionGetDay {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionGetDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GetDayOfWeek([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionGetDayOfWeek {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionGetDayOfWeek", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GetDayOfYear([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionGetDayOfYear {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionGetDayOfYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GetHour([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionGetHour {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionGetHour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GetMilliSecond([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionGetMilliSecond {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionGetMilliSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GetMinute([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionGetMinute {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionGetMinute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GetMonth([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionGetMonth {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionGetMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GetSecond([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionGetSecond {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionGetSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GetTime([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionGetTime {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionGetTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GetTimeOfDay([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionGetTimeOfDay {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionGetTimeOfDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GetYear([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionGetYear {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionGetYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Iif([{0}], [{1}], [{2}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIif {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIif", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to InDateRange([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionInDateRange {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionInDateRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to InRange([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionInRange {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionInRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert([{0}], [{1}], [{2}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionInsert {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionInsert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to InTimeRange([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionInTimeRange {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionInTimeRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsAfternoon([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsAfternoon {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsAfternoon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsApril([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsApril {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsApril", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsAugust([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsAugust {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsAugust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsDecember([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsDecember {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsDecember", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsEvening([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsEvening {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsEvening", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsFebruary([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsFebruary {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsFebruary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsFreeTime([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsFreeTime {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsFreeTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsJanuary([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsJanuary {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsJanuary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsJuly([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsJuly {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsJuly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsJune([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsJune {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsJune", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsLastHour([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsLastHour {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsLastHour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsLastMonth([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsLastMonth {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsLastMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsLastYear([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsLastYear {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsLastYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsLunchTime([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsLunchTime {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsLunchTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsMarch([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsMarch {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsMarch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsMay([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsMay {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsMay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsMorning([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsMorning {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsMorning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsNextHour([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsNextHour {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsNextHour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsNextMonth([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsNextMonth {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsNextMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsNextYear([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsNextYear {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsNextYear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsNight([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsNight {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsNight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsNovember([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsNovember {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsNovember", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsNull([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsNull {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsNullOrEmpty([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsNullOrEmpty {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsNullOrEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsOctober([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsOctober {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsOctober", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IsOutlookIntervalBeyondThisYear([{0}]).
        /// </summary>
        internal static string StringId_FilterCriteriaToStringFunctionIsOutlookIntervalBeyondThisYear {
            get {
                return ResourceManager.GetString("StringId_FilterCriteriaToStringFunctionIsOutlookIntervalBeyondThisYear", resourceCulture);
            }
        }
    }
}
