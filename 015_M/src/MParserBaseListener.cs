using System.Diagnostics;
using System.CodeDom.Compiler;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

/// <summary>
/// This class provides an empty implementation of <see cref="IMParserListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.13.1")]
[System.Diagnostics.DebuggerNonUserCode]
[System.CLSCompliant(false)]
public class MParserBaseListener : IMParserListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.compileUnit"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCompileUnit([NotNull] MParser.CompileUnitContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.compileUnit"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCompileUnit([NotNull] MParser.CompileUnitContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.expressionDocument"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpressionDocument([NotNull] MParser.ExpressionDocumentContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.expressionDocument"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpressionDocument([NotNull] MParser.ExpressionDocumentContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>metaExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMetaExpr([NotNull] MParser.MetaExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>metaExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMetaExpr([NotNull] MParser.MetaExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>ifExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIfExpr([NotNull] MParser.IfExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>ifExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIfExpr([NotNull] MParser.IfExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>functionExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunctionExpr([NotNull] MParser.FunctionExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>functionExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunctionExpr([NotNull] MParser.FunctionExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>letExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLetExpr([NotNull] MParser.LetExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>letExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLetExpr([NotNull] MParser.LetExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>asExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAsExpr([NotNull] MParser.AsExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>asExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAsExpr([NotNull] MParser.AsExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>errHandlingExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterErrHandlingExpr([NotNull] MParser.ErrHandlingExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>errHandlingExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitErrHandlingExpr([NotNull] MParser.ErrHandlingExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>relationalExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRelationalExpr([NotNull] MParser.RelationalExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>relationalExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRelationalExpr([NotNull] MParser.RelationalExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>typeExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTypeExpr([NotNull] MParser.TypeExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>typeExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTypeExpr([NotNull] MParser.TypeExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>unaryExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUnaryExpr([NotNull] MParser.UnaryExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>unaryExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUnaryExpr([NotNull] MParser.UnaryExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>logicalAndExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLogicalAndExpr([NotNull] MParser.LogicalAndExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>logicalAndExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLogicalAndExpr([NotNull] MParser.LogicalAndExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>eachExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEachExpr([NotNull] MParser.EachExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>eachExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEachExpr([NotNull] MParser.EachExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>multiplicativeExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMultiplicativeExpr([NotNull] MParser.MultiplicativeExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>multiplicativeExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMultiplicativeExpr([NotNull] MParser.MultiplicativeExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>logicalOrExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLogicalOrExpr([NotNull] MParser.LogicalOrExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>logicalOrExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLogicalOrExpr([NotNull] MParser.LogicalOrExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>equalityExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEqualityExpr([NotNull] MParser.EqualityExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>equalityExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEqualityExpr([NotNull] MParser.EqualityExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>additiveExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAdditiveExpr([NotNull] MParser.AdditiveExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>additiveExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAdditiveExpr([NotNull] MParser.AdditiveExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>errRaiseExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterErrRaiseExpr([NotNull] MParser.ErrRaiseExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>errRaiseExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitErrRaiseExpr([NotNull] MParser.ErrRaiseExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>inExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInExpr([NotNull] MParser.InExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>inExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInExpr([NotNull] MParser.InExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.nullablePrimitiveType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNullablePrimitiveType([NotNull] MParser.NullablePrimitiveTypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.nullablePrimitiveType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNullablePrimitiveType([NotNull] MParser.NullablePrimitiveTypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>itemAccessExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterItemAccessExpr([NotNull] MParser.ItemAccessExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>itemAccessExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitItemAccessExpr([NotNull] MParser.ItemAccessExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>notImplementedExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNotImplementedExpr([NotNull] MParser.NotImplementedExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>notImplementedExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNotImplementedExpr([NotNull] MParser.NotImplementedExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>invokeExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInvokeExpr([NotNull] MParser.InvokeExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>invokeExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInvokeExpr([NotNull] MParser.InvokeExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>sectionAccessExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSectionAccessExpr([NotNull] MParser.SectionAccessExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>sectionAccessExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSectionAccessExpr([NotNull] MParser.SectionAccessExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>identifierExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIdentifierExpr([NotNull] MParser.IdentifierExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>identifierExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIdentifierExpr([NotNull] MParser.IdentifierExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>literalExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLiteralExpr([NotNull] MParser.LiteralExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>literalExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLiteralExpr([NotNull] MParser.LiteralExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>parenthesizedExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParenthesizedExpr([NotNull] MParser.ParenthesizedExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>parenthesizedExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParenthesizedExpr([NotNull] MParser.ParenthesizedExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>fieldAccessExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFieldAccessExpr([NotNull] MParser.FieldAccessExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>fieldAccessExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFieldAccessExpr([NotNull] MParser.FieldAccessExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>listExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterListExpr([NotNull] MParser.ListExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>listExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitListExpr([NotNull] MParser.ListExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>recordExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRecordExpr([NotNull] MParser.RecordExprContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>recordExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRecordExpr([NotNull] MParser.RecordExprContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>literalExpression</c>
	/// labeled alternative in <see cref="MParser.literalExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLiteralExpression([NotNull] MParser.LiteralExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>literalExpression</c>
	/// labeled alternative in <see cref="MParser.literalExpr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLiteralExpression([NotNull] MParser.LiteralExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>identifier</c>
	/// labeled alternative in <see cref="MParser.generalizedIdentifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIdentifier([NotNull] MParser.IdentifierContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>identifier</c>
	/// labeled alternative in <see cref="MParser.generalizedIdentifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIdentifier([NotNull] MParser.IdentifierContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.identifierExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIdentifierExpression([NotNull] MParser.IdentifierExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.identifierExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIdentifierExpression([NotNull] MParser.IdentifierExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.sectionAccessExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSectionAccessExpression([NotNull] MParser.SectionAccessExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.sectionAccessExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSectionAccessExpression([NotNull] MParser.SectionAccessExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.parenthesizedExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParenthesizedExpression([NotNull] MParser.ParenthesizedExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.parenthesizedExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParenthesizedExpression([NotNull] MParser.ParenthesizedExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.notImplementedExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNotImplementedExpression([NotNull] MParser.NotImplementedExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.notImplementedExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNotImplementedExpression([NotNull] MParser.NotImplementedExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.argumentList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterArgumentList([NotNull] MParser.ArgumentListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.argumentList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitArgumentList([NotNull] MParser.ArgumentListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.listExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterListExpression([NotNull] MParser.ListExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.listExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitListExpression([NotNull] MParser.ListExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.itemList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterItemList([NotNull] MParser.ItemListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.itemList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitItemList([NotNull] MParser.ItemListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.item"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterItem([NotNull] MParser.ItemContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.item"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitItem([NotNull] MParser.ItemContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.recordExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRecordExpression([NotNull] MParser.RecordExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.recordExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRecordExpression([NotNull] MParser.RecordExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.field"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterField([NotNull] MParser.FieldContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.field"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitField([NotNull] MParser.FieldContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.fieldName"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFieldName([NotNull] MParser.FieldNameContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.fieldName"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFieldName([NotNull] MParser.FieldNameContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.generalizedIdentifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterGeneralizedIdentifier([NotNull] MParser.GeneralizedIdentifierContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.generalizedIdentifier"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitGeneralizedIdentifier([NotNull] MParser.GeneralizedIdentifierContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.fieldSelector"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFieldSelector([NotNull] MParser.FieldSelectorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.fieldSelector"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFieldSelector([NotNull] MParser.FieldSelectorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.requiredSelectorList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRequiredSelectorList([NotNull] MParser.RequiredSelectorListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.requiredSelectorList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRequiredSelectorList([NotNull] MParser.RequiredSelectorListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.requiredFieldSelector"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRequiredFieldSelector([NotNull] MParser.RequiredFieldSelectorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.requiredFieldSelector"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRequiredFieldSelector([NotNull] MParser.RequiredFieldSelectorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.functionExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunctionExpression([NotNull] MParser.FunctionExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.functionExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunctionExpression([NotNull] MParser.FunctionExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.parameterList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParameterList([NotNull] MParser.ParameterListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.parameterList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParameterList([NotNull] MParser.ParameterListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.parameter"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParameter([NotNull] MParser.ParameterContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.parameter"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParameter([NotNull] MParser.ParameterContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.parameterName"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParameterName([NotNull] MParser.ParameterNameContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.parameterName"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParameterName([NotNull] MParser.ParameterNameContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.parameterType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParameterType([NotNull] MParser.ParameterTypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.parameterType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParameterType([NotNull] MParser.ParameterTypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.assertion"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAssertion([NotNull] MParser.AssertionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.assertion"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAssertion([NotNull] MParser.AssertionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.eachExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEachExpression([NotNull] MParser.EachExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.eachExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEachExpression([NotNull] MParser.EachExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.letExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLetExpression([NotNull] MParser.LetExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.letExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLetExpression([NotNull] MParser.LetExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.variableList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVariableList([NotNull] MParser.VariableListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.variableList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVariableList([NotNull] MParser.VariableListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVariable([NotNull] MParser.VariableContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVariable([NotNull] MParser.VariableContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.ifExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIfExpression([NotNull] MParser.IfExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.ifExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIfExpression([NotNull] MParser.IfExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.typeExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTypeExpression([NotNull] MParser.TypeExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.typeExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTypeExpression([NotNull] MParser.TypeExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.type"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterType([NotNull] MParser.TypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.type"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitType([NotNull] MParser.TypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.primaryType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPrimaryType([NotNull] MParser.PrimaryTypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.primaryType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPrimaryType([NotNull] MParser.PrimaryTypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.primitiveType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPrimitiveType([NotNull] MParser.PrimitiveTypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.primitiveType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPrimitiveType([NotNull] MParser.PrimitiveTypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.recordType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRecordType([NotNull] MParser.RecordTypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.recordType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRecordType([NotNull] MParser.RecordTypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.openRecordMarker"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOpenRecordMarker([NotNull] MParser.OpenRecordMarkerContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.openRecordMarker"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOpenRecordMarker([NotNull] MParser.OpenRecordMarkerContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.fieldSpecList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFieldSpecList([NotNull] MParser.FieldSpecListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.fieldSpecList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFieldSpecList([NotNull] MParser.FieldSpecListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.fieldSpec"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFieldSpec([NotNull] MParser.FieldSpecContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.fieldSpec"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFieldSpec([NotNull] MParser.FieldSpecContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.fieldTypeSpec"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFieldTypeSpec([NotNull] MParser.FieldTypeSpecContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.fieldTypeSpec"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFieldTypeSpec([NotNull] MParser.FieldTypeSpecContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.listType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterListType([NotNull] MParser.ListTypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.listType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitListType([NotNull] MParser.ListTypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.functionType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunctionType([NotNull] MParser.FunctionTypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.functionType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunctionType([NotNull] MParser.FunctionTypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.parameterSpecList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParameterSpecList([NotNull] MParser.ParameterSpecListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.parameterSpecList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParameterSpecList([NotNull] MParser.ParameterSpecListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.optionalParameterSpec"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOptionalParameterSpec([NotNull] MParser.OptionalParameterSpecContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.optionalParameterSpec"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOptionalParameterSpec([NotNull] MParser.OptionalParameterSpecContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.parameterSpec"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParameterSpec([NotNull] MParser.ParameterSpecContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.parameterSpec"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParameterSpec([NotNull] MParser.ParameterSpecContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.tableType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTableType([NotNull] MParser.TableTypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.tableType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTableType([NotNull] MParser.TableTypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.rowType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRowType([NotNull] MParser.RowTypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.rowType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRowType([NotNull] MParser.RowTypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.nullableType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNullableType([NotNull] MParser.NullableTypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.nullableType"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNullableType([NotNull] MParser.NullableTypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.errorRaisingExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterErrorRaisingExpression([NotNull] MParser.ErrorRaisingExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.errorRaisingExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitErrorRaisingExpression([NotNull] MParser.ErrorRaisingExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.errorHandlingExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterErrorHandlingExpression([NotNull] MParser.ErrorHandlingExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.errorHandlingExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitErrorHandlingExpression([NotNull] MParser.ErrorHandlingExpressionContext context) { }

	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
