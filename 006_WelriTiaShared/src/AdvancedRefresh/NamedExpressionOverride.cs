/*
 * Builds a named expression override from JSON: an optional originalObject naming database and
 * expression, and an optional replacement expression text. The Expression setter raises
 * ExpressionChanged, so only a supplied value is marked for application.
 */
using System.ComponentModel;
using Newtonsoft.Json.Linq;

namespace WelriTia.Shared.AdvancedRefresh
{
    [Localizable(false)]
    internal class NamedExpressionOverride
    {
        public NamedExpressionObject OriginalObject { get; set; }

        private string _expression;
        public string Expression { get => _expression; set { _expression = value; ExpressionChanged = true; } }
        public bool ExpressionChanged { get; set; }

        internal static NamedExpressionOverride FromJson(JObject jExpression)
        {
            var nameExpressionOverride = new NamedExpressionOverride();
            // OriginalObject is created only when originalObject.expression is a string; database
            // may be absent and then stays null.
            if (jExpression["originalObject"] is JObject jOriginalObject &&
                jOriginalObject["expression"] is JValue jOriginalExpression &&
                jOriginalExpression.Value is string originalExpression)
            {
                nameExpressionOverride.OriginalObject = new NamedExpressionObject()
                {
                    Database = jOriginalObject["database"]?.Value<string>(),
                    Expression = originalExpression
                };
            }
            // A non-string or null expression is ignored and ExpressionChanged stays false.
            if (jExpression["expression"] is JValue jExpression1 &&
                jExpression1.Value is string expression)
            {
                nameExpressionOverride.Expression = expression;
            }

            return nameExpressionOverride;
        }
    }
}
