namespace WelriTia.UI.Resources {
    internal partial class DevExpressStrings {

        internal static string FilterUI_CustomUIFiltersDateTimeDescription {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFiltersDateTimeDescription", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFiltersDateTimeName {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFiltersDateTimeName", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFiltersDurationDescription {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFiltersDurationDescription", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFiltersDurationName {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFiltersDurationName", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterSeptemberName {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterSeptemberName", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterSequenceQualifierItemsDescription {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterSequenceQualifierItemsDescription", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterSequenceQualifierPercentsDescription {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterSequenceQualifierPercentsDescription", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterSequenceQualifierPercentsName {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterSequenceQualifierPercentsName", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFiltersNumericDescription {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFiltersNumericDescription", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFiltersNumericName {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFiltersNumericName", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFiltersTextDescription {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFiltersTextDescription", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFiltersTextName {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFiltersTextName", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFiltersTimeDescription {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFiltersTimeDescription", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFiltersTimeName {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFiltersTimeName", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterThisHourDescription {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterThisHourDescription", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterThisHourName {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterThisHourName", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterThisQuarterName {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterThisQuarterName", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterTimePeriodsDescription {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterTimePeriodsDescription", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterTimePeriodsName {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterTimePeriodsName", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterTopNDescription {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterTopNDescription", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterTopNName {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterTopNName", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterUserName {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterUserName", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterWorkTimeDescription {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterWorkTimeDescription", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterWorkTimeName {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterWorkTimeName", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterYearToDateDescription {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterYearToDateDescription", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUIFilterYearToDateName {
            get {
                return ResourceManager.GetString("FilterUI_CustomUIFilterYearToDateName", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUINullValuePromptChooseOne {
            get {
                return ResourceManager.GetString("FilterUI_CustomUINullValuePromptChooseOne", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUINullValuePromptEnterADate {
            get {
                return ResourceManager.GetString("FilterUI_CustomUINullValuePromptEnterADate", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUINullValuePromptEnterADuration {
            get {
                return ResourceManager.GetString("FilterUI_CustomUINullValuePromptEnterADuration", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUINullValuePromptEnterATime {
            get {
                return ResourceManager.GetString("FilterUI_CustomUINullValuePromptEnterATime", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUINullValuePromptSelectADate {
            get {
                return ResourceManager.GetString("FilterUI_CustomUINullValuePromptSelectADate", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUINullValuePromptSelectADuration {
            get {
                return ResourceManager.GetString("FilterUI_CustomUINullValuePromptSelectADuration", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUINullValuePromptSelectATime {
            get {
                return ResourceManager.GetString("FilterUI_CustomUINullValuePromptSelectATime", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUINullValuePromptSelectAValue {
            get {
                return ResourceManager.GetString("FilterUI_CustomUINullValuePromptSelectAValue", resourceCulture);
            }
        }

        internal static string FilterUI_CustomUITypeLabel {
            get {
                return ResourceManager.GetString("FilterUI_CustomUITypeLabel", resourceCulture);
            }
        }

        internal static string FilterUI_FilteringUIFewerButtonCaption {
            get {
                return ResourceManager.GetString("FilterUI_FilteringUIFewerButtonCaption", resourceCulture);
            }
        }

        internal static string FilterUI_FilteringUIMoreButtonCaption {
            get {
                return ResourceManager.GetString("FilterUI_FilteringUIMoreButtonCaption", resourceCulture);
            }
        }

        internal static string FilterUI_FilteringUITabGroups {
            get {
                return ResourceManager.GetString("FilterUI_FilteringUITabGroups", resourceCulture);
            }
        }

        internal static string GridStringId_CardViewCaptionFormat {
            get {
                return ResourceManager.GetString("GridStringId_CardViewCaptionFormat", resourceCulture);
            }
        }

        internal static string GridStringId_CardViewNewCard {
            get {
                return ResourceManager.GetString("GridStringId_CardViewNewCard", resourceCulture);
            }
        }

        internal static string GridStringId_CardViewQuickCustomizationButton {
            get {
                return ResourceManager.GetString("GridStringId_CardViewQuickCustomizationButton", resourceCulture);
            }
        }

        internal static string GridStringId_CardViewQuickCustomizationButtonFilter {
            get {
                return ResourceManager.GetString("GridStringId_CardViewQuickCustomizationButtonFilter", resourceCulture);
            }
        }

        internal static string GridStringId_CardViewQuickCustomizationButtonSort {
            get {
                return ResourceManager.GetString("GridStringId_CardViewQuickCustomizationButtonSort", resourceCulture);
            }
        }

        internal static string GridStringId_CardViewQuickCustomizationButtonVisibility {
            get {
                return ResourceManager.GetString("GridStringId_CardViewQuickCustomizationButtonVisibility", resourceCulture);
            }
        }

        internal static string GridStringId_CheckboxSelectorColumnCaption {
            get {
                return ResourceManager.GetString("GridStringId_CheckboxSelectorColumnCaption", resourceCulture);
            }
        }

        internal static string GridStringId_ColumnViewExceptionMessage {
            get {
                return ResourceManager.GetString("GridStringId_ColumnViewExceptionMessage", resourceCulture);
            }
        }

        internal static string GridStringId_CustomFilterDialog2FieldCheck {
            get {
                return ResourceManager.GetString("GridStringId_CustomFilterDialog2FieldCheck", resourceCulture);
            }
        }

        internal static string GridStringId_CustomFilterDialogCancelButton {
            get {
                return ResourceManager.GetString("GridStringId_CustomFilterDialogCancelButton", resourceCulture);
            }
        }

        internal static string GridStringId_CustomFilterDialogCaption {
            get {
                return ResourceManager.GetString("GridStringId_CustomFilterDialogCaption", resourceCulture);
            }
        }

        internal static string GridStringId_CustomFilterDialogClearFilter {
            get {
                return ResourceManager.GetString("GridStringId_CustomFilterDialogClearFilter", resourceCulture);
            }
        }

        internal static string GridStringId_CustomFilterDialogEmptyOperator {
            get {
                return ResourceManager.GetString("GridStringId_CustomFilterDialogEmptyOperator", resourceCulture);
            }
        }

        internal static string GridStringId_CustomFilterDialogEmptyValue {
            get {
                return ResourceManager.GetString("GridStringId_CustomFilterDialogEmptyValue", resourceCulture);
            }
        }

        internal static string GridStringId_CustomFilterDialogFormCaption {
            get {
                return ResourceManager.GetString("GridStringId_CustomFilterDialogFormCaption", resourceCulture);
            }
        }

        internal static string GridStringId_CustomFilterDialogHint {
            get {
                return ResourceManager.GetString("GridStringId_CustomFilterDialogHint", resourceCulture);
            }
        }

        internal static string GridStringId_CustomFilterDialogOkButton {
            get {
                return ResourceManager.GetString("GridStringId_CustomFilterDialogOkButton", resourceCulture);
            }
        }

        internal static string GridStringId_CustomFilterDialogRadioAnd {
            get {
                return ResourceManager.GetString("GridStringId_CustomFilterDialogRadioAnd", resourceCulture);
            }
        }

        internal static string GridStringId_CustomFilterDialogRadioOr {
            get {
                return ResourceManager.GetString("GridStringId_CustomFilterDialogRadioOr", resourceCulture);
            }
        }

        internal static string GridStringId_CustomizationBands {
            get {
                return ResourceManager.GetString("GridStringId_CustomizationBands", resourceCulture);
            }
        }

        internal static string GridStringId_CustomizationCaption {
            get {
                return ResourceManager.GetString("GridStringId_CustomizationCaption", resourceCulture);
            }
        }

        internal static string GridStringId_CustomizationColumns {
            get {
                return ResourceManager.GetString("GridStringId_CustomizationColumns", resourceCulture);
            }
        }

        internal static string GridStringId_CustomizationFormBandHint {
            get {
                return ResourceManager.GetString("GridStringId_CustomizationFormBandHint", resourceCulture);
            }
        }

        internal static string GridStringId_CustomizationFormColumnHint {
            get {
                return ResourceManager.GetString("GridStringId_CustomizationFormColumnHint", resourceCulture);
            }
        }

        internal static string GridStringId_EditFormCancelButton {
            get {
                return ResourceManager.GetString("GridStringId_EditFormCancelButton", resourceCulture);
            }
        }

        internal static string GridStringId_EditFormCancelMessage {
            get {
                return ResourceManager.GetString("GridStringId_EditFormCancelMessage", resourceCulture);
            }
        }

        internal static string GridStringId_EditFormSaveMessage {
            get {
                return ResourceManager.GetString("GridStringId_EditFormSaveMessage", resourceCulture);
            }
        }

        internal static string GridStringId_EditFormUpdateButton {
            get {
                return ResourceManager.GetString("GridStringId_EditFormUpdateButton", resourceCulture);
            }
        }

        internal static string GridStringId_FileIsNotFoundError {
            get {
                return ResourceManager.GetString("GridStringId_FileIsNotFoundError", resourceCulture);
            }
        }

        internal static string GridStringId_FilterBuilderApplyButton {
            get {
                return ResourceManager.GetString("GridStringId_FilterBuilderApplyButton", resourceCulture);
            }
        }

        internal static string GridStringId_FilterBuilderCancelButton {
            get {
                return ResourceManager.GetString("GridStringId_FilterBuilderCancelButton", resourceCulture);
            }
        }

        internal static string GridStringId_FilterBuilderCaption {
            get {
                return ResourceManager.GetString("GridStringId_FilterBuilderCaption", resourceCulture);
            }
        }

        internal static string GridStringId_FilterBuilderOkButton {
            get {
                return ResourceManager.GetString("GridStringId_FilterBuilderOkButton", resourceCulture);
            }
        }

        internal static string GridStringId_FilterPanelCustomizeButton {
            get {
                return ResourceManager.GetString("GridStringId_FilterPanelCustomizeButton", resourceCulture);
            }
        }

        internal static string GridStringId_FindControlClearButton {
            get {
                return ResourceManager.GetString("GridStringId_FindControlClearButton", resourceCulture);
            }
        }

        internal static string GridStringId_FindControlFindButton {
            get {
                return ResourceManager.GetString("GridStringId_FindControlFindButton", resourceCulture);
            }
        }

        internal static string GridStringId_FindControlNextButton {
            get {
                return ResourceManager.GetString("GridStringId_FindControlNextButton", resourceCulture);
            }
        }

        internal static string GridStringId_FindControlPrevButton {
            get {
                return ResourceManager.GetString("GridStringId_FindControlPrevButton", resourceCulture);
            }
        }

        internal static string GridStringId_FindNullPrompt {
            get {
                return ResourceManager.GetString("GridStringId_FindNullPrompt", resourceCulture);
            }
        }

        internal static string GridStringId_GridGroupPanelText {
            get {
                return ResourceManager.GetString("GridStringId_GridGroupPanelText", resourceCulture);
            }
        }

        internal static string GridStringId_GridNewRowText {
            get {
                return ResourceManager.GetString("GridStringId_GridNewRowText", resourceCulture);
            }
        }

        internal static string GridStringId_GridOutlookIntervals {
            get {
                return ResourceManager.GetString("GridStringId_GridOutlookIntervals", resourceCulture);
            }
        }

        internal static string GridStringId_GroupSummaryEditorFormCancelButton {
            get {
                return ResourceManager.GetString("GridStringId_GroupSummaryEditorFormCancelButton", resourceCulture);
            }
        }

        internal static string GridStringId_GroupSummaryEditorFormCaption {
            get {
                return ResourceManager.GetString("GridStringId_GroupSummaryEditorFormCaption", resourceCulture);
            }
        }

        internal static string GridStringId_GroupSummaryEditorFormItemsTabCaption {
            get {
                return ResourceManager.GetString("GridStringId_GroupSummaryEditorFormItemsTabCaption", resourceCulture);
            }
        }

        internal static string GridStringId_GroupSummaryEditorFormOkButton {
            get {
                return ResourceManager.GetString("GridStringId_GroupSummaryEditorFormOkButton", resourceCulture);
            }
        }

        internal static string GridStringId_GroupSummaryEditorFormOrderTabCaption {
            get {
                return ResourceManager.GetString("GridStringId_GroupSummaryEditorFormOrderTabCaption", resourceCulture);
            }
        }

        internal static string GridStringId_GroupSummaryEditorSummaryAverage {
            get {
                return ResourceManager.GetString("GridStringId_GroupSummaryEditorSummaryAverage", resourceCulture);
            }
        }

        internal static string GridStringId_GroupSummaryEditorSummaryCount {
            get {
                return ResourceManager.GetString("GridStringId_GroupSummaryEditorSummaryCount", resourceCulture);
            }
        }

        internal static string GridStringId_GroupSummaryEditorSummaryMax {
            get {
                return ResourceManager.GetString("GridStringId_GroupSummaryEditorSummaryMax", resourceCulture);
            }
        }

        internal static string GridStringId_GroupSummaryEditorSummaryMin {
            get {
                return ResourceManager.GetString("GridStringId_GroupSummaryEditorSummaryMin", resourceCulture);
            }
        }

        internal static string GridStringId_GroupSummaryEditorSummarySum {
            get {
                return ResourceManager.GetString("GridStringId_GroupSummaryEditorSummarySum", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutModifiedWarning {
            get {
                return ResourceManager.GetString("GridStringId_LayoutModifiedWarning", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewButtonApply {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewButtonApply", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewButtonCancel {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewButtonCancel", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewButtonCustomizeHide {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewButtonCustomizeHide", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewButtonCustomizeShow {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewButtonCustomizeShow", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewButtonLoadLayout {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewButtonLoadLayout", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewButtonOk {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewButtonOk", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewButtonPreview {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewButtonPreview", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewButtonReset {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewButtonReset", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewButtonSaveLayout {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewButtonSaveLayout", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewButtonShrinkToMinimum {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewButtonShrinkToMinimum", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewCardCaptionFormat {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewCardCaptionFormat", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewCarouselModeBtnHint {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewCarouselModeBtnHint", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewCloseZoomBtnHintClose {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewCloseZoomBtnHintClose", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewCloseZoomBtnHintZoom {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewCloseZoomBtnHintZoom", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewColumnModeBtnHint {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewColumnModeBtnHint", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewCustomizationFormCaption {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewCustomizationFormCaption", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewCustomizationFormDescription {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewCustomizationFormDescription", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewCustomizeBtnHint {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewCustomizeBtnHint", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewFieldCaptionFormat {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewFieldCaptionFormat", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewFormLoadLayoutCaption {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewFormLoadLayoutCaption", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewFormSaveLayoutCaption {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewFormSaveLayoutCaption", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewGroupCaptions {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewGroupCaptions", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewGroupCards {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewGroupCards", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewGroupCustomization {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewGroupCustomization", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewGroupFields {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewGroupFields", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewGroupGenerate {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewGroupGenerate", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewGroupHiddenItems {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewGroupHiddenItems", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewGroupIndents {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewGroupIndents", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewGroupIntervals {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewGroupIntervals", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewGroupLayout {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewGroupLayout", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewGroupPropertyGrid {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewGroupPropertyGrid", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewGroupTreeStructure {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewGroupTreeStructure", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewGroupView {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewGroupView", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelAllowFieldHotTracking {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelAllowFieldHotTracking", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelCaptionLocation {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelCaptionLocation", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelCardArrangeRule {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelCardArrangeRule", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelCardEdgeAlignment {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelCardEdgeAlignment", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelDefaultColumnCount {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelDefaultColumnCount", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelGroupCaptionLocation {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelGroupCaptionLocation", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelHorizontal {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelHorizontal", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelPadding {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelPadding", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelScrollVisibility {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelScrollVisibility", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelShowCardBorder {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelShowCardBorder", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelShowCardCaption {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelShowCardCaption", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelShowCardExpandButton {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelShowCardExpandButton", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelShowFieldBorder {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelShowFieldBorder", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelShowFieldHint {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelShowFieldHint", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelShowFilterPanel {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelShowFilterPanel", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelShowHeaderPanel {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelShowHeaderPanel", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelShowLines {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelShowLines", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelSpacing {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelSpacing", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelTextAlignment {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelTextAlignment", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelTextIndent {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelTextIndent", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelVertical {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelVertical", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewLabelViewMode {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewLabelViewMode", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewMultiColumnModeBtnHint {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewMultiColumnModeBtnHint", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewMultiRowModeBtnHint {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewMultiRowModeBtnHint", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewPageTemplateCard {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewPageTemplateCard", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewPageViewLayout {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewPageViewLayout", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewPanBtnHint {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewPanBtnHint", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewRowModeBtnHint {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewRowModeBtnHint", resourceCulture);
            }
        }

        internal static string GridStringId_LayoutViewSingleModeBtnHint {
            get {
                return ResourceManager.GetString("GridStringId_LayoutViewSingleModeBtnHint", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnAutoFilterRowHide {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnAutoFilterRowHide", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnAutoFilterRowShow {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnAutoFilterRowShow", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnAverageSummaryTypeDescription {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnAverageSummaryTypeDescription", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnBandCustomization {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnBandCustomization", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnBestFit {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnBestFit", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnBestFitAllColumns {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnBestFitAllColumns", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnClearAllSorting {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnClearAllSorting", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnClearFilter {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnClearFilter", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnClearSorting {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnClearSorting", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnColumnCustomization {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnColumnCustomization", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnConditionalFiltering {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnConditionalFiltering", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnConditionalFormatting {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnConditionalFormatting", resourceCulture);
            }
        }
    }
}
