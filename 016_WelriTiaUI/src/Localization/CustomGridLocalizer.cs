/*
 * Supplies the text that DevExpress grid controls show for their built-in captions, buttons, menu
 * items, hints and messages, replacing the library's default strings with members of the
 * application's own DevExpressStrings type. The one override takes a GridStringId and matches it
 * in a single switch against a fixed set of ids. A matched id returns the member whose name is
 * that id prefixed with GridStringId_. Any other id falls through to the base localizer, so the
 * grid still gets its stock text. No state is kept between calls, and each lookup reads the
 * imported member at the moment it is asked for.
 */
using DevExpress.XtraGrid.Localization;
using WelriTia.UI.Resources;
using static WelriTia.UI.Resources.DevExpressStrings;

namespace WelriTia.UI.Localization;

/// <summary>
/// Derives from the grid localizer so that the override below can intercept each string request.
/// Being internal, it can only be created inside this assembly. DevExpress grids read their strings
/// through whichever GridLocalizer instance is active, so this class changes nothing until an
/// instance of it has been made the active one.
/// </summary>
internal class CustomGridLocalizer : GridLocalizer
{
    /// <summary>
    /// Gets its result from one switch and nothing else. A matched id returns its imported member
    /// directly, and whatever that member yields, including empty text or null, goes back to the
    /// grid unchanged, because no case checks the value or falls back to the base. Only ids with no
    /// case reach the base implementation.
    /// </summary>
    public override string GetLocalizedString(GridStringId id)
    {
        // Cases are grouped by prefix in alphabetical order, which has no effect on behavior. The
        // compiler rejects a repeated case label, so each id can appear only once. To localize
        // another id, add a case here and a member named GridStringId_ followed by the id name. An
        // id left out is still handled by the default branch.
        switch (id)
        {
            // Card view ids come first. CardViewCaptionFormat returns a pattern rather than a
            // fixed caption, as do the other ids ending in Format. When changing the text behind
            // such an id, compare it with what base.GetLocalizedString returns for the same id and
            // keep any placeholders it has, so that the values the grid inserts still find a slot.
            case GridStringId.CardViewCaptionFormat:
                return GridStringId_CardViewCaptionFormat;
            case GridStringId.CardViewNewCard:
                return GridStringId_CardViewNewCard;
            // The quick customization button gets its own caption, and so do its filter, sort and
            // visibility entries. Each is a separate id with its own member, so translating one
            // leaves the other three as they were.
            case GridStringId.CardViewQuickCustomizationButton:
                return GridStringId_CardViewQuickCustomizationButton;
            case GridStringId.CardViewQuickCustomizationButtonFilter:
                return GridStringId_CardViewQuickCustomizationButtonFilter;
            case GridStringId.CardViewQuickCustomizationButtonSort:
                return GridStringId_CardViewQuickCustomizationButtonSort;
            case GridStringId.CardViewQuickCustomizationButtonVisibility:
                return GridStringId_CardViewQuickCustomizationButtonVisibility;
            case GridStringId.CheckboxSelectorColumnCaption:
                return GridStringId_CheckboxSelectorColumnCaption;
            // No case here builds text from arguments or concatenates members. Any substitution
            // into a message such as this exception text happens in the caller after this method
            // has returned.
            case GridStringId.ColumnViewExceptionMessage:
                return GridStringId_ColumnViewExceptionMessage;
            // Ids for the custom filter dialog run from its two-field check, through its buttons,
            // captions and hint, to the and/or radio captions. The dialog asks for each string
            // separately, so each one maps to its own member.
            case GridStringId.CustomFilterDialog2FieldCheck:
                return GridStringId_CustomFilterDialog2FieldCheck;
            case GridStringId.CustomFilterDialogCancelButton:
                return GridStringId_CustomFilterDialogCancelButton;
            case GridStringId.CustomFilterDialogCaption:
                return GridStringId_CustomFilterDialogCaption;
            case GridStringId.CustomFilterDialogClearFilter:
                return GridStringId_CustomFilterDialogClearFilter;
            // The empty operator and empty value texts are mapped like the rest. If their members
            // return an empty string, that empty string is what the grid shows, because the base
            // text is never consulted for a matched id.
            case GridStringId.CustomFilterDialogEmptyOperator:
                return GridStringId_CustomFilterDialogEmptyOperator;
            case GridStringId.CustomFilterDialogEmptyValue:
                return GridStringId_CustomFilterDialogEmptyValue;
            case GridStringId.CustomFilterDialogFormCaption:
                return GridStringId_CustomFilterDialogFormCaption;
            case GridStringId.CustomFilterDialogHint:
                return GridStringId_CustomFilterDialogHint;
            case GridStringId.CustomFilterDialogOkButton:
                return GridStringId_CustomFilterDialogOkButton;
            case GridStringId.CustomFilterDialogRadioAnd:
                return GridStringId_CustomFilterDialogRadioAnd;
            case GridStringId.CustomFilterDialogRadioOr:
                return GridStringId_CustomFilterDialogRadioOr;
            // Customization window ids cover the bands and columns captions and the hints for the
            // band and column lists, each mapped one to one.
            case GridStringId.CustomizationBands:
                return GridStringId_CustomizationBands;
            case GridStringId.CustomizationCaption:
                return GridStringId_CustomizationCaption;
            case GridStringId.CustomizationColumns:
                return GridStringId_CustomizationColumns;
            case GridStringId.CustomizationFormBandHint:
                return GridStringId_CustomizationFormBandHint;
            case GridStringId.CustomizationFormColumnHint:
                return GridStringId_CustomizationFormColumnHint;
            // Edit form button and message texts follow. The cancel and save messages are returned
            // whole, and any question wording or line breaks they need must already be inside the
            // member's value.
            case GridStringId.EditFormCancelButton:
                return GridStringId_EditFormCancelButton;
            case GridStringId.EditFormCancelMessage:
                return GridStringId_EditFormCancelMessage;
            case GridStringId.EditFormSaveMessage:
                return GridStringId_EditFormSaveMessage;
            case GridStringId.EditFormUpdateButton:
                return GridStringId_EditFormUpdateButton;
            // The file-not-found error comes back as the stored member. If that member holds a
            // pattern, the grid fills it, not this method.
            case GridStringId.FileIsNotFoundError:
                return GridStringId_FileIsNotFoundError;
            // Filter builder and filter panel ids cover the apply, cancel and OK buttons, the
            // builder caption and the customize button.
            case GridStringId.FilterBuilderApplyButton:
                return GridStringId_FilterBuilderApplyButton;
            case GridStringId.FilterBuilderCancelButton:
                return GridStringId_FilterBuilderCancelButton;
            case GridStringId.FilterBuilderCaption:
                return GridStringId_FilterBuilderCaption;
            case GridStringId.FilterBuilderOkButton:
                return GridStringId_FilterBuilderOkButton;
            case GridStringId.FilterPanelCustomizeButton:
                return GridStringId_FilterPanelCustomizeButton;
            // Find panel ids cover the clear, find, next and previous buttons, with the null
            // prompt just below.
            case GridStringId.FindControlClearButton:
                return GridStringId_FindControlClearButton;
            case GridStringId.FindControlFindButton:
                return GridStringId_FindControlFindButton;
            case GridStringId.FindControlNextButton:
                return GridStringId_FindControlNextButton;
            case GridStringId.FindControlPrevButton:
                return GridStringId_FindControlPrevButton;
            // The find null prompt is the text the find box shows while it is empty. As with every
            // case, an empty member value would leave that box with no prompt at all.
            case GridStringId.FindNullPrompt:
                return GridStringId_FindNullPrompt;
            case GridStringId.GridGroupPanelText:
                return GridStringId_GridGroupPanelText;
            case GridStringId.GridNewRowText:
                return GridStringId_GridNewRowText;
            // Returned as one string like every other id. Whatever inner structure the grid
            // expects in this text is neither parsed nor checked here, so an edited member should
            // keep the shape of the text the base localizer returns for this id.
            case GridStringId.GridOutlookIntervals:
                return GridStringId_GridOutlookIntervals;
            // Group summary editor ids cover the form's buttons, caption and tab captions, plus
            // the average, count, max, min and sum entries.
            case GridStringId.GroupSummaryEditorFormCancelButton:
                return GridStringId_GroupSummaryEditorFormCancelButton;
            case GridStringId.GroupSummaryEditorFormCaption:
                return GridStringId_GroupSummaryEditorFormCaption;
            case GridStringId.GroupSummaryEditorFormItemsTabCaption:
                return GridStringId_GroupSummaryEditorFormItemsTabCaption;
            case GridStringId.GroupSummaryEditorFormOkButton:
                return GridStringId_GroupSummaryEditorFormOkButton;
            case GridStringId.GroupSummaryEditorFormOrderTabCaption:
                return GridStringId_GroupSummaryEditorFormOrderTabCaption;
            case GridStringId.GroupSummaryEditorSummaryAverage:
                return GridStringId_GroupSummaryEditorSummaryAverage;
            case GridStringId.GroupSummaryEditorSummaryCount:
                return GridStringId_GroupSummaryEditorSummaryCount;
            case GridStringId.GroupSummaryEditorSummaryMax:
                return GridStringId_GroupSummaryEditorSummaryMax;
            case GridStringId.GroupSummaryEditorSummaryMin:
                return GridStringId_GroupSummaryEditorSummaryMin;
            case GridStringId.GroupSummaryEditorSummarySum:
                return GridStringId_GroupSummaryEditorSummarySum;
            // The layout-modified warning is returned unchanged like every other message; no case
            // here adds or removes text around it.
            case GridStringId.LayoutModifiedWarning:
                return GridStringId_LayoutModifiedWarning;
            // The largest block covers layout view buttons, button hints, customization form
            // groups and labels. The same naming rule applies throughout, so for example
            // LayoutViewButtonOk returns GridStringId_LayoutViewButtonOk.
            case GridStringId.LayoutViewButtonApply:
                return GridStringId_LayoutViewButtonApply;
            case GridStringId.LayoutViewButtonCancel:
                return GridStringId_LayoutViewButtonCancel;
            case GridStringId.LayoutViewButtonCustomizeHide:
                return GridStringId_LayoutViewButtonCustomizeHide;
            case GridStringId.LayoutViewButtonCustomizeShow:
                return GridStringId_LayoutViewButtonCustomizeShow;
            case GridStringId.LayoutViewButtonLoadLayout:
                return GridStringId_LayoutViewButtonLoadLayout;
            case GridStringId.LayoutViewButtonOk:
                return GridStringId_LayoutViewButtonOk;
            case GridStringId.LayoutViewButtonPreview:
                return GridStringId_LayoutViewButtonPreview;
            case GridStringId.LayoutViewButtonReset:
                return GridStringId_LayoutViewButtonReset;
            case GridStringId.LayoutViewButtonSaveLayout:
                return GridStringId_LayoutViewButtonSaveLayout;
            case GridStringId.LayoutViewButtonShrinkToMinimum:
                return GridStringId_LayoutViewButtonShrinkToMinimum;
            // Both the card caption format here and the field caption format below are patterns,
            // so the placeholder rule given for the card view caption format applies to them too.
            case GridStringId.LayoutViewCardCaptionFormat:
                return GridStringId_LayoutViewCardCaptionFormat;
            case GridStringId.LayoutViewCarouselModeBtnHint:
                return GridStringId_LayoutViewCarouselModeBtnHint;
            case GridStringId.LayoutViewCloseZoomBtnHintClose:
                return GridStringId_LayoutViewCloseZoomBtnHintClose;
            case GridStringId.LayoutViewCloseZoomBtnHintZoom:
                return GridStringId_LayoutViewCloseZoomBtnHintZoom;
            case GridStringId.LayoutViewColumnModeBtnHint:
                return GridStringId_LayoutViewColumnModeBtnHint;
            case GridStringId.LayoutViewCustomizationFormCaption:
                return GridStringId_LayoutViewCustomizationFormCaption;
            case GridStringId.LayoutViewCustomizationFormDescription:
                return GridStringId_LayoutViewCustomizationFormDescription;
            case GridStringId.LayoutViewCustomizeBtnHint:
                return GridStringId_LayoutViewCustomizeBtnHint;
            case GridStringId.LayoutViewFieldCaptionFormat:
                return GridStringId_LayoutViewFieldCaptionFormat;
            case GridStringId.LayoutViewFormLoadLayoutCaption:
                return GridStringId_LayoutViewFormLoadLayoutCaption;
            case GridStringId.LayoutViewFormSaveLayoutCaption:
                return GridStringId_LayoutViewFormSaveLayoutCaption;
            case GridStringId.LayoutViewGroupCaptions:
                return GridStringId_LayoutViewGroupCaptions;
            case GridStringId.LayoutViewGroupCards:
                return GridStringId_LayoutViewGroupCards;
            case GridStringId.LayoutViewGroupCustomization:
                return GridStringId_LayoutViewGroupCustomization;
            case GridStringId.LayoutViewGroupFields:
                return GridStringId_LayoutViewGroupFields;
            case GridStringId.LayoutViewGroupGenerate:
                return GridStringId_LayoutViewGroupGenerate;
            case GridStringId.LayoutViewGroupHiddenItems:
                return GridStringId_LayoutViewGroupHiddenItems;
            case GridStringId.LayoutViewGroupIndents:
                return GridStringId_LayoutViewGroupIndents;
            case GridStringId.LayoutViewGroupIntervals:
                return GridStringId_LayoutViewGroupIntervals;
            case GridStringId.LayoutViewGroupLayout:
                return GridStringId_LayoutViewGroupLayout;
            case GridStringId.LayoutViewGroupPropertyGrid:
                return GridStringId_LayoutViewGroupPropertyGrid;
            case GridStringId.LayoutViewGroupTreeStructure:
                return GridStringId_LayoutViewGroupTreeStructure;
            case GridStringId.LayoutViewGroupView:
                return GridStringId_LayoutViewGroupView;
            // Layout view label ids, running from field hot tracking to view mode, are the
            // captions of the customization form's option labels.
            case GridStringId.LayoutViewLabelAllowFieldHotTracking:
                return GridStringId_LayoutViewLabelAllowFieldHotTracking;
            case GridStringId.LayoutViewLabelCaptionLocation:
                return GridStringId_LayoutViewLabelCaptionLocation;
            case GridStringId.LayoutViewLabelCardArrangeRule:
                return GridStringId_LayoutViewLabelCardArrangeRule;
            case GridStringId.LayoutViewLabelCardEdgeAlignment:
                return GridStringId_LayoutViewLabelCardEdgeAlignment;
            case GridStringId.LayoutViewLabelDefaultColumnCount:
                return GridStringId_LayoutViewLabelDefaultColumnCount;
            case GridStringId.LayoutViewLabelGroupCaptionLocation:
                return GridStringId_LayoutViewLabelGroupCaptionLocation;
            case GridStringId.LayoutViewLabelHorizontal:
                return GridStringId_LayoutViewLabelHorizontal;
            case GridStringId.LayoutViewLabelPadding:
                return GridStringId_LayoutViewLabelPadding;
            case GridStringId.LayoutViewLabelScrollVisibility:
                return GridStringId_LayoutViewLabelScrollVisibility;
            case GridStringId.LayoutViewLabelShowCardBorder:
                return GridStringId_LayoutViewLabelShowCardBorder;
            case GridStringId.LayoutViewLabelShowCardCaption:
                return GridStringId_LayoutViewLabelShowCardCaption;
            case GridStringId.LayoutViewLabelShowCardExpandButton:
                return GridStringId_LayoutViewLabelShowCardExpandButton;
            case GridStringId.LayoutViewLabelShowFieldBorder:
                return GridStringId_LayoutViewLabelShowFieldBorder;
            case GridStringId.LayoutViewLabelShowFieldHint:
                return GridStringId_LayoutViewLabelShowFieldHint;
            case GridStringId.LayoutViewLabelShowFilterPanel:
                return GridStringId_LayoutViewLabelShowFilterPanel;
            case GridStringId.LayoutViewLabelShowHeaderPanel:
                return GridStringId_LayoutViewLabelShowHeaderPanel;
            case GridStringId.LayoutViewLabelShowLines:
                return GridStringId_LayoutViewLabelShowLines;
            case GridStringId.LayoutViewLabelSpacing:
                return GridStringId_LayoutViewLabelSpacing;
            case GridStringId.LayoutViewLabelTextAlignment:
                return GridStringId_LayoutViewLabelTextAlignment;
            case GridStringId.LayoutViewLabelTextIndent:
                return GridStringId_LayoutViewLabelTextIndent;
            case GridStringId.LayoutViewLabelVertical:
                return GridStringId_LayoutViewLabelVertical;
            case GridStringId.LayoutViewLabelViewMode:
                return GridStringId_LayoutViewLabelViewMode;
            case GridStringId.LayoutViewMultiColumnModeBtnHint:
                return GridStringId_LayoutViewMultiColumnModeBtnHint;
            case GridStringId.LayoutViewMultiRowModeBtnHint:
                return GridStringId_LayoutViewMultiRowModeBtnHint;
            case GridStringId.LayoutViewPageTemplateCard:
                return GridStringId_LayoutViewPageTemplateCard;
            case GridStringId.LayoutViewPageViewLayout:
                return GridStringId_LayoutViewPageViewLayout;
            case GridStringId.LayoutViewPanBtnHint:
                return GridStringId_LayoutViewPanBtnHint;
            case GridStringId.LayoutViewRowModeBtnHint:
                return GridStringId_LayoutViewRowModeBtnHint;
            case GridStringId.LayoutViewSingleModeBtnHint:
                return GridStringId_LayoutViewSingleModeBtnHint;
            // Column header menu ids, from auto filter row toggling to ungrouping, each return a
            // single caption. Show and hide variants are separate ids, so both of a pair have to
            // be translated for the menu to read consistently.
            case GridStringId.MenuColumnAutoFilterRowHide:
                return GridStringId_MenuColumnAutoFilterRowHide;
            case GridStringId.MenuColumnAutoFilterRowShow:
                return GridStringId_MenuColumnAutoFilterRowShow;
            case GridStringId.MenuColumnAverageSummaryTypeDescription:
                return GridStringId_MenuColumnAverageSummaryTypeDescription;
            case GridStringId.MenuColumnBandCustomization:
                return GridStringId_MenuColumnBandCustomization;
            case GridStringId.MenuColumnBestFit:
                return GridStringId_MenuColumnBestFit;
            case GridStringId.MenuColumnBestFitAllColumns:
                return GridStringId_MenuColumnBestFitAllColumns;
            case GridStringId.MenuColumnClearAllSorting:
                return GridStringId_MenuColumnClearAllSorting;
            case GridStringId.MenuColumnClearFilter:
                return GridStringId_MenuColumnClearFilter;
            case GridStringId.MenuColumnClearSorting:
                return GridStringId_MenuColumnClearSorting;
            case GridStringId.MenuColumnColumnCustomization:
                return GridStringId_MenuColumnColumnCustomization;
            case GridStringId.MenuColumnConditionalFiltering:
                return GridStringId_MenuColumnConditionalFiltering;
            case GridStringId.MenuColumnConditionalFormatting:
                return GridStringId_MenuColumnConditionalFormatting;
            case GridStringId.MenuColumnCountSummaryTypeDescription:
                return GridStringId_MenuColumnCountSummaryTypeDescription;
            case GridStringId.MenuColumnCustomSummaryTypeDescription:
                return GridStringId_MenuColumnCustomSummaryTypeDescription;
            case GridStringId.MenuColumnExpressionEditor:
                return GridStringId_MenuColumnExpressionEditor;
            case GridStringId.MenuColumnFilter:
                return GridStringId_MenuColumnFilter;
            case GridStringId.MenuColumnFilterEditor:
                return GridStringId_MenuColumnFilterEditor;
            case GridStringId.MenuColumnFilterMode:
                return GridStringId_MenuColumnFilterMode;
            case GridStringId.MenuColumnFilterModeDisplayText:
                return GridStringId_MenuColumnFilterModeDisplayText;
            case GridStringId.MenuColumnFilterModeValue:
                return GridStringId_MenuColumnFilterModeValue;
            case GridStringId.MenuColumnFindFilterHide:
                return GridStringId_MenuColumnFindFilterHide;
            case GridStringId.MenuColumnFindFilterShow:
                return GridStringId_MenuColumnFindFilterShow;
            case GridStringId.MenuColumnGroup:
                return GridStringId_MenuColumnGroup;
            case GridStringId.MenuColumnGroupBox:
                return GridStringId_MenuColumnGroupBox;
            // The group interval entries for day, menu, month, none, smart and year are
            // independent ids. The menu entry is the parent caption and the others are its items.
            case GridStringId.MenuColumnGroupIntervalDay:
                return GridStringId_MenuColumnGroupIntervalDay;
            case GridStringId.MenuColumnGroupIntervalMenu:
                return GridStringId_MenuColumnGroupIntervalMenu;
            case GridStringId.MenuColumnGroupIntervalMonth:
                return GridStringId_MenuColumnGroupIntervalMonth;
            case GridStringId.MenuColumnGroupIntervalNone:
                return GridStringId_MenuColumnGroupIntervalNone;
            case GridStringId.MenuColumnGroupIntervalSmart:
                return GridStringId_MenuColumnGroupIntervalSmart;
            case GridStringId.MenuColumnGroupIntervalYear:
                return GridStringId_MenuColumnGroupIntervalYear;
            case GridStringId.MenuColumnGroupSummaryEditor:
                return GridStringId_MenuColumnGroupSummaryEditor;
            // The group summary sort text is a pattern, unlike its neighbors, so its member should
            // keep the placeholders of the default text.
            case GridStringId.MenuColumnGroupSummarySortFormat:
                return GridStringId_MenuColumnGroupSummarySortFormat;
            case GridStringId.MenuColumnMaxSummaryTypeDescription:
                return GridStringId_MenuColumnMaxSummaryTypeDescription;
            case GridStringId.MenuColumnMinSummaryTypeDescription:
                return GridStringId_MenuColumnMinSummaryTypeDescription;
            case GridStringId.MenuColumnRemoveColumn:
                return GridStringId_MenuColumnRemoveColumn;
            case GridStringId.MenuColumnResetGroupSummarySort:
                return GridStringId_MenuColumnResetGroupSummarySort;
            case GridStringId.MenuColumnShowAutoFilter:
                return GridStringId_MenuColumnShowAutoFilter;
            case GridStringId.MenuColumnShowColumn:
                return GridStringId_MenuColumnShowColumn;
            case GridStringId.MenuColumnSortAscending:
                return GridStringId_MenuColumnSortAscending;
            case GridStringId.MenuColumnSortDescending:
                return GridStringId_MenuColumnSortDescending;
            case GridStringId.MenuColumnSortGroupBySummaryMenu:
                return GridStringId_MenuColumnSortGroupBySummaryMenu;
            case GridStringId.MenuColumnSumSummaryTypeDescription:
                return GridStringId_MenuColumnSumSummaryTypeDescription;
            case GridStringId.MenuColumnUnGroup:
                return GridStringId_MenuColumnUnGroup;
            // Footer menu ids mix plain labels with patterns. For example MenuFooterSum is the
            // menu caption, while MenuFooterSumFormat holds the pattern for the summary value
            // itself.
            case GridStringId.MenuFooterAddSummaryItem:
                return GridStringId_MenuFooterAddSummaryItem;
            case GridStringId.MenuFooterAllRows:
                return GridStringId_MenuFooterAllRows;
            case GridStringId.MenuFooterAverage:
                return GridStringId_MenuFooterAverage;
            // Every id ending in Format in this footer group, average, count, count group, custom,
            // max, min and sum, is a pattern. A value changed here without its placeholders would
            // show the text with the values left out.
            case GridStringId.MenuFooterAverageFormat:
                return GridStringId_MenuFooterAverageFormat;
            case GridStringId.MenuFooterClearSummaryItems:
                return GridStringId_MenuFooterClearSummaryItems;
            case GridStringId.MenuFooterCount:
                return GridStringId_MenuFooterCount;
            case GridStringId.MenuFooterCountFormat:
                return GridStringId_MenuFooterCountFormat;
            case GridStringId.MenuFooterCountGroupFormat:
                return GridStringId_MenuFooterCountGroupFormat;
            case GridStringId.MenuFooterCustomFormat:
                return GridStringId_MenuFooterCustomFormat;
            case GridStringId.MenuFooterHide:
                return GridStringId_MenuFooterHide;
            case GridStringId.MenuFooterMax:
                return GridStringId_MenuFooterMax;
            case GridStringId.MenuFooterMaxFormat:
                return GridStringId_MenuFooterMaxFormat;
            case GridStringId.MenuFooterMin:
                return GridStringId_MenuFooterMin;
            case GridStringId.MenuFooterMinFormat:
                return GridStringId_MenuFooterMinFormat;
            case GridStringId.MenuFooterMixed:
                return GridStringId_MenuFooterMixed;
            case GridStringId.MenuFooterMode:
                return GridStringId_MenuFooterMode;
            case GridStringId.MenuFooterNone:
                return GridStringId_MenuFooterNone;
            case GridStringId.MenuFooterSelection:
                return GridStringId_MenuFooterSelection;
            case GridStringId.MenuFooterShow:
                return GridStringId_MenuFooterShow;
            case GridStringId.MenuFooterSum:
                return GridStringId_MenuFooterSum;
            case GridStringId.MenuFooterSumFormat:
                return GridStringId_MenuFooterSumFormat;
            // Group panel and group row menu ids cover clearing the grouping, full collapse and
            // expand, showing and hiding the panel, and collapsing or expanding a single row.
            case GridStringId.MenuGroupPanelClearGrouping:
                return GridStringId_MenuGroupPanelClearGrouping;
            case GridStringId.MenuGroupPanelFullCollapse:
                return GridStringId_MenuGroupPanelFullCollapse;
            case GridStringId.MenuGroupPanelFullExpand:
                return GridStringId_MenuGroupPanelFullExpand;
            case GridStringId.MenuGroupPanelHide:
                return GridStringId_MenuGroupPanelHide;
            case GridStringId.MenuGroupPanelShow:
                return GridStringId_MenuGroupPanelShow;
            case GridStringId.MenuGroupRowCollapse:
                return GridStringId_MenuGroupRowCollapse;
            case GridStringId.MenuGroupRowExpand:
                return GridStringId_MenuGroupRowExpand;
            // The split item hide and show captions come as a pair, like the other show and hide
            // toggles above.
            case GridStringId.MenuHideSplitItem:
                return GridStringId_MenuHideSplitItem;
            case GridStringId.MenuShowSplitItem:
                return GridStringId_MenuShowSplitItem;
            // The no-search-results text is returned as stored, so an empty member value would
            // make an empty result set show nothing at all.
            case GridStringId.NoSearchResults:
                return GridStringId_NoSearchResults;
            // Popup filter ids give the all, blanks, custom and non-blanks entries of the column
            // filter dropdown.
            case GridStringId.PopupFilterAll:
                return GridStringId_PopupFilterAll;
            case GridStringId.PopupFilterBlanks:
                return GridStringId_PopupFilterBlanks;
            case GridStringId.PopupFilterCustom:
                return GridStringId_PopupFilterCustom;
            case GridStringId.PopupFilterNonBlanks:
                return GridStringId_PopupFilterNonBlanks;
            // Print designer ids name the banded, card, grid and layout views and the band header,
            // and give the designer description.
            case GridStringId.PrintDesignerBandedView:
                return GridStringId_PrintDesignerBandedView;
            case GridStringId.PrintDesignerBandHeader:
                return GridStringId_PrintDesignerBandHeader;
            case GridStringId.PrintDesignerCardView:
                return GridStringId_PrintDesignerCardView;
            case GridStringId.PrintDesignerDescription:
                return GridStringId_PrintDesignerDescription;
            case GridStringId.PrintDesignerGridView:
                return GridStringId_PrintDesignerGridView;
            case GridStringId.PrintDesignerLayoutView:
                return GridStringId_PrintDesignerLayoutView;
            // Search ids cover the band search prompt, the lookup's add-new button and its
            // missing-rows text.
            case GridStringId.SearchForBand:
                return GridStringId_SearchForBand;
            case GridStringId.SearchLookUpAddNewButton:
                return GridStringId_SearchLookUpAddNewButton;
            case GridStringId.SearchLookUpMissingRows:
                return GridStringId_SearchLookUpMissingRows;
            // The server request error and the two window captions are the last mapped ids, and
            // all three are returned as stored.
            case GridStringId.ServerRequestError:
                return GridStringId_ServerRequestError;
            case GridStringId.WindowErrorCaption:
                return GridStringId_WindowErrorCaption;
            case GridStringId.WindowWarningCaption:
                return GridStringId_WindowWarningCaption;
            // Every id without a case lands here, including any the enum defines that are not
            // listed above. The grid therefore never gets an unhandled id, and receives the text
            // the base GridLocalizer holds for it.
            default:
                // Calling the base rather than returning an empty string keeps unlisted captions
                // readable. Without this return the method would not compile, since a method that
                // returns a value must return on every path.
                return base.GetLocalizedString(id);
        }
    }
}
