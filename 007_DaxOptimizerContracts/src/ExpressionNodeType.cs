namespace Dax.Optimizer.Contracts
{
    /// <summary>
    /// Specifies the type of node in the expression tree.
    /// </summary>
    public enum ExpressionNodeType
    {
        /// <summary>
        /// No associated expression type, used for serialization.
        /// </summary>
        Unknown,

        /// <summary>
        /// These take 1..7 by position. The converter casts the JSON integer "type" to this enum,
        /// so the order must stay fixed.
        /// </summary>
        BinaryNode,
        ColumnRefNode,
        FunctionNode,
        MeasureRefNode,
        TableRefNode,
        VariableDeclarationNode,
        VariableRefNode,
    }
}
