using Antlr4.Runtime.Misc;
using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;

/// <summary>
/// This interface defines a complete listener for a parse tree produced by
/// <see cref="MParser"/>.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.13.1")]
[System.CLSCompliant(false)]
public interface IMParserListener : IParseTreeListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.compileUnit"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterCompileUnit([NotNull] MParser.CompileUnitContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.compileUnit"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitCompileUnit([NotNull] MParser.CompileUnitContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>expressionDocument</c>
	/// labeled alternative in <see cref="MParser.expressionDocument"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterExpressionDocument([NotNull] MParser.ExpressionDocumentContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>expressionDocument</c>
	/// labeled alternative in <see cref="MParser.expressionDocument"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitExpressionDocument([NotNull] MParser.ExpressionDocumentContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>metaExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterMetaExpr([NotNull] MParser.MetaExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>metaExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitMetaExpr([NotNull] MParser.MetaExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>ifExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIfExpr([NotNull] MParser.IfExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>ifExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIfExpr([NotNull] MParser.IfExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>functionExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFunctionExpr([NotNull] MParser.FunctionExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>functionExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFunctionExpr([NotNull] MParser.FunctionExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>letExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterLetExpr([NotNull] MParser.LetExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>letExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitLetExpr([NotNull] MParser.LetExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>asExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterAsExpr([NotNull] MParser.AsExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>asExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitAsExpr([NotNull] MParser.AsExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>errHandlingExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterErrHandlingExpr([NotNull] MParser.ErrHandlingExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>errHandlingExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitErrHandlingExpr([NotNull] MParser.ErrHandlingExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>relationalExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterRelationalExpr([NotNull] MParser.RelationalExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>relationalExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitRelationalExpr([NotNull] MParser.RelationalExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>typeExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterTypeExpr([NotNull] MParser.TypeExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>typeExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitTypeExpr([NotNull] MParser.TypeExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>unaryExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterUnaryExpr([NotNull] MParser.UnaryExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>unaryExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitUnaryExpr([NotNull] MParser.UnaryExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>logicalAndExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterLogicalAndExpr([NotNull] MParser.LogicalAndExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>logicalAndExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitLogicalAndExpr([NotNull] MParser.LogicalAndExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>eachExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterEachExpr([NotNull] MParser.EachExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>eachExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitEachExpr([NotNull] MParser.EachExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>multiplicativeExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterMultiplicativeExpr([NotNull] MParser.MultiplicativeExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>multiplicativeExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitMultiplicativeExpr([NotNull] MParser.MultiplicativeExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>logicalOrExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterLogicalOrExpr([NotNull] MParser.LogicalOrExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>logicalOrExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitLogicalOrExpr([NotNull] MParser.LogicalOrExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>equalityExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterEqualityExpr([NotNull] MParser.EqualityExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>equalityExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitEqualityExpr([NotNull] MParser.EqualityExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>additiveExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterAdditiveExpr([NotNull] MParser.AdditiveExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>additiveExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitAdditiveExpr([NotNull] MParser.AdditiveExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>errRaiseExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterErrRaiseExpr([NotNull] MParser.ErrRaiseExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>errRaiseExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitErrRaiseExpr([NotNull] MParser.ErrRaiseExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>inExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterInExpr([NotNull] MParser.InExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>inExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitInExpr([NotNull] MParser.InExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>nullablePrimitiveType</c>
	/// labeled alternative in <see cref="MParser.primaryType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterNullablePrimitiveType([NotNull] MParser.NullablePrimitiveTypeContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>nullablePrimitiveType</c>
	/// labeled alternative in <see cref="MParser.primaryType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitNullablePrimitiveType([NotNull] MParser.NullablePrimitiveTypeContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>itemAccessExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterItemAccessExpr([NotNull] MParser.ItemAccessExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>itemAccessExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitItemAccessExpr([NotNull] MParser.ItemAccessExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>notImplementedExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterNotImplementedExpr([NotNull] MParser.NotImplementedExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>notImplementedExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitNotImplementedExpr([NotNull] MParser.NotImplementedExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>invokeExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterInvokeExpr([NotNull] MParser.InvokeExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>invokeExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitInvokeExpr([NotNull] MParser.InvokeExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>sectionAccessExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSectionAccessExpr([NotNull] MParser.SectionAccessExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>sectionAccessExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSectionAccessExpr([NotNull] MParser.SectionAccessExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>identifierExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIdentifierExpr([NotNull] MParser.IdentifierExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>identifierExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIdentifierExpr([NotNull] MParser.IdentifierExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>literalExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterLiteralExpr([NotNull] MParser.LiteralExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>literalExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitLiteralExpr([NotNull] MParser.LiteralExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>parenthesizedExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterParenthesizedExpr([NotNull] MParser.ParenthesizedExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>parenthesizedExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitParenthesizedExpr([NotNull] MParser.ParenthesizedExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>fieldAccessExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFieldAccessExpr([NotNull] MParser.FieldAccessExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>fieldAccessExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFieldAccessExpr([NotNull] MParser.FieldAccessExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>listExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterListExpr([NotNull] MParser.ListExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>listExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitListExpr([NotNull] MParser.ListExprContext context);
	/// <summary>
	/// Enter a parse tree produced by the <c>recordExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterRecordExpr([NotNull] MParser.RecordExprContext context);
	/// <summary>
	/// Exit a parse tree produced by the <c>recordExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitRecordExpr([NotNull] MParser.RecordExprContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.literalExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterLiteralExpression([NotNull] MParser.LiteralExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.literalExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitLiteralExpression([NotNull] MParser.LiteralExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.identifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIdentifier([NotNull] MParser.IdentifierContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.identifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIdentifier([NotNull] MParser.IdentifierContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.identifierExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIdentifierExpression([NotNull] MParser.IdentifierExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.identifierExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIdentifierExpression([NotNull] MParser.IdentifierExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.sectionAccessExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSectionAccessExpression([NotNull] MParser.SectionAccessExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.sectionAccessExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSectionAccessExpression([NotNull] MParser.SectionAccessExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.parenthesizedExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterParenthesizedExpression([NotNull] MParser.ParenthesizedExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.parenthesizedExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitParenthesizedExpression([NotNull] MParser.ParenthesizedExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.notImplementedExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterNotImplementedExpression([NotNull] MParser.NotImplementedExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.notImplementedExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitNotImplementedExpression([NotNull] MParser.NotImplementedExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.argumentList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterArgumentList([NotNull] MParser.ArgumentListContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.argumentList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitArgumentList([NotNull] MParser.ArgumentListContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.listExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterListExpression([NotNull] MParser.ListExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.listExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitListExpression([NotNull] MParser.ListExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.itemList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterItemList([NotNull] MParser.ItemListContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.itemList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitItemList([NotNull] MParser.ItemListContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.item"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterItem([NotNull] MParser.ItemContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.item"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitItem([NotNull] MParser.ItemContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.recordExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterRecordExpression([NotNull] MParser.RecordExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.recordExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitRecordExpression([NotNull] MParser.RecordExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.field"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterField([NotNull] MParser.FieldContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.field"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitField([NotNull] MParser.FieldContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.fieldName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFieldName([NotNull] MParser.FieldNameContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.fieldName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFieldName([NotNull] MParser.FieldNameContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.generalizedIdentifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterGeneralizedIdentifier([NotNull] MParser.GeneralizedIdentifierContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.generalizedIdentifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitGeneralizedIdentifier([NotNull] MParser.GeneralizedIdentifierContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.fieldSelector"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFieldSelector([NotNull] MParser.FieldSelectorContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.fieldSelector"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFieldSelector([NotNull] MParser.FieldSelectorContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.requiredSelectorList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterRequiredSelectorList([NotNull] MParser.RequiredSelectorListContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.requiredSelectorList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitRequiredSelectorList([NotNull] MParser.RequiredSelectorListContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.requiredFieldSelector"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterRequiredFieldSelector([NotNull] MParser.RequiredFieldSelectorContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.requiredFieldSelector"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitRequiredFieldSelector([NotNull] MParser.RequiredFieldSelectorContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.functionExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFunctionExpression([NotNull] MParser.FunctionExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.functionExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFunctionExpression([NotNull] MParser.FunctionExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.parameterList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterParameterList([NotNull] MParser.ParameterListContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.parameterList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitParameterList([NotNull] MParser.ParameterListContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.parameter"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterParameter([NotNull] MParser.ParameterContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.parameter"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitParameter([NotNull] MParser.ParameterContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.parameterName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterParameterName([NotNull] MParser.ParameterNameContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.parameterName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitParameterName([NotNull] MParser.ParameterNameContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.parameterType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterParameterType([NotNull] MParser.ParameterTypeContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.parameterType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitParameterType([NotNull] MParser.ParameterTypeContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.assertion"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterAssertion([NotNull] MParser.AssertionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.assertion"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitAssertion([NotNull] MParser.AssertionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.eachExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterEachExpression([NotNull] MParser.EachExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.eachExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitEachExpression([NotNull] MParser.EachExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.letExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterLetExpression([NotNull] MParser.LetExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.letExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitLetExpression([NotNull] MParser.LetExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.variableList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterVariableList([NotNull] MParser.VariableListContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.variableList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitVariableList([NotNull] MParser.VariableListContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.variable"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterVariable([NotNull] MParser.VariableContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.variable"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitVariable([NotNull] MParser.VariableContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.ifExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterIfExpression([NotNull] MParser.IfExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.ifExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitIfExpression([NotNull] MParser.IfExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.typeExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterTypeExpression([NotNull] MParser.TypeExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.typeExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitTypeExpression([NotNull] MParser.TypeExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.type"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterType([NotNull] MParser.TypeContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.type"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitType([NotNull] MParser.TypeContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.primaryType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterPrimaryType([NotNull] MParser.PrimaryTypeContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.primaryType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitPrimaryType([NotNull] MParser.PrimaryTypeContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.primitiveType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterPrimitiveType([NotNull] MParser.PrimitiveTypeContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.primitiveType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitPrimitiveType([NotNull] MParser.PrimitiveTypeContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.recordType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterRecordType([NotNull] MParser.RecordTypeContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.recordType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitRecordType([NotNull] MParser.RecordTypeContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.openRecordMarker"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterOpenRecordMarker([NotNull] MParser.OpenRecordMarkerContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.openRecordMarker"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitOpenRecordMarker([NotNull] MParser.OpenRecordMarkerContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.fieldSpecList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFieldSpecList([NotNull] MParser.FieldSpecListContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.fieldSpecList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFieldSpecList([NotNull] MParser.FieldSpecListContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.fieldSpec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFieldSpec([NotNull] MParser.FieldSpecContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.fieldSpec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFieldSpec([NotNull] MParser.FieldSpecContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.fieldTypeSpec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFieldTypeSpec([NotNull] MParser.FieldTypeSpecContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.fieldTypeSpec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFieldTypeSpec([NotNull] MParser.FieldTypeSpecContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.listType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterListType([NotNull] MParser.ListTypeContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.listType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitListType([NotNull] MParser.ListTypeContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.functionType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFunctionType([NotNull] MParser.FunctionTypeContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.functionType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFunctionType([NotNull] MParser.FunctionTypeContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.parameterSpecList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterParameterSpecList([NotNull] MParser.ParameterSpecListContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.parameterSpecList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitParameterSpecList([NotNull] MParser.ParameterSpecListContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.optionalParameterSpec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterOptionalParameterSpec([NotNull] MParser.OptionalParameterSpecContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.optionalParameterSpec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitOptionalParameterSpec([NotNull] MParser.OptionalParameterSpecContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.parameterSpec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterParameterSpec([NotNull] MParser.ParameterSpecContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.parameterSpec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitParameterSpec([NotNull] MParser.ParameterSpecContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.tableType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterTableType([NotNull] MParser.TableTypeContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.tableType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitTableType([NotNull] MParser.TableTypeContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.rowType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterRowType([NotNull] MParser.RowTypeContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.rowType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitRowType([NotNull] MParser.RowTypeContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.nullableType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterNullableType([NotNull] MParser.NullableTypeContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.nullableType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitNullableType([NotNull] MParser.NullableTypeContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.errorRaisingExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterErrorRaisingExpression([NotNull] MParser.ErrorRaisingExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.errorRaisingExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitErrorRaisingExpression([NotNull] MParser.ErrorRaisingExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="MParser.errorHandlingExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterErrorHandlingExpression([NotNull] MParser.ErrorHandlingExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="MParser.errorHandlingExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitErrorHandlingExpression([NotNull] MParser.ErrorHandlingExpressionContext context);
}
