namespace Dax.Optimizer.Contracts
{
    /// <summary>
    /// Specifies a binary operator.
    /// </summary>
    public enum BinaryOperator
    {
        /// <summary>
        /// None is 0, the default for an unset value. The members that follow take 1..15 by
        /// position, from Add = 1 to Or = 15, so inserting or reordering members renumbers every
        /// later member.
        /// </summary>
        None,

        /// <summary>
        /// The add ("+") operator.
        /// </summary>
        Add,

        /// <summary>
        /// The subtract ("-") operator.
        /// </summary>
        Sub,

        /// <summary>
        /// The multiply ("*") operator.
        /// </summary>
        Mult,

        /// <summary>
        /// The divide ("/") operator.
        /// </summary>
        Div,

        /// <summary>
        /// The exponentiation ("^") operator.
        /// </summary>
        Power,

        /// <summary>
        /// The concatenation ("&amp;") operator.
        /// </summary>
        Concat,

        /// <summary>
        /// The equal to ("=") operator.
        /// </summary>
        Eq,

        /// <summary>
        /// The strict equal to ("==") operator.
        /// </summary>
        StrictEq,

        /// <summary>
        /// The less than ("&lt;") operator.
        /// </summary>
        Lt,

        /// <summary>
        /// The greater than ("&gt;") operator.
        /// </summary>
        Gt,

        /// <summary>
        /// The not equal to ("&lt;&gt;") operator.
        /// </summary>
        Ne,

        /// <summary>
        /// The less than or equal to ("&lt;=") operator.
        /// </summary>
        Le,

        /// <summary>
        /// The greater than or equal to ("&gt;=") operator.
        /// </summary>
        Ge,

        /// <summary>
        /// The logical and "&amp;&amp;" operator, also known as AndAlso.
        /// </summary>
        And,

        /// <summary>
        /// The logical or "||" operator, also known as OrElse.
        /// </summary>
        Or
    }
}
