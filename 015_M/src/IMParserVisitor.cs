using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

/// <summary>
/// This interface defines a complete generic visitor for a parse tree produced
/// by <see cref="MParser"/>.
/// </summary>
/// <typeparam name="Result">The return type of the visit operation.</typeparam>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.13.1")]
[System.CLSCompliant(false)]
public interface IMParserVisitor<Result> : IParseTreeVisitor<Result> {
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.compileUnit"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCompileUnit([NotNull] MParser.CompileUnitContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>expressionDocument</c>
	/// labeled alternative in <see cref="MParser.expressionDocument"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExpressionDocument([NotNull] MParser.ExpressionDocumentContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>metaExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitMetaExpr([NotNull] MParser.MetaExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>ifExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIfExpr([NotNull] MParser.IfExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>functionExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFunctionExpr([NotNull] MParser.FunctionExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>letExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLetExpr([NotNull] MParser.LetExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>asExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAsExpr([NotNull] MParser.AsExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>errHandlingExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitErrHandlingExpr([NotNull] MParser.ErrHandlingExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>relationalExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitRelationalExpr([NotNull] MParser.RelationalExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>typeExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTypeExpr([NotNull] MParser.TypeExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>unaryExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitUnaryExpr([NotNull] MParser.UnaryExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>logicalAndExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLogicalAndExpr([NotNull] MParser.LogicalAndExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>eachExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitEachExpr([NotNull] MParser.EachExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>multiplicativeExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitMultiplicativeExpr([NotNull] MParser.MultiplicativeExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>logicalOrExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLogicalOrExpr([NotNull] MParser.LogicalOrExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>equalityExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitEqualityExpr([NotNull] MParser.EqualityExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>additiveExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAdditiveExpr([NotNull] MParser.AdditiveExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>errRaiseExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitErrRaiseExpr([NotNull] MParser.ErrRaiseExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>inExpr</c>
	/// labeled alternative in <see cref="MParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitInExpr([NotNull] MParser.InExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>nullablePrimitiveType</c>
	/// labeled alternative in <see cref="MParser.primaryType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitNullablePrimitiveType([NotNull] MParser.NullablePrimitiveTypeContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>itemAccessExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitItemAccessExpr([NotNull] MParser.ItemAccessExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>notImplementedExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitNotImplementedExpr([NotNull] MParser.NotImplementedExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>invokeExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitInvokeExpr([NotNull] MParser.InvokeExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>sectionAccessExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSectionAccessExpr([NotNull] MParser.SectionAccessExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>identifierExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIdentifierExpr([NotNull] MParser.IdentifierExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>literalExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLiteralExpr([NotNull] MParser.LiteralExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>parenthesizedExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParenthesizedExpr([NotNull] MParser.ParenthesizedExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>fieldAccessExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFieldAccessExpr([NotNull] MParser.FieldAccessExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>listExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitListExpr([NotNull] MParser.ListExprContext context);
	/// <summary>
	/// Visit a parse tree produced by the <c>recordExpr</c>
	/// labeled alternative in <see cref="MParser.primaryExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitRecordExpr([NotNull] MParser.RecordExprContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.literalExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLiteralExpression([NotNull] MParser.LiteralExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.identifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIdentifier([NotNull] MParser.IdentifierContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.identifierExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIdentifierExpression([NotNull] MParser.IdentifierExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.sectionAccessExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSectionAccessExpression([NotNull] MParser.SectionAccessExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.parenthesizedExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParenthesizedExpression([NotNull] MParser.ParenthesizedExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.notImplementedExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitNotImplementedExpression([NotNull] MParser.NotImplementedExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.argumentList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitArgumentList([NotNull] MParser.ArgumentListContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.listExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitListExpression([NotNull] MParser.ListExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.itemList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitItemList([NotNull] MParser.ItemListContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.item"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitItem([NotNull] MParser.ItemContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.recordExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitRecordExpression([NotNull] MParser.RecordExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.field"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitField([NotNull] MParser.FieldContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.fieldName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFieldName([NotNull] MParser.FieldNameContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.generalizedIdentifier"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitGeneralizedIdentifier([NotNull] MParser.GeneralizedIdentifierContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.fieldSelector"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFieldSelector([NotNull] MParser.FieldSelectorContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.requiredSelectorList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitRequiredSelectorList([NotNull] MParser.RequiredSelectorListContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.requiredFieldSelector"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitRequiredFieldSelector([NotNull] MParser.RequiredFieldSelectorContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.functionExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFunctionExpression([NotNull] MParser.FunctionExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.parameterList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParameterList([NotNull] MParser.ParameterListContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.parameter"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParameter([NotNull] MParser.ParameterContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.parameterName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParameterName([NotNull] MParser.ParameterNameContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.parameterType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParameterType([NotNull] MParser.ParameterTypeContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.assertion"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAssertion([NotNull] MParser.AssertionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.eachExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitEachExpression([NotNull] MParser.EachExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.letExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLetExpression([NotNull] MParser.LetExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.variableList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitVariableList([NotNull] MParser.VariableListContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.variable"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitVariable([NotNull] MParser.VariableContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.ifExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIfExpression([NotNull] MParser.IfExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.typeExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTypeExpression([NotNull] MParser.TypeExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.type"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitType([NotNull] MParser.TypeContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.primaryType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPrimaryType([NotNull] MParser.PrimaryTypeContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.primitiveType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPrimitiveType([NotNull] MParser.PrimitiveTypeContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.recordType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitRecordType([NotNull] MParser.RecordTypeContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.openRecordMarker"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOpenRecordMarker([NotNull] MParser.OpenRecordMarkerContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.fieldSpecList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFieldSpecList([NotNull] MParser.FieldSpecListContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.fieldSpec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFieldSpec([NotNull] MParser.FieldSpecContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.fieldTypeSpec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFieldTypeSpec([NotNull] MParser.FieldTypeSpecContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.listType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitListType([NotNull] MParser.ListTypeContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.functionType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFunctionType([NotNull] MParser.FunctionTypeContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.parameterSpecList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParameterSpecList([NotNull] MParser.ParameterSpecListContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.optionalParameterSpec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOptionalParameterSpec([NotNull] MParser.OptionalParameterSpecContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.parameterSpec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParameterSpec([NotNull] MParser.ParameterSpecContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.tableType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTableType([NotNull] MParser.TableTypeContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.rowType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitRowType([NotNull] MParser.RowTypeContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.nullableType"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitNullableType([NotNull] MParser.NullableTypeContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.errorRaisingExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitErrorRaisingExpression([NotNull] MParser.ErrorRaisingExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="MParser.errorHandlingExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitErrorHandlingExpression([NotNull] MParser.ErrorHandlingExpressionContext context);
}
