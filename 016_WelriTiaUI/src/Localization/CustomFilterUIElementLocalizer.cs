/*
 * Supplies the text that the DevExpress filtering UI shows for its filter categories, operators,
 * date and time periods, null-value prompts, radio items and buttons, taking each string from the
 * application's Resources.DevExpressStrings members. One override maps a
 * FilterUIElementLocalizerStringId to a single resource member through a switch. Any id that has
 * no case, and the two common-category ids that are listed on purpose, get the base
 * FilterUIElementLocalizer wording. The class holds no state, so each call depends only on the id
 * it is given and on what the resource member returns. Many ids share a resource member, so
 * changing one resource string can change text in several places in the filter UI.
 */
using DevExpress.Utils.Filtering.Internal;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraPivotGrid.Localization;

namespace WelriTia.UI.Localization
{
    /// <summary>
    /// Subclass of the DevExpress filter UI localizer that only overrides the string lookup. It
    /// declares no fields and no constructor, so every instance behaves the same and keeps nothing
    /// between calls. With no access modifier, the class is internal to its assembly.
    /// </summary>
    class CustomFilterUIElementLocalizer : FilterUIElementLocalizer
    {
        /// <summary>
        /// Returns the text for one filter UI element id. The result is whatever the matched
        /// Resources.DevExpressStrings member returns, with no formatting, trimming or caching
        /// here. An id with no case reaches the default branch and gets the base class text. To
        /// override one more id, add a case for it. Removing a case brings back the base wording
        /// for that id without any other change.
        /// </summary>
        public override string GetLocalizedString(FilterUIElementLocalizerStringId id)
        {
            // The switch is on an enum, so C# rejects two case labels with the same constant
            // value. Each id can therefore be mapped only once, and a second mapping for an id
            // that is already listed will not compile. Because every case returns at once, the
            // order of the cases has no effect on any result. The region markers around the cases
            // are only for the editor.
            switch (id)
            {
                #region #CustomFilterUIStrings
                // Category ids come in name and description pairs: the name is the short caption
                // and the description is the longer text beside it. The numeric, date-time and
                // text categories each read their own Name and Description resource members.
                case FilterUIElementLocalizerStringId.NumericFilterCategoryName:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFiltersNumericName;

                case FilterUIElementLocalizerStringId.NumericFilterCategoryDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFiltersNumericDescription;

                case FilterUIElementLocalizerStringId.DateTimeFilterCategoryName:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFiltersDateTimeName;

                case FilterUIElementLocalizerStringId.DateTimeFilterCategoryDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFiltersDateTimeDescription;

                // The TimeSpan category id reads the Duration pair of resources, so its caption
                // and description come from the members named for durations rather than for time
                // spans.
                case FilterUIElementLocalizerStringId.TimeSpanFilterCategoryName:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFiltersDurationName;

                case FilterUIElementLocalizerStringId.TimeSpanFilterCategoryDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFiltersDurationDescription;

                // The DateTimeOnly category reads the Time resource pair, not the DateTime pair
                // used by the DateTimeFilterCategory case above. That keeps the time-only category
                // apart from the full date-time category.
                case FilterUIElementLocalizerStringId.DateTimeOnlyFilterCategoryName:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFiltersTimeName;

                case FilterUIElementLocalizerStringId.DateTimeOnlyFilterCategoryDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFiltersTimeDescription;

                case FilterUIElementLocalizerStringId.TextFilterCategoryName:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFiltersTextName;

                case FilterUIElementLocalizerStringId.TextFilterCategoryDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFiltersTextDescription;

                case FilterUIElementLocalizerStringId.TimeFilterCategoryName:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFiltersDurationName;

                case FilterUIElementLocalizerStringId.TimeFilterCategoryDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFiltersDurationDescription;

                // Both common-category ids return the base class text, just as the default branch
                // would. Listing them makes it plain that these two keep the DevExpress wording.
                // Deleting the two cases would not change their output.
                case FilterUIElementLocalizerStringId.CommonFilterCategoryName:
                    return base.GetLocalizedString(id);

                case FilterUIElementLocalizerStringId.CommonFilterCategoryDescription:
                    return base.GetLocalizedString(id);

                // For operators, the caption usually reuses an existing filter-clause string
                // (StringId_FilterClause members), while the description comes from a
                // FilterUI_CustomUIFilter Description member. For Equals and DoesNotEqual, the
                // caption and description therefore come from two different groups of resources,
                // and editing one group leaves the other unchanged.
                case FilterUIElementLocalizerStringId.StringIdEquals:
                    return Resources.DevExpressStrings.StringId_FilterClauseEquals;

                case FilterUIElementLocalizerStringId.StringIdEqualsDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterEqualsDescription;

                case FilterUIElementLocalizerStringId.StringIdDoesNotEqual:
                    return Resources.DevExpressStrings.StringId_FilterClauseDoesNotEqual;

                case FilterUIElementLocalizerStringId.StringIdDoesNotEqualDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterDoesNotEqualDescription;

                // The between caption reuses the criteria-to-string Between member. The
                // FilterUI_CustomUIFilterBetweenDescription member returned on the next case is
                // also returned for the numeric and date between description ids further down, so
                // one edit to that resource changes all three descriptions.
                case FilterUIElementLocalizerStringId.StringIdIsBetween:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringBetween;

                case FilterUIElementLocalizerStringId.StringIdIsBetweenDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterBetweenDescription;

                // The null checks follow the same split as Equals: the IsNull and IsNotNull
                // captions are filter-clause strings, and each has its own custom description
                // member.
                case FilterUIElementLocalizerStringId.StringIdIsNull:
                    return Resources.DevExpressStrings.StringId_FilterClauseIsNull;

                case FilterUIElementLocalizerStringId.StringIdIsNullDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterIsNullDescription;

                case FilterUIElementLocalizerStringId.StringIdIsNotNull:
                    return Resources.DevExpressStrings.StringId_FilterClauseIsNotNull;

                case FilterUIElementLocalizerStringId.StringIdIsNotNullDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterIsNotNullDescription;

                // The greater-than and less-than captions come from the conditional-formatting
                // menu item strings (FormatRuleMenuItem members). The or-equal forms come from the
                // ManageRuleCellValue members. Changing those formatting strings therefore also
                // changes these operator captions.
                case FilterUIElementLocalizerStringId.StringIdGreaterThan:
                    return Resources.DevExpressStrings.StringId_FormatRuleMenuItemGreaterThan;

                case FilterUIElementLocalizerStringId.StringIdGreaterThanDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterGreaterThanDescription;

                // The or-equal caption is read from a conditional-formatting rule member, while
                // its description is a FilterUI custom description member of its own.
                case FilterUIElementLocalizerStringId.StringIdGreaterThanOrEqual:
                    return Resources.DevExpressStrings.StringId_ManageRuleCellValueGreaterThanOrEqualTo;

                case FilterUIElementLocalizerStringId.StringIdGreaterThanOrEqualDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterGreaterThanOrEqualToDescription;

                case FilterUIElementLocalizerStringId.StringIdLessThan:
                    return Resources.DevExpressStrings.StringId_FormatRuleMenuItemLessThan;

                case FilterUIElementLocalizerStringId.StringIdLessThanDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterLessThanDescription;

                case FilterUIElementLocalizerStringId.StringIdLessThanOrEqual:
                    return Resources.DevExpressStrings.StringId_ManageRuleCellValueLessThanOrEqualTo;

                case FilterUIElementLocalizerStringId.StringIdLessThanOrEqualDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterLessThanOrEqualToDescription;

                // TopN and BottomN each read their own Name and Description members, so the
                // caption and the longer text can be edited separately.
                case FilterUIElementLocalizerStringId.StringIdTopN:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterTopNName;

                case FilterUIElementLocalizerStringId.StringIdTopNDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterTopNDescription;

                case FilterUIElementLocalizerStringId.StringIdBottomN:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterBottomNName;

                case FilterUIElementLocalizerStringId.StringIdBottomNDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterBottomNDescription;

                // The qualifier that counts items takes its caption from the grid group-summary
                // editor's items-tab caption, so renaming that tab also renames this qualifier.
                // The percent qualifier below has a dedicated SequenceQualifierPercents name and
                // description instead.
                case FilterUIElementLocalizerStringId.FilterCriteriaToStringFunctionTopNItems:
                    return Resources.DevExpressStrings.GridStringId_GroupSummaryEditorFormItemsTabCaption;

                case FilterUIElementLocalizerStringId.FilterCriteriaToStringFunctionTopNItemsDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterSequenceQualifierItemsDescription;

                case FilterUIElementLocalizerStringId.FilterCriteriaToStringFunctionTopNPercents:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterSequenceQualifierPercentsName;

                case FilterUIElementLocalizerStringId.FilterCriteriaToStringFunctionTopNPercentsDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterSequenceQualifierPercentsDescription;

                // The above-average and below-average captions come from the
                // conditional-formatting menu items, like greater-than and less-than. Their
                // descriptions are separate FilterUI members.
                case FilterUIElementLocalizerStringId.StringIdAboveAverage:
                    return Resources.DevExpressStrings.StringId_FormatRuleMenuItemAboveAverage;

                case FilterUIElementLocalizerStringId.StringIdAboveAverageDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterAboveAverageDescription;

                case FilterUIElementLocalizerStringId.StringIdBelowAverage:
                    return Resources.DevExpressStrings.StringId_FormatRuleMenuItemBelowAverage;

                case FilterUIElementLocalizerStringId.StringIdBelowAverageDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterBelowAverageDescription;

                // The numeric and date between description ids both return the same member as
                // StringIdIsBetweenDescription, so all three between variants show one identical
                // description.
                case FilterUIElementLocalizerStringId.StringIdNumericBetweenDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterBetweenDescription;

                case FilterUIElementLocalizerStringId.StringIdDateBetweenDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterBetweenDescription;

                // Text operators follow the caption and description split: the begins-with,
                // ends-with and contains captions are filter-clause strings, and each description
                // is a FilterUI custom member.
                case FilterUIElementLocalizerStringId.StringIdBeginsWith:
                    return Resources.DevExpressStrings.StringId_FilterClauseBeginsWith;

                case FilterUIElementLocalizerStringId.StringIdBeginsWithDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterBeginsWithDescription;

                case FilterUIElementLocalizerStringId.StringIdEndsWith:
                    return Resources.DevExpressStrings.StringId_FilterClauseEndsWith;

                case FilterUIElementLocalizerStringId.StringIdEndsWithDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterEndsWithDescription;

                // These two members are also returned near the end for StringIdDoesNotBeginsWith
                // and its description. The two spellings are distinct enum values, because the
                // switch would not compile otherwise, so each spelling needs its own case to get
                // this text. If one of the pair is removed, that spelling falls back to the base
                // wording.
                case FilterUIElementLocalizerStringId.StringIdDoesNotBeginWith:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterDoesNotBeginsWithName;

                case FilterUIElementLocalizerStringId.StringIdDoesNotBeginWithDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterDoesNotBeginsWithDescription;

                // The does-not-end-with id shares its two resource members with
                // StringIdDoesNotEndsWith near the end, in the same way that the begins-with
                // spellings share theirs.
                case FilterUIElementLocalizerStringId.StringIdDoesNotEndWith:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterDoesNotEndsWithName;

                case FilterUIElementLocalizerStringId.StringIdDoesNotEndWithDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterDoesNotEndsWithDescription;

                case FilterUIElementLocalizerStringId.StringIdContains:
                    return Resources.DevExpressStrings.StringId_FilterClauseContains;

                case FilterUIElementLocalizerStringId.StringIdContainsDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterContainsDescription;

                // The does-not-contain caption is a filter-clause string, with its own description
                // member on the case below.
                case FilterUIElementLocalizerStringId.StringIdDoesNotContain:
                    return Resources.DevExpressStrings.StringId_FilterClauseDoesNotContain;

                case FilterUIElementLocalizerStringId.StringIdDoesNotContainDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterDoesNotContainDescription;

                // The blank caption reuses the IsNullOrEmpty filter-clause string, so wherever the
                // blank check appears it reads the same as that clause.
                case FilterUIElementLocalizerStringId.StringIdIsBlank:
                    return Resources.DevExpressStrings.StringId_FilterClauseIsNullOrEmpty;

                case FilterUIElementLocalizerStringId.StringIdIsBlankDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterIsBlankDescription;

                case FilterUIElementLocalizerStringId.StringIdIsNotBlank:
                    return Resources.DevExpressStrings.StringId_FilterClauseIsNotNullOrEmpty;

                case FilterUIElementLocalizerStringId.StringIdIsNotBlankDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterIsNotNullDescription;

                // Like and NotLike use their filter-clause captions, and each has its own
                // description member.
                case FilterUIElementLocalizerStringId.StringIdLike:
                    return Resources.DevExpressStrings.StringId_FilterClauseLike;

                case FilterUIElementLocalizerStringId.StringIdLikeDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterLikeDescription;

                case FilterUIElementLocalizerStringId.StringIdNotLike:
                    return Resources.DevExpressStrings.StringId_FilterClauseNotLike;

                case FilterUIElementLocalizerStringId.StringIdNotLikeDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterNotLikeDescription;

                // The same-day caption reuses the criteria-to-string IsSameDay function text, and
                // its description is a separate FilterUI member.
                case FilterUIElementLocalizerStringId.StringIdIsSameDayAs:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionIsSameDay;

                case FilterUIElementLocalizerStringId.StringIdIsSameDayAsDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterIsSameDayDescription;

                // Before and after each have a dedicated FilterUI name and description, unlike the
                // comparison operators, which borrow formatting strings.
                case FilterUIElementLocalizerStringId.StringIdIsBefore:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterBeforeName;

                case FilterUIElementLocalizerStringId.StringIdIsBeforeDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterBeforeDescription;

                case FilterUIElementLocalizerStringId.StringIdIsAfter:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterAfterName;

                case FilterUIElementLocalizerStringId.StringIdIsAfterDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterAfterDescription;

                // The InDateRangeName member serves both the in-range caption and its description.
                // It is also the description for StringIdIsInCustomDateRange further down, so this
                // one resource string appears in three places.
                case FilterUIElementLocalizerStringId.StringIdIsInRange:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterInDateRangeName;

                case FilterUIElementLocalizerStringId.StringIdIsInRangeDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterInDateRangeName;

                // From here through the last-year cases, each relative-period id returns the same
                // member for its caption and for its description. The description slot therefore
                // shows the short caption text. Editing one of these members changes both slots at
                // once.
                case FilterUIElementLocalizerStringId.StringIdIsTomorrow:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeTomorrow;

                case FilterUIElementLocalizerStringId.StringIdIsTomorrowDescription:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeTomorrow;

                // Today borrows the date editor's Today string rather than a criteria function
                // string like its neighbours. A change to the date editor's button text would
                // therefore show up here too.
                case FilterUIElementLocalizerStringId.StringIdIsToday:
                    return Resources.DevExpressStrings.StringId_DateEditToday;

                case FilterUIElementLocalizerStringId.StringIdIsTodayDescription:
                    return Resources.DevExpressStrings.StringId_DateEditToday;

                case FilterUIElementLocalizerStringId.StringIdIsYesterday:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeYesterday;

                case FilterUIElementLocalizerStringId.StringIdIsYesterdayDescription:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeYesterday;

                // The week ids read the LocalDateTime NextWeek, ThisWeek and LastWeek function
                // texts, with the caption and description sharing one member for each id.
                case FilterUIElementLocalizerStringId.StringIdIsNextWeek:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeNextWeek;

                case FilterUIElementLocalizerStringId.StringIdIsNextWeekDescription:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeNextWeek;

                case FilterUIElementLocalizerStringId.StringIdIsThisWeek:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeThisWeek;

                case FilterUIElementLocalizerStringId.StringIdIsThisWeekDescription:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeThisWeek;

                case FilterUIElementLocalizerStringId.StringIdIsLastWeek:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeLastWeek;

                case FilterUIElementLocalizerStringId.StringIdIsLastWeekDescription:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeLastWeek;

                // The month ids follow the same pattern as the week ids, using the LocalDateTime
                // month function texts for both slots.
                case FilterUIElementLocalizerStringId.StringIdIsNextMonth:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeNextMonth;

                case FilterUIElementLocalizerStringId.StringIdIsNextMonthDescription:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeNextMonth;

                case FilterUIElementLocalizerStringId.StringIdIsThisMonth:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeThisMonth;

                case FilterUIElementLocalizerStringId.StringIdIsThisMonthDescription:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeThisMonth;

                case FilterUIElementLocalizerStringId.StringIdIsLastMonth:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeLastMonth;

                case FilterUIElementLocalizerStringId.StringIdIsLastMonthDescription:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeLastMonth;

                // The quarter ids have no criteria-function text to reuse here, so they read
                // FilterUI Name members. Each Name member serves both the caption and the
                // description.
                case FilterUIElementLocalizerStringId.StringIdIsNextQuarter:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterNextQuarterName;

                case FilterUIElementLocalizerStringId.StringIdIsNextQuarterDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterNextQuarterName;

                case FilterUIElementLocalizerStringId.StringIdIsThisQuarter:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterThisQuarterName;

                case FilterUIElementLocalizerStringId.StringIdIsThisQuarterDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterThisQuarterName;

                case FilterUIElementLocalizerStringId.StringIdIsLastQuarter:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterLastQuarterName;

                case FilterUIElementLocalizerStringId.StringIdIsLastQuarterDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterLastQuarterName;

                // The year ids go back to the LocalDateTime function texts, again with one member
                // for both slots.
                case FilterUIElementLocalizerStringId.StringIdIsNextYear:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeNextYear;

                case FilterUIElementLocalizerStringId.StringIdIsNextYearDescription:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeNextYear;

                case FilterUIElementLocalizerStringId.StringIdIsThisYear:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeThisYear;

                case FilterUIElementLocalizerStringId.StringIdIsThisYearDescription:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeThisYear;

                case FilterUIElementLocalizerStringId.StringIdIsLastYear:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeLastYear;

                case FilterUIElementLocalizerStringId.StringIdIsLastYearDescription:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionLocalDateTimeLastYear;

                // The earlier-than-midday and later-than-midday captions reuse the BeforeMidday
                // and AfterMidday criteria function texts. Their descriptions are separate
                // FilterUI members.
                case FilterUIElementLocalizerStringId.StringIdIsEarlierThanMidday:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionBeforeMidday;

                case FilterUIElementLocalizerStringId.StringIdIsEarlierThanMiddayDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterBeforeMiddayDescription;

                case FilterUIElementLocalizerStringId.StringIdIsLaterThanMidday:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionAfterMidday;

                case FilterUIElementLocalizerStringId.StringIdIsLaterThanMiddayDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterAfterMiddayDescription;

                // The hour ids (last, this and next hour) each have their own Name and Description
                // members, so caption and description can be edited separately.
                case FilterUIElementLocalizerStringId.StringIdIsLastHour:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterLastHourName;

                case FilterUIElementLocalizerStringId.StringIdIsLastHourDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterLastHourDescription;

                case FilterUIElementLocalizerStringId.StringIdIsThisHour:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterThisHourName;

                case FilterUIElementLocalizerStringId.StringIdIsThisHourDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterThisHourDescription;

                case FilterUIElementLocalizerStringId.StringIdIsNextHour:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterNextHourName;

                case FilterUIElementLocalizerStringId.StringIdIsNextHourDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterNextHourDescription;

                // The parts of the day, morning, afternoon, evening and night, each read a
                // dedicated name and description pair.
                case FilterUIElementLocalizerStringId.StringIdMorning:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterMorningName;

                case FilterUIElementLocalizerStringId.StringIdMorningDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterMorningDescription;

                case FilterUIElementLocalizerStringId.StringIdAfternoon:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterAfternoonName;

                case FilterUIElementLocalizerStringId.StringIdAfternoonDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterAfternoonDescription;

                case FilterUIElementLocalizerStringId.StringIdEvening:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterEveningName;

                case FilterUIElementLocalizerStringId.StringIdEveningDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterEveningDescription;

                case FilterUIElementLocalizerStringId.StringIdNight:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterNightName;

                case FilterUIElementLocalizerStringId.StringIdNightDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterNightDescription;

                // The work-time, free-time and lunch-time periods follow the same name and
                // description pattern as the parts of the day.
                case FilterUIElementLocalizerStringId.StringIdWorkTime:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterWorkTimeName;

                case FilterUIElementLocalizerStringId.StringIdWorkTimeDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterWorkTimeDescription;

                case FilterUIElementLocalizerStringId.StringIdFreeTime:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterFreeTimeName;

                case FilterUIElementLocalizerStringId.StringIdFreeTimeDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterFreeTimeDescription;

                case FilterUIElementLocalizerStringId.StringIdLunchTime:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterLunchTimeName;

                case FilterUIElementLocalizerStringId.StringIdLunchTimeDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterLunchTimeDescription;

                // Year-to-date has its own pair of resources and does not reuse the relative year
                // strings above.
                case FilterUIElementLocalizerStringId.StringIdIsYearToDate:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterYearToDateName;

                case FilterUIElementLocalizerStringId.StringIdIsYearToDateDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterYearToDateDescription;

                // The date-periods and time-periods ids name groups of period filters, and each
                // group has a separate caption and description.
                case FilterUIElementLocalizerStringId.StringIdDatePeriods:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterDatePeriodsName;

                case FilterUIElementLocalizerStringId.StringIdDatePeriodsDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterDatePeriodsDescription;

                case FilterUIElementLocalizerStringId.StringIdTimePeriods:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterTimePeriodsName;

                case FilterUIElementLocalizerStringId.StringIdTimePeriodsDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterTimePeriodsDescription;

                // The custom date range takes its caption from AllDatesInThePeriodName but its
                // description from InDateRangeName. That description is the same text shown for
                // StringIdIsInRange.
                case FilterUIElementLocalizerStringId.StringIdIsInCustomDateRange:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterAllDatesInThePeriodName;

                case FilterUIElementLocalizerStringId.StringIdIsInCustomDateRangeDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterInDateRangeName;

                // Quarter1 to Quarter4 each read a separate Name and Description member. This
                // differs from the relative quarter ids above, which use one member for both
                // slots.
                case FilterUIElementLocalizerStringId.StringIdQuarter1:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterQuarter1Name;

                case FilterUIElementLocalizerStringId.StringIdQuarter1Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterQuarter1Description;

                case FilterUIElementLocalizerStringId.StringIdQuarter2:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterQuarter2Name;

                case FilterUIElementLocalizerStringId.StringIdQuarter2Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterQuarter2Description;

                case FilterUIElementLocalizerStringId.StringIdQuarter3:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterQuarter3Name;

                case FilterUIElementLocalizerStringId.StringIdQuarter3Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterQuarter3Description;

                case FilterUIElementLocalizerStringId.StringIdQuarter4:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterQuarter4Name;

                case FilterUIElementLocalizerStringId.StringIdQuarter4Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterQuarter4Description;

                // StringIdMonth1 to StringIdMonth12 map in order to the January to December Name
                // members. For example, StringIdMonth3 returns FilterUI_CustomUIFilterMarchName.
                // Each month returns its Name member for both the caption and the description.
                case FilterUIElementLocalizerStringId.StringIdMonth1:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterJanuaryName;

                case FilterUIElementLocalizerStringId.StringIdMonth1Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterJanuaryName;

                case FilterUIElementLocalizerStringId.StringIdMonth2:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterFebruaryName;

                case FilterUIElementLocalizerStringId.StringIdMonth2Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterFebruaryName;

                case FilterUIElementLocalizerStringId.StringIdMonth3:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterMarchName;

                case FilterUIElementLocalizerStringId.StringIdMonth3Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterMarchName;

                case FilterUIElementLocalizerStringId.StringIdMonth4:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterAprilName;

                case FilterUIElementLocalizerStringId.StringIdMonth4Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterAprilName;

                case FilterUIElementLocalizerStringId.StringIdMonth5:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterMayName;

                case FilterUIElementLocalizerStringId.StringIdMonth5Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterMayName;

                case FilterUIElementLocalizerStringId.StringIdMonth6:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterJuneName;

                case FilterUIElementLocalizerStringId.StringIdMonth6Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterJuneName;

                case FilterUIElementLocalizerStringId.StringIdMonth7:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterJulyName;

                case FilterUIElementLocalizerStringId.StringIdMonth7Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterJulyName;

                case FilterUIElementLocalizerStringId.StringIdMonth8:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterAugustName;

                case FilterUIElementLocalizerStringId.StringIdMonth8Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterAugustName;

                case FilterUIElementLocalizerStringId.StringIdMonth9:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterSeptemberName;

                case FilterUIElementLocalizerStringId.StringIdMonth9Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterSeptemberName;

                case FilterUIElementLocalizerStringId.StringIdMonth10:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterOctoberName;

                case FilterUIElementLocalizerStringId.StringIdMonth10Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterOctoberName;

                case FilterUIElementLocalizerStringId.StringIdMonth11:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterNovemberName;

                case FilterUIElementLocalizerStringId.StringIdMonth11Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterNovemberName;

                case FilterUIElementLocalizerStringId.StringIdMonth12:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterDecemberName;

                case FilterUIElementLocalizerStringId.StringIdMonth12Description:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterDecemberName;

                // The equal-to id reads the IsSameTime criteria function text, with the IsSameTime
                // description member below.
                case FilterUIElementLocalizerStringId.StringIdIsEqualTo:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionIsSameTime;

                case FilterUIElementLocalizerStringId.StringIdIsEqualToDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterIsSameTimeDescription;

                // The same-hour caption and description follow the same-day pattern: a criteria
                // function caption paired with a FilterUI description member.
                case FilterUIElementLocalizerStringId.StringIdIsSameHourAs:
                    return Resources.DevExpressStrings.StringId_FilterCriteriaToStringFunctionIsSameHour;

                case FilterUIElementLocalizerStringId.StringIdIsSameHourAsDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterIsSameHourDescription;

                // None and Custom each have a dedicated name and description pair.
                case FilterUIElementLocalizerStringId.StringIdNone:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterNoneName;

                case FilterUIElementLocalizerStringId.StringIdNoneDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterNoneDescription;

                case FilterUIElementLocalizerStringId.StringIdCustom:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterCustomName;

                case FilterUIElementLocalizerStringId.StringIdCustomDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterCustomDescription;

                // The common-category group id and its description both return the UserName
                // member, so the group's caption and description always match.
                case FilterUIElementLocalizerStringId.CommonFilterCategoryGroup:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterUserName;

                case FilterUIElementLocalizerStringId.CommonFilterCategoryGroupDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterUserName;

                // The floating and docked window titles both read the grid's conditional-filtering
                // menu caption. A change to that menu caption renames both forms of the window.
                case FilterUIElementLocalizerStringId.UIFilterWindowTitle:
                    return Resources.DevExpressStrings.GridStringId_MenuColumnConditionalFiltering;

                case FilterUIElementLocalizerStringId.UIFilterWindowTitleDocked:
                    return Resources.DevExpressStrings.GridStringId_MenuColumnConditionalFiltering;

                // The null-value prompts are split into hints for the date, duration and time
                // editors and watermarks for the same editors, plus one general watermark and a
                // drop-down text. Each reads its own NullValuePrompt member.
                case FilterUIElementLocalizerStringId.UIPromptEditorForNullValuesDropDownText:
                    return Resources.DevExpressStrings.FilterUI_CustomUINullValuePromptChooseOne;

                case FilterUIElementLocalizerStringId.UIPromptEditorForNullValuesDateEditHint:
                    return Resources.DevExpressStrings.FilterUI_CustomUINullValuePromptEnterADate;

                case FilterUIElementLocalizerStringId.UIPromptEditorForNullValuesDurationEditHint:
                    return Resources.DevExpressStrings.FilterUI_CustomUINullValuePromptEnterADuration;

                case FilterUIElementLocalizerStringId.UIPromptEditorForNullValuesTimeEditHint:
                    return Resources.DevExpressStrings.FilterUI_CustomUINullValuePromptEnterATime;

                case FilterUIElementLocalizerStringId.UIPromptEditorForNullValuesWatermarkText:
                    return Resources.DevExpressStrings.FilterUI_CustomUINullValuePromptSelectAValue;

                // The text editor hint reuses the filter editor's empty-value prompt
                // (StringId_FilterNewEmptyEnter) instead of a NullValuePrompt member.
                case FilterUIElementLocalizerStringId.UIPromptEditorForNullValuesTextEditHint:
                    return Resources.DevExpressStrings.StringId_FilterNewEmptyEnter;

                case FilterUIElementLocalizerStringId.UIPromptEditorForNullValuesDateEditWatermarkText:
                    return Resources.DevExpressStrings.FilterUI_CustomUINullValuePromptSelectADate;

                case FilterUIElementLocalizerStringId.UIPromptEditorForNullValuesDurationEditWatermarkText:
                    return Resources.DevExpressStrings.FilterUI_CustomUINullValuePromptSelectADuration;

                case FilterUIElementLocalizerStringId.UIPromptEditorForNullValuesTimeEditWatermarkText:
                    return Resources.DevExpressStrings.FilterUI_CustomUINullValuePromptSelectATime;

                // The blank entry in the value list reuses the grid's find-panel null prompt, so
                // both places show the same text.
                case FilterUIElementLocalizerStringId.UIValueList_BlankText:
                    return Resources.DevExpressStrings.GridStringId_FindNullPrompt;

                case FilterUIElementLocalizerStringId.UIIncomplete:
                    return Resources.DevExpressStrings.StringId_NavigatorFirstButtonHint;

                // Only the caption of the same-second operator is mapped, and it reads the pivot
                // grid's Second interval name. No description case for this operator appears in
                // the switch, so any description id it uses gets the base text.
                case FilterUIElementLocalizerStringId.StringIdIsSameSecondAs:
                    return Resources.DevExpressStrings.PivotGridStringId_DateTimeGroupIntervalSecond;

                // The where caption borrows the pivot grid's summary-filter values label, and the
                // filter type caption reads a FilterUI tab-groups member.
                case FilterUIElementLocalizerStringId.WhereFilterCaption:
                    return Resources.DevExpressStrings.PivotGridStringId_SummaryFilterLabelValues;

                case FilterUIElementLocalizerStringId.UIFilterTypeCaption:
                    return Resources.DevExpressStrings.FilterUI_FilteringUITabGroups;

                // The None radio item reuses the grid's clear-filter menu caption, and the close
                // button reuses the document manager's close command text.
                case FilterUIElementLocalizerStringId.UIRadioItem_None:
                    return Resources.DevExpressStrings.GridStringId_MenuColumnClearFilter;

                case FilterUIElementLocalizerStringId.UICloseButton:
                    return Resources.DevExpressStrings.DocumentManagerStringId_CommandClose;

                // The group-by radio items for year, month and day reuse the grid's group-interval
                // menu captions, so they change together with those menu items.
                case FilterUIElementLocalizerStringId.UIRadioItem_GroupByYear:
                    return Resources.DevExpressStrings.GridStringId_MenuColumnGroupIntervalYear;

                case FilterUIElementLocalizerStringId.UIRadioItem_GroupByMonth:
                    return Resources.DevExpressStrings.GridStringId_MenuColumnGroupIntervalMonth;

                case FilterUIElementLocalizerStringId.UIRadioItem_GroupByDay:
                    return Resources.DevExpressStrings.GridStringId_MenuColumnGroupIntervalDay;

                // The more and fewer buttons read dedicated FilterUI button captions, and the
                // fewer button is mapped from the UILessButton id.
                case FilterUIElementLocalizerStringId.UIMoreButton:
                    return Resources.DevExpressStrings.FilterUI_FilteringUIMoreButtonCaption;

                case FilterUIElementLocalizerStringId.UILessButton:
                    return Resources.DevExpressStrings.FilterUI_FilteringUIFewerButtonCaption;

                // The filter-by-value radio item reuses the grid's value filter mode menu caption,
                // and the filter type label has its own member.
                case FilterUIElementLocalizerStringId.UIRadioItem_FilterByValue:
                    return Resources.DevExpressStrings.GridStringId_MenuColumnFilterModeValue;

                case FilterUIElementLocalizerStringId.UIFilterTypeLabel:
                    return Resources.DevExpressStrings.FilterUI_CustomUITypeLabel;

                // These are the second spellings of does-not-begin-with and does-not-end-with, and
                // they return the same four members as the StringIdDoesNotBeginWith and
                // StringIdDoesNotEndWith cases. Keep both pairs of cases in step when changing
                // either one.
                case FilterUIElementLocalizerStringId.StringIdDoesNotBeginsWith:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterDoesNotBeginsWithName;

                case FilterUIElementLocalizerStringId.StringIdDoesNotBeginsWithDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterDoesNotBeginsWithDescription;

                case FilterUIElementLocalizerStringId.StringIdDoesNotEndsWith:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterDoesNotEndsWithName;

                case FilterUIElementLocalizerStringId.StringIdDoesNotEndsWithDescription:
                    return Resources.DevExpressStrings.FilterUI_CustomUIFilterDoesNotEndsWithDescription;
                    #endregion #CustomFilterUIStrings
                // Every id not listed above keeps the DevExpress text from the base localizer.
                // Adding a case later is what overrides one more id.
                default:
                    return base.GetLocalizedString(id);
            }
        }
    }
}
