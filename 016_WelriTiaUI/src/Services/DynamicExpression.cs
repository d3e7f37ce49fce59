// Stands in for the DynamicExpression class of the System.Linq.Dynamic package, which no registry
// serves: it hands the parse on to the served System.Linq.Dynamic.Core.
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;

namespace System.Linq.Dynamic
{
    internal static class DynamicExpression
    {
        /// <summary>Parses a lambda over the members of T (it is the lambda's only, unnamed parameter).</summary>
        public static Expression<Func<T, TResult>> ParseLambda<T, TResult>(string expression)
            => DynamicExpressionParser.ParseLambda<T, TResult>(ParsingConfig.Default, false, expression);
    }
}
