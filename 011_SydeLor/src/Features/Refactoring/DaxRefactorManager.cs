/*
 * Drives three refactorings in a DAX editor: renaming a variable, UDF parameter or extension
 * column at all its occurrences, inlining a measure or UDF reference, and adding a measure or UDF
 * definition to a query DEFINE block or a DDL script. After each selection or content change,
 * DoRefactorCheck inspects the parsed node at the caret and records which actions apply, raising
 * CanRefactorSelectionChanged when the combined flag flips. Renaming runs as a mode:
 * RenameSelectionBegin collects the occurrence ranges, sets the editor's Refactoring state and
 * puts a selection in every range, the insert and delete handlers keep the ranges in step with the
 * text, and RenameSelectionEnd leaves the mode, either keeping the edits or writing the original
 * name back. The whole rename sits inside one undo action that is opened at begin and closed at
 * end.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Antlr4.Runtime;
using System.Windows.Forms;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Features.Refactoring;
using SydeLor.Utilities;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Util;
using Microsoft.AnalysisServices.Tabular;
using ObjectType = Microsoft.AnalysisServices.Tabular.ObjectType;
using Range = Dax.Analyzer.Util.Range;

namespace SydeLor.Features.Refactoring
{
    /// <summary>
    /// Holds the rename state that lives between RenameSelectionBegin and RenameSelectionEnd;
    /// outside that mode the candidate nodes only reflect the last DoRefactorCheck.
    /// </summary>
    [Localizable(false)]
    public class DaxRefactorManager
    {
        #region Fields
        private readonly Daxscilla daxscilla;
        /// <summary>
        /// Occurrence ranges of the name being renamed, with End exclusive, since a range's text is
        /// read as End minus Start characters. The insert and delete handlers shift only the
        /// entries after the edited one, so they rely on the list being in document order.
        /// </summary>
        private List<Range> refactorRanges;
        /// <summary>
        /// The range holding the caret when selections were last spread; the other ranges are
        /// positioned relative to it.
        /// </summary>
        private Range main;
        /// <summary>
        /// MultiPaste setting in force before the rename began; RenameSelectionEnd puts it back.
        /// </summary>
        private ScintillaNET.MultiPaste orgMultiPaste;
        /// <summary>
        /// Text of the first range when the rename began; a cancel writes it back into every range.
        /// </summary>
        private string OrgRefactorText;
        /// <summary>
        /// Selection bounds saved when a rename starts.
        /// </summary>
        private int OrgRefactorStart;
        private int OrgRefactorEnd;

        private DaxBaseNode renameNode;
        private DaxBaseNode inlineNode;
        private DaxBaseNode defineNode;

        /// <summary>
        /// True while the selection is spread over all ranges; cleared when the selection leaves
        /// them, so the user's own selection is reapplied only once.
        /// </summary>
        private bool IsRenamingSelection;

        /// <summary>
        /// Characters that stop an extension column from being offered for rename, and that are
        /// refused while one is being renamed.
        /// </summary>
        private static char[] preventColumnRefactorChars = new[] {'"', '\'', '[', ']'};
        #endregion

        #region Constructor
        /// <summary>
        /// Subscribes to the editor's modification and UI events; every handler except UpdateUI
        /// returns at once unless the editor is in the Refactoring state.
        /// </summary>
        internal DaxRefactorManager(Daxscilla daxscilla)
        {
            this.daxscilla = daxscilla;

            this.daxscilla.Insert += DaxscillaOnInsert;
            this.daxscilla.Delete += DaxscillaOnDelete;
            this.daxscilla.BeforeInsert += DaxscillaOnBeforeInsert;
            this.daxscilla.BeforeDelete += DaxscillaOnBeforeDelete;
            this.daxscilla.UpdateUI += DaxscillaOnUpdateUI;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Gives every range its own selection and marks all ranges with indicator 3. With
        /// entireRange each range is selected whole; otherwise each copies the user's selection in
        /// main, keeping the anchor at the same distance from Start and the caret at the same
        /// distance from End. Example: main 10..15 with anchor 12 and caret 15 makes range 30..35
        /// get anchor 32 and caret 35. Nothing happens when the caret lies in no range.
        /// </summary>
        private void SelectAllRefactorRanges(bool entireRange)
        {
            daxscilla.IndicatorCurrent = 3;

            // Anchor and caret are read before any selection call below replaces them.
            var currentPosition = daxscilla.AnchorPosition;
            var currentEnd = daxscilla.CurrentPosition;

            main = refactorRanges.FirstOrDefault(i =>
                    i.Start <= daxscilla.CurrentPosition && i.End >= daxscilla.CurrentPosition
                );

            if (main is null)
            {
                return;
            }

            bool first = true;
            foreach (Range range in refactorRanges)
            {
                var offsetPosition = range.Start + (entireRange ? 0 : currentPosition - main.Start);
                var offsetEnd = range.End + (entireRange ? 0 : currentEnd - main.End);

                // The first range other than main replaces the existing selection; later ones are
                // added to it.
                if (first && range != main)
                {
                    daxscilla.SetSelection(offsetEnd, offsetPosition);
                    first = false;
                }
                else if (range != main)
                {
                    daxscilla.AddSelection(offsetEnd, offsetPosition);
                }
                daxscilla.IndicatorFillRange(range.Start, range.End - range.Start);
            }

            // The main range's selection is added last, which makes it the editor's main
            // selection; when it is the only range, SetSelection is used instead.
            if (entireRange)
            {
                if (first)
                {
                    daxscilla.SetSelection(main.End, main.Start);
                    return;
                }
                daxscilla.AddSelection(main.End, main.Start);
                return;
            }
            if (first)
            {
                daxscilla.SetSelection(currentEnd, currentPosition);
                return;
            }
            daxscilla.AddSelection(currentEnd, currentPosition);
        }

        /// <summary>
        /// Outside rename mode, any selection or content change re-evaluates the node at the caret.
        /// In rename mode a content change re-spreads the selections over the adjusted ranges,
        /// while a selection-only change goes to DoRefactorCheck, which tests whether the selection
        /// is still inside the ranges.
        /// </summary>
        private void DaxscillaOnUpdateUI(object sender, ScintillaNET.UpdateUIEventArgs e)
        {
            if (e.Change.HasFlag(ScintillaNET.UpdateChange.Selection) || e.Change.HasFlag(ScintillaNET.UpdateChange.Content))
            {
                if(daxscilla.IsRefactoring is false)
                {
                    DoRefactorCheck();
                    return;
                }
            }

            if(e.Change.HasFlag(ScintillaNET.UpdateChange.Content) && daxscilla.IsRefactoring)
            {
                SelectAllRefactorRanges(false);
                return;
            }

            if (e.Change.HasFlag(ScintillaNET.UpdateChange.Selection) && daxscilla.IsRefactoring)
            {
                DoRefactorCheck();
                return;
            }
        }


        /// <summary>
        /// Shrinks the range where the deletion starts by the deleted length and moves every later
        /// range back by the same amount; earlier ranges stay as they are. Example: ranges [5,9)
        /// and [20,24), deleting one character at 7, become [5,8) and [19,23). User deletions that
        /// do not fit inside a range have already ended rename mode in DaxscillaOnBeforeDelete, so
        /// they stop at the first check.
        /// </summary>
        private void DaxscillaOnDelete(object sender, ScintillaNET.ModificationEventArgs e)
        {
            if (!daxscilla.IsRefactoring) return;

            int i = refactorRanges.FirstIndexOf(r =>
                e.Position >= r.Start
                && !(e.Position > r.End)
            );
            if (i < 0) return;

            var adjustBy = e.Text.Length;
            for (int k = i; k < refactorRanges.Count; k++)
            {
                var range = refactorRanges[k];
                range.End -= adjustBy;
                if (k > i)
                {
                    range.Start -= adjustBy;
                }
            }
        }
        /// <summary>
        /// Ends rename mode, keeping the edits, when the user deletes text that is not wholly
        /// inside one range; deletions not flagged as user edits pass through.
        /// </summary>
        private void DaxscillaOnBeforeDelete(object sender, ScintillaNET.BeforeModificationEventArgs e)
        {
            if (!daxscilla.IsRefactoring) return;

            if (e.Source.HasFlag(ScintillaNET.ModificationFlags.User) && !InRefactorRange(e.Position, e.Text.Length))
            {
                RenameSelectionEnd(false);
            }
        }
        /// <summary>
        /// Ends rename mode, keeping the edits, when the user types outside every range; the zero
        /// length lets an insertion exactly at a range's Start or End still count as inside.
        /// </summary>
        private void DaxscillaOnBeforeInsert(object sender, ScintillaNET.BeforeModificationEventArgs e)
        {
            if (!daxscilla.IsRefactoring) return;

            if (e.Source.HasFlag(ScintillaNET.ModificationFlags.User) && !InRefactorRange(e.Position, 0))
            {
                RenameSelectionEnd(false);
            }
        }

        /// <summary>
        /// Grows the range that contains the insertion point, including an insertion right at its
        /// End, and moves later ranges forward. Example: ranges [5,8) and [20,23), inserting two
        /// characters at 8, become [5,10) and [22,25).
        /// </summary>
        private void DaxscillaOnInsert(object sender, ScintillaNET.ModificationEventArgs e)
        {
            if (!daxscilla.IsRefactoring) return;

            int i = refactorRanges.FirstIndexOf(r =>
                e.Position >= r.Start
                && !(e.Position > r.End)
            );
            if (i < 0) return;

            var adjustBy = e.Text.Length;
            for (int k = i; k < refactorRanges.Count; k++)
            {
                var range = refactorRanges[k];
                range.End += adjustBy;
                if (k > i)
                {
                    range.Start += adjustBy;
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Range containing the editor Position, with both edges counted as inside; null when there
        /// is none.
        /// </summary>
        private Range CurrentRange()
            => refactorRanges.FirstOrDefault(r =>
                daxscilla.Position >= r.Start
                && !(daxscilla.Position > r.End)
                );

        /// <summary>
        /// True when the span from position to position plus length fits within a single range.
        /// Example: for range [10,15), position 12 with length 3 fits, but with length 4 it does
        /// not.
        /// </summary>
        private bool InRefactorRange(int position, int length)
        {
            return refactorRanges.Any(r =>
                position >= r.Start
                && !(position + length > r.End)
            );
        }

        /// <summary>
        /// Offers inlining for measure references that resolve to a model measure or to a
        /// declaration in the text, and for UDF calls that resolve to a model function or a
        /// declaration.
        /// </summary>
        private void DoInlineCheck(DaxBaseNode node)
        {
            switch (node)
            {
                case MeasureRefNode mrn when mrn.Measure != null || mrn.DeclarationNode != null:
                    inlineNode = mrn;
                    InlineInfo = InlineInfo.Measure;
                    break;
                case UdfInvocationNode uin when uin.Udf != null || uin.UdfDeclarationNode != null:
                    inlineNode = uin;
                    InlineInfo = InlineInfo.Udf;
                    break;
                default:
                    inlineNode = null;
                    InlineInfo = InlineInfo.NA;
                    break;
            }
        }

        /// <summary>
        /// Offers Define only for references that resolve to a model measure or function, since the
        /// scripter works from that object, and never in DAXExpression mode.
        /// </summary>
        private void DoDefineCheck(DaxBaseNode node)
        {
            switch (node)
            {
                case MeasureRefNode mrn when mrn.Measure != null && daxscilla.DaxEditMode != DaxEditMode.DAXExpression:
                    defineNode = mrn;
                    DefineInfo = DefineInfo.Measure;
                    break;
                case UdfInvocationNode uin when uin.Udf != null && daxscilla.DaxEditMode != DaxEditMode.DAXExpression:
                    defineNode = uin;
                    DefineInfo = DefineInfo.Udf;
                    break;
                default:
                    defineNode = null;
                    DefineInfo = DefineInfo.NA;
                    break;
            }
        }

        /// <summary>
        /// Picks the node to rename and its kind, leaving renameNode null for anything else, after
        /// which DoRefactorCheck resets RenameInfo. A variable declaration qualifies only when its
        /// name length equals its character span and the caret is on the name or just after it; for
        /// a five-character name at 10..14 that is caret 10 through 15.
        /// </summary>
        private void DoRenameCheck(DaxBaseNode node)
        {
            switch (node)
            {
                case VariableDeclarationNode { Name: not null } decl
                when decl.Name.Length == decl.NameToChar - decl.NameFromChar + 1 && daxscilla.CurrentPosition >= decl.NameFromChar && daxscilla.CurrentPosition <= decl.NameToChar + 1:
                    RenameInfo = RenameInfo.Variable;
                    renameNode = node;
                    break;
                // A variable reference counts as a parameter rename when its variable is a UDF
                // parameter.
                case VariableRefNode varNode:
                    RenameInfo = varNode.Variable is UdfParamAbstract ? RenameInfo.Parameter : RenameInfo.Variable;
                    renameNode = node;
                    break;
                // The caret must be on the parameter name or directly after it.
                case UdfParamDefinitionNode paramNode when daxscilla.CurrentPosition >= paramNode.FromChar && daxscilla.CurrentPosition <= paramNode.FromChar + paramNode.Parameter.Name.Length:
                    RenameInfo = RenameInfo.Parameter;
                    renameNode = node;
                    break;
                // Extension column names qualify only when they contain none of the quote or
                // bracket characters.
                case ColumnNameNode { Value: var extName } when extName.IndexOfAny(preventColumnRefactorChars) == -1:
                case ColumnRefNode { Column.ExtensionColumnName: { Value: var extName2 } } when extName2.IndexOfAny(preventColumnRefactorChars) == -1:
                    RenameInfo = RenameInfo.ExtensionColumn;
                    renameNode = node;
                    break;
                default:
                    renameNode = null;
                    break;
            }
        }

        /// <summary>
        /// In rename mode this only toggles the spread selection: a selection inside a range
        /// spreads over all ranges, and one outside them reapplies the user's anchor and caret
        /// once. Otherwise it rebuilds the rename, inline and define candidates from the caret
        /// node, which needs a finished parse and an error-free node, and fires
        /// CanRefactorSelectionChanged only when the combined result differs from the stored one.
        /// </summary>
        internal void DoRefactorCheck()
        {
            if (daxscilla.IsRefactoring)
            {
                if (!InRefactorRange(daxscilla.SelectionStart, daxscilla.SelectionEnd - daxscilla.SelectionStart))
                {
                    if (IsRenamingSelection)
                    {
                        IsRenamingSelection = false;
                        daxscilla.SetSel(daxscilla.AnchorPosition, daxscilla.CurrentPosition);
                    }
                }
                else
                {
                    IsRenamingSelection = true;
                    SelectAllRefactorRanges(false);
                }
                return;
            }


            var node = daxscilla.CurrentNode;
            if (daxscilla.ParseInfo.ParsingCompleted && node != null && node.HasError == false)
            {
                DoRenameCheck(node);
                DoInlineCheck(node);
                DoDefineCheck(node);
            }
            else
            {
                renameNode = null;
                inlineNode = null;
                defineNode = null;
            }

            // DoRenameCheck does not clear RenameInfo on its default path, and the failed-parse
            // branch skips it entirely, so it is reset here.
            if (renameNode is null)
            {
                RenameInfo = RenameInfo.NA;
            }

            var newValue = CanRenameSelection || CanInlineSelection || CanDefineSelection;
            if (newValue != CanRefactorSelection)
            {
                CanRefactorSelection = newValue;
                CanRefactorSelectionChanged?.Invoke(this, new EventArgs());
            }
            return;
        }

        /// <summary>
        /// Returns true for characters the current rename kind does not accept, and false
        /// otherwise, including when rename mode is off or the kind is Parameter. For variables,
        /// letters and underscores pass, digits pass except at the range start, and a caret outside
        /// every range also gives false. For extension columns, only the quote and bracket
        /// characters return true.
        /// </summary>
        internal bool HandleKeyPress(char c)
        {
            if (daxscilla.IsRefactoring)
            {
                if (RenameInfo == RenameInfo.Variable)
                {
                    var range = CurrentRange();
                    if (range == null) return false;

                    if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z' || c == '_')
                    {
                        return false;
                    }

                    else if (c >= '0' && c <= '9' && daxscilla.Position > range.Start)
                    {
                        return false;
                    }
                    return true;

                }
                else if (RenameInfo == RenameInfo.ExtensionColumn)
                {
                    if (preventColumnRefactorChars.Contains(c))
                    {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Escape ends rename mode and restores the original name; Return sets an empty selection
        /// at the caret through SetSel. Always returns false.
        /// </summary>
        internal bool HandleKeyDown(Keys keyCode)
        {
            if (daxscilla.IsRefactoring)
            {
                if (keyCode == Keys.Escape)
                {
                    RenameSelectionEnd(true);
                }
                if (keyCode == Keys.Return)
                {
                    daxscilla.SetSel(daxscilla.CurrentPosition, daxscilla.CurrentPosition);
                }
            }
            return false;
        }
        #endregion

        #region Public Members
        public bool CanRenameSelection => renameNode != null;
        /// <summary>
        /// Covers any measure reference, but a UDF call only when it has no parse error.
        /// </summary>
        public bool CanInlineSelection => inlineNode is MeasureRefNode or UdfInvocationNode { HasError: false };
        public bool CanDefineSelection => defineNode is MeasureRefNode or UdfInvocationNode;
        /// <summary>
        /// Stored union of the three Can properties, updated by DoRefactorCheck.
        /// </summary>
        public bool CanRefactorSelection { get; private set; }
        public event EventHandler CanRefactorSelectionChanged;
        public RenameInfo RenameInfo { get; private set; }
        public DefineInfo DefineInfo { get; private set; }
        public InlineInfo InlineInfo { get; private set; }

        /// <summary>
        /// A rename already in progress is ended with its edits kept, and the candidates are
        /// re-read, before a new one starts. MultiPaste is set to Each so that a paste lands in
        /// every selection.
        /// </summary>
        public void RenameSelectionBegin()
        {
            if (daxscilla.IsRefactoring)
            {
                RenameSelectionEnd(false);
                DoRefactorCheck();
            }
            if (!CanRenameSelection) return;

            orgMultiPaste = daxscilla.MultiPaste;
            daxscilla.MultiPaste = ScintillaNET.MultiPaste.Each;
            refactorRanges = null;

            switch (renameNode)
            {
                case VariableDeclarationNode vdn:
                    refactorRanges = Dax.Analyzer.Util.Refactoring.Refactor(vdn);
                    break;
                case UdfParamDefinitionNode pdn:
                    refactorRanges = Dax.Analyzer.Util.Refactoring.Refactor(pdn);
                    break;
                // A reference to a UDF parameter is renamed from the parameter's definition, so
                // the definition and all its uses are covered.
                case VariableRefNode vrn when vrn.Variable is UdfParamAbstract upa && upa.DeclaringNode is UdfParamDefinitionNode paramDecl:
                    refactorRanges = Dax.Analyzer.Util.Refactoring.Refactor(paramDecl);
                    break;
                // Other variable references reach their declaration through the parent of the
                // variable's expression.
                case VariableRefNode vrn:
                    refactorRanges = Dax.Analyzer.Util.Refactoring.Refactor(vrn.Variable.Expression.Parent as VariableDeclarationNode);
                    break;
                case ColumnNameNode cnn:
                    refactorRanges = Dax.Analyzer.Util.Refactoring.Refactor(cnn);
                    break;
                case ColumnRefNode crn:
                    refactorRanges = Dax.Analyzer.Util.Refactoring.Refactor(crn.Column.ExtensionColumnName);
                    break;
            }

            // User clicked a variable without name but having whitespace or misc chars. Since it yields no refactoring ranges. 
            if (refactorRanges is null || refactorRanges.Count == 0)
            {
                return;
            }

            // Opens the undo action that RenameSelectionEnd closes, so all typing during the
            // rename undoes as one step. Only the first range's text is kept for a cancel.
            daxscilla.BeginUndoAction();
            daxscilla.State = daxscilla.State | DaxscillaState.Refactoring;
            IsRenamingSelection = true;
            OrgRefactorText = daxscilla.GetTextRange(refactorRanges[0].Start, refactorRanges[0].End - refactorRanges[0].Start);
            OrgRefactorStart = daxscilla.SelectionStart;
            OrgRefactorEnd = daxscilla.SelectionEnd;

            // Selects every range whole, so typing replaces the name everywhere at once.
            SelectAllRefactorRanges(true);


            return;
        }

        /// <summary>
        /// The Refactoring flag is cleared first, so the modification handlers ignore the
        /// replacements below and neither shift the ranges nor end the mode again.
        /// </summary>
        public void RenameSelectionEnd(bool cancel)
        {
            daxscilla.State = daxscilla.State & (~DaxscillaState.Refactoring);
            IsRenamingSelection = false;

            if (cancel)
            {
                // Ranges are restored from last to first, so replacing one never moves the start
                // of a range still to be processed. Example: 'ab' renamed to 'abcd' in [5,9) and
                // [20,24); restoring [20,24) first leaves [5,9) valid, while the other order would
                // leave the second range two characters off.
                for (int i = refactorRanges.Count - 1; i >= 0; i--)
                {
                    var range = refactorRanges[i];

                    daxscilla.ReplaceRange(range.Start, range.End, OrgRefactorText, true);

                    // The caret ends up just after the restored name in the range it was in.
                    if (daxscilla.CurrentPosition >= range.Start && daxscilla.CurrentPosition <= range.End)
                    {
                        daxscilla.SetSel(range.Start + OrgRefactorText.Length, range.Start + OrgRefactorText.Length);
                    }
                }
                OrgRefactorText = null;
            }
            // Removes the range markers and closes the undo action opened by RenameSelectionBegin,
            // then puts MultiPaste back.
            daxscilla.IndicatorCurrent = 3;
            daxscilla.IndicatorClearRange(0, daxscilla.TextLength);
            daxscilla.EndUndoAction();

            daxscilla.MultiPaste = orgMultiPaste;
        }

        /// <summary>
        /// Inlines the caret reference chosen by DoRefactorCheck; does nothing when inlining is not
        /// offered.
        /// </summary>
        public void InlineSelection()
        {
            if (!CanInlineSelection) return;

            if (inlineNode is MeasureRefNode mrn)
            {
                InlineMeasureSelection(mrn);
            }
            if (inlineNode is UdfInvocationNode uin)
            {
                InlineUdfSelection(uin);
            }
        }

        /// <summary>
        /// The node's indentation is passed so the inliner can lay out the function body, and a
        /// null result leaves the text unchanged. The node span, with ToChar inclusive, is
        /// replaced, and the inserted text is selected with the caret at its end.
        /// </summary>
        private void InlineUdfSelection(UdfInvocationNode node)
        {
            var details = NodeIndentHelper.GetNodeIndentDetails(daxscilla, inlineNode, daxscilla.FormattingOptions);
            var inlineResult = Inliner.InlineUdf(node, details, daxscilla.Text, daxscilla.FormattingOptions);
            if (inlineResult is null)
            {
                return;
            }

            daxscilla.ReplaceRange(node.FromChar, inlineNode.ToChar + 1, inlineResult, true);
            daxscilla.SetSelection(node.FromChar + inlineResult.Length, inlineNode.FromChar);
        }

        /// <summary>
        /// Takes the measure's expression from the model when the reference resolves there;
        /// otherwise from the DEFINE MEASURE declaration in query mode, or from the DDL measure
        /// object in designer mode. When the expression analyzes without errors, unqualified column
        /// references are rewritten through GetColumnReference.
        /// </summary>
        private void InlineMeasureSelection(MeasureRefNode node)
        {
            var measure = node.Measure;
            if (measure is not null)
            {
                var ev = AstHelper.BuildMeasure(daxscilla.Model, measure.Table, measure.Expression);
                string expr = ev.HasError ? measure.Expression : AstHelper.FixUnqualifiedColumns(measure.Expression, ev.SemanticTree, GetColumnReference);
                ReplaceInlinedMeasureRef(node, expr, ev);
                return;
            }

            if (daxscilla.DaxEditMode == DaxEditMode.DAXQueries)
            {
                var declarationNode = node.DeclarationNode as MeasureDeclarationNode;
                if (declarationNode is { MeasureExpression: not null })
                {
                    // The expression text is read from the editor, with ToChar inclusive.
                    var expr = daxscilla.GetTextRange(declarationNode.MeasureExpression.FromChar, declarationNode.MeasureExpression.ToChar - declarationNode.MeasureExpression.FromChar + 1);
                    var ev = AstHelper.BuildMeasure(daxscilla.Model, declarationNode.Table, expr);
                    expr = ev.HasError ? expr : AstHelper.FixUnqualifiedColumns(expr, ev.SemanticTree, GetColumnReference);
                    ReplaceInlinedMeasureRef(node, expr, ev);
                }
            }
            if (daxscilla.DaxEditMode == DaxEditMode.DAXDesigner)
            {
                if (node.DeclarationNode is DdlObjectNode { ObjectType: ObjectType.Measure } declarationNode)
                {
                    var expr = daxscilla.GetTextRange(declarationNode.Expression.FromChar, declarationNode.Expression.ToChar - declarationNode.Expression.FromChar + 1);
                    string inlineExpr = expr;
                    var ev = (SemanticAnalysis)null;
                    // If the table named by the DDL object is not in the model, no analysis is
                    // made and the expression is inserted as written; the null analysis then makes
                    // ReplaceInlinedMeasureRef apply context transition whenever the reference has
                    // an implicit one.
                    Table table = daxscilla.Model.Tables.Find(declarationNode.TableName);
                    if (table is not null)
                    {
                        ev = AstHelper.BuildMeasure(daxscilla.Model, table, expr);
                        inlineExpr = ev.HasError ? expr : AstHelper.FixUnqualifiedColumns(expr, ev.SemanticTree, GetColumnReference);
                    }
                    ReplaceInlinedMeasureRef(node, inlineExpr, ev);
                }
            }
        }

        /// <summary>
        /// Replaces the reference span with the inlined expression and selects the inserted
        /// expression, with the caret at its end.
        /// </summary>
        private void ReplaceInlinedMeasureRef(MeasureRefNode node, string expr, SemanticAnalysis measureAnalysis)
        {
            DaxLocale daxLocale = daxscilla.DaxSettings.DaxLocale;

            // Context transition is needed iff measure is called implicitly due to context transition and either the measure could not be analyzed or is context transition sensitive.
            var needsContextTransition = node.ImplicitContextTransition != null && (measureAnalysis is null || measureAnalysis.HasError || Inliner.IsContextTransitionSensitive(measureAnalysis.SemanticTree));

            expr = Inliner.InlineMeasure(expr, needsContextTransition, daxLocale);
            var exprAppend = expr;

            // If the inlined text ends in a line comment and code follows the reference on the
            // same line, a line break and the node's indent are appended so that code is not
            // swallowed by the comment. The appended part is left out of the selection.
            if (DaxCommentHelper.EndsWithLineComment(expr, daxLocale) && HasCodeAfterInlineNodeOnSameLine())
            {
                var details = NodeIndentHelper.GetNodeIndentDetails(daxscilla, inlineNode, daxscilla.FormattingOptions);
                exprAppend = $"{expr}\r\n{FormattingUtil.GetIndent(details.IndentLevel, daxscilla.FormattingOptions)}";
            }

            // Carriage returns are dropped from both strings; since exprAppend begins with expr,
            // expr's length still marks where the expression ends inside the inserted text.
            expr = expr.Replace("\r", "");
            exprAppend = exprAppend.Replace("\r", "");
            daxscilla.ReplaceRange(inlineNode.FromChar, inlineNode.ToChar + 1, exprAppend, true);
            daxscilla.SetSelection(inlineNode.FromChar + expr.Length, inlineNode.FromChar);
        }

        /// <summary>
        /// Looks at the rest of the line after the reference's last character; whitespace,
        /// including the line ending, counts as no code.
        /// </summary>
        private bool HasCodeAfterInlineNodeOnSameLine()
        {
            var afterPosition = inlineNode.ToChar + 1;
            var scintillaLine = daxscilla.GetLine(daxscilla.LineFromPosition(inlineNode.ToChar));
            if (afterPosition >= scintillaLine.EndPosition)
            {
                return false;
            }

            return string.IsNullOrWhiteSpace(daxscilla.GetTextRange(afterPosition, scintillaLine.EndPosition - afterPosition)) is false;
        }

        /// <summary>
        /// Column formatter handed to FixUnqualifiedColumns, following the editor's formatting
        /// options.
        /// </summary>
        private string GetColumnReference(DaxColumn column)
        {
            return FormattingUtil.GetRef(column, daxscilla.FormattingOptions);
        }

        /// <summary>
        /// Adds a definition for the caret reference, passing includeDependencies on to the
        /// scripter; does nothing when Define is not offered.
        /// </summary>
        public void DefineSelection(bool includeDependencies)
        {
            if (!CanDefineSelection) return;

            if (defineNode is MeasureRefNode mrn)
            {
                DefineMeasureSelection(mrn, includeDependencies);
            }
            if (defineNode is UdfInvocationNode uin)
            {
                DefineUdfSelection(uin, includeDependencies);
            }
        }

        /// <summary>
        /// In query mode it acts only when the reference's declaration is not already among the
        /// query's measure declarations; in designer mode, only when no DDL measure object has the
        /// same table and name, compared with EqualsI. Query definitions are scripted without
        /// properties, DDL ones with them.
        /// </summary>
        private void DefineMeasureSelection(MeasureRefNode node, bool includeDependencies)
        {
            if (daxscilla.DaxEditMode == DaxEditMode.DAXQueries)
            {
                if (daxscilla.ParseInfo?.SyntaxTree is QueryNode queryNode && queryNode.MeasureDeclarations.Any(mdn => mdn == node.DeclarationNode) == false)
                {
                    var opt = new DaxScriptOptions { IncludeProperties = false, IncludeCommentHeader = daxscilla.RefactorSettings.QueryDefine_IncludeCommentHeader, IncludeDependencies = includeDependencies };
                    // Model measures matching those the query already declares are passed to the
                    // scripter; declarations whose measure cannot be found are dropped.
                    var existingMeasures = queryNode.MeasureDeclarations.Select(mdn => mdn.Table?.Measures.Find(mdn.MeasureName)).Where(m => m != null).ToList();

                    // Inside an EVALUATE, the definition goes right before it, preceded by a
                    // DEFINE keyword when the query has no define block yet.
                    var firstAncestor = defineNode.GetFirstAncestor<EvaluateNode>(true);
                    if (firstAncestor != null)
                    {
                        daxscilla.ReplaceRange(firstAncestor.FromChar, firstAncestor.FromChar, $"{((queryNode.HasDefineBlock) ? "" : $"DEFINE{Environment.NewLine}")}{DaxScripter.Script(node.Measure, daxscilla.FormattingOptions, opt, existingMeasures)}{Environment.NewLine}{Environment.NewLine}", true);
                        return;
                    }

                    // Otherwise it goes before the first ancestor this predicate accepts, and no
                    // DEFINE keyword is added.
                    var nextDefineAncestor = defineNode.GetFirstAncestor(n => (n is not MeasureDeclarationNode && n is not ColumnDeclarationNode && n is not TableDeclarationNode && n is not FunctionDeclarationNode) || n is VariableDeclarationNode { Parent: QueryNode });
                    if (nextDefineAncestor != null)
                    {
                        daxscilla.ReplaceRange(nextDefineAncestor.FromChar, nextDefineAncestor.FromChar, $"{DaxScripter.Script(node.Measure, daxscilla.FormattingOptions, opt, existingMeasures)}{Environment.NewLine}{Environment.NewLine}", true);
                    }
                }
            }

            if (daxscilla.DaxEditMode == DaxEditMode.DAXDesigner)
            {
                if (daxscilla.ParseInfo?.SyntaxTree is DdlNode ddlNode && node.Measure is not null && ddlNode.Objects.Any(d => d.ObjectType == ObjectType.Measure && Dax.Analyzer.Util.DaxObjectNameComparison.EqualsI(d.TableName, node.Measure.Table?.Name) && Dax.Analyzer.Util.DaxObjectNameComparison.EqualsI(d.Name, node.Measure.Name)) == false)
                {
                    var opt = new DaxScriptOptions { IncludeProperties = true, IncludeCommentHeader = daxscilla.RefactorSettings.DdlDefine_IncludeCommentHeader, IncludeDependencies = includeDependencies };
                    // Model measures for every measure object already in the script, looked up by
                    // table and name; those not found are dropped.
                    var existingMeasures = ddlNode.Objects.Where(o => o.ObjectType == ObjectType.Measure).Select(o =>
                    {
                        return daxscilla.Model.Tables.Find(o.TableName)?.Measures.Find(o.Name);
                    }).Where(m => m != null).ToList();

                    // Only a reference inside a DDL object gets a definition, which is placed
                    // ahead of that object.
                    var firstDefineAncestor = defineNode.GetFirstAncestor<DdlObjectNode>(true);
                    if (firstDefineAncestor is null) return;

                    var measureScript = DaxScripter.Script(node.Measure, daxscilla.FormattingOptions, opt, existingMeasures);

                    // Walks back from the token just before the object, skipping comment tokens
                    // and hidden tokens with at most one line feed, so comments directly above the
                    // object stay with it. It stops at a hidden token with two or more line feeds,
                    // or at any other token. Example: with a blank line lexed as one hidden token,
                    // then a comment line, then the object, the walk stops at the blank line and
                    // the definition goes right before the comment.
                    var tokenIndex = daxscilla.GetTokenIndexAtPos(firstDefineAncestor.FromChar - 1);
                    while (tokenIndex >= 0)
                    {
                        var token = daxscilla.Tokens[tokenIndex];
                        if (token.Channel == DaxParser.Comments)
                        {
                            tokenIndex--;
                            continue;
                        }
                        else if (token.Channel == DaxParser.Hidden)
                        {
                            if (token.Text.Count(c => c == '\n') > 1)
                            {
                                break;
                            }
                            tokenIndex--;
                            continue;
                        }
                        break;
                    }
                    // StopIndex is inclusive in ANTLR tokens, hence the plus one; when no token is
                    // left, the insertion goes at the document start.
                    daxscilla.InsertText(tokenIndex >= 0 ? daxscilla.Tokens[tokenIndex].StopIndex + 1 : 0, $"{measureScript}{Environment.NewLine}{Environment.NewLine}");
                }
            }
        }
        /// <summary>
        /// Follows the flow of DefineMeasureSelection for functions: query mode checks the query's
        /// function declarations, and designer mode matches DDL function objects by name alone with
        /// EqualsI.
        /// </summary>
        private void DefineUdfSelection(UdfInvocationNode node, bool includeDependencies)
        {
            if (daxscilla.DaxEditMode == DaxEditMode.DAXQueries)
            {
                if (daxscilla.ParseInfo?.SyntaxTree is QueryNode queryNode && queryNode.FunctionDeclarations.Any(udn => udn == node.UdfDeclarationNode) == false)
                {
                    var opt = new DaxScriptOptions { IncludeProperties = false, IncludeCommentHeader = daxscilla.RefactorSettings.QueryDefine_IncludeCommentHeader, IncludeDependencies = includeDependencies };
                    // Model functions for the functions the query already declares, looked up by
                    // name and passed to the scripter.
                    var existingFunctions = queryNode.FunctionDeclarations.Select(udn => daxscilla.Model?.Functions.Find(udn.FunctionName)).ToList();

                    // Inside an EVALUATE, the function is placed before it, with DEFINE added when
                    // the query has no define block.
                    var firstAncestor = defineNode.GetFirstAncestor<EvaluateNode>(true);
                    if (firstAncestor != null)
                    {
                        daxscilla.ReplaceRange(firstAncestor.FromChar, firstAncestor.FromChar, $"{((queryNode.HasDefineBlock) ? "" : $"DEFINE{Environment.NewLine}")}{DaxScripter.Script(node.Udf, daxscilla.FormattingOptions, opt, existingFunctions)}{Environment.NewLine}{Environment.NewLine}", true);
                        return;
                    }

                    var nextDefineAncestor = defineNode.GetFirstAncestor(n => (n is not MeasureDeclarationNode && n is not ColumnDeclarationNode && n is not TableDeclarationNode && n is not FunctionDeclarationNode) || n is VariableDeclarationNode { Parent: QueryNode });
                    if (nextDefineAncestor != null)
                    {
                        daxscilla.ReplaceRange(nextDefineAncestor.FromChar, nextDefineAncestor.FromChar, $"{DaxScripter.Script(node.Udf, daxscilla.FormattingOptions, opt, existingFunctions)}{Environment.NewLine}{Environment.NewLine}", true);
                    }
                }
            }

            if (daxscilla.DaxEditMode == DaxEditMode.DAXDesigner)
            {
                if (daxscilla.ParseInfo?.SyntaxTree is DdlNode ddlNode && node.Udf is not null && ddlNode.Objects.Any(d => d.ObjectType == ObjectType.Function && Dax.Analyzer.Util.DaxObjectNameComparison.EqualsI(d.Name, node.Udf.Name)) == false)
                {
                    var opt = new DaxScriptOptions { IncludeProperties = true, IncludeCommentHeader = daxscilla.RefactorSettings.DdlDefine_IncludeCommentHeader, IncludeDependencies = includeDependencies };
                    // Model functions for each function object already in the script, found by
                    // name.
                    var existingFunctions = ddlNode.Objects.Where(o => o.ObjectType == ObjectType.Function).Select(o =>
                    {
                        return daxscilla.Model.Functions.Find(o.Name);
                    }).ToList();

                    // Uses the same insertion point search as for measures: ahead of the enclosing
                    // DDL object, moved up past the comments that directly precede it.
                    var firstDefineAncestor = defineNode.GetFirstAncestor<DdlObjectNode>(true);
                    if (firstDefineAncestor is null) return;

                    var functionScript = DaxScripter.Script(node.Udf, daxscilla.FormattingOptions, opt, existingFunctions);

                    var tokenIndex = daxscilla.GetTokenIndexAtPos(firstDefineAncestor.FromChar - 1);
                    while (tokenIndex >= 0)
                    {
                        var token = daxscilla.Tokens[tokenIndex];
                        if (token.Channel == DaxParser.Comments)
                        {
                            tokenIndex--;
                            continue;
                        }
                        else if (token.Channel == DaxParser.Hidden)
                        {
                            if (token.Text.Count(c => c == '\n') > 1)
                            {
                                break;
                            }
                            tokenIndex--;
                            continue;
                        }
                        break;
                    }
                    // Inserts after the stopping token, or at position 0 when no token remains.
                    daxscilla.InsertText(tokenIndex >= 0 ? daxscilla.Tokens[tokenIndex].StopIndex + 1 : 0, $"{functionScript}{Environment.NewLine}{Environment.NewLine}");
                }
            }
        }
        #endregion
    }
}
