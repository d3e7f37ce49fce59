/*
 * Builds a one-line display name for a relationship from its endpoints, cardinalities and filter
 * direction. For example, a many-to-one, single-direction relationship gives 'Sales'[Key] ∞←1
 * 'Customer'[Key].
 */
namespace WelriTia.TOMWrapper
{
    internal static class RelationshipNameFormatter
    {
        public const string MissingEndpoint = "(none)";

        public static string Format(
            // endpoint names
            string fromTable, string fromColumn, string toTable, string toColumn,
            // multiplicity
            RelationshipEndCardinality fromCardinality, RelationshipEndCardinality toCardinality,
            CrossFilteringBehavior crossFilteringBehavior)
            => $"{Endpoint(fromTable, fromColumn)} {Arrow(fromCardinality, toCardinality, crossFilteringBehavior)} {Endpoint(toTable, toColumn)}";

        public static string Endpoint(string tableName, string columnName)
            => tableName != null && columnName != null ? $"'{tableName}'[{columnName}]" : MissingEndpoint;

        public static string Arrow(RelationshipEndCardinality fromCardinality, RelationshipEndCardinality toCardinality, CrossFilteringBehavior crossFilteringBehavior)
            => CardinalitySymbol(fromCardinality) + (crossFilteringBehavior == CrossFilteringBehavior.BothDirections ? "↔" : "←") + CardinalitySymbol(toCardinality);

        /// <summary>
        /// Cardinalities other than Many and One, such as None, map to 0.
        /// </summary>
        public static string CardinalitySymbol(RelationshipEndCardinality cardinality) => cardinality switch
        {
            RelationshipEndCardinality.Many => "∞",
            RelationshipEndCardinality.One => "1",
            _ => "0",
        };
    }
}
