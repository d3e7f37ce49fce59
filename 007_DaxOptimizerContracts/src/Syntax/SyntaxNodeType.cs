namespace Dax.Optimizer.Contracts.Syntax
{
    /// <summary>
    /// Specifies the type of node in the syntax tree.
    /// </summary>
    public enum SyntaxNodeType
    {
        /// <summary>
        /// No associated syntax node type, used for serialization.
        /// </summary>
        Unknown,

        /// <summary>
        /// These take 1..14 by position, for example LiteralNode = 3 and DataTableNode = 7.
        /// SyntaxNodeJsonConverter casts the JSON integer to this enum, so inserting a member
        /// shifts every later value.
        /// </summary>
        BinaryNode,
        UnaryNode,
        LiteralNode,
        KeywordNode,
        TableConstructorNode,
        InNode,
        DataTableNode,
        VariableDeclarationBlockNode,
        VariableDeclarationNode,
        VariableRefNode,
        FunctionNode,
        MeasureRefNode,
        ColumnRefNode,
        TableRefNode
    }
}
