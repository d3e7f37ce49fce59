/*
 * Links one relationship to the snowflake links that follow it.
 */
using System.Collections.Generic;

namespace WelriTia.SemanticBridge.AbstractModel;

public record SnowflakeRelationship(
    IRelationship Relationship,
    IReadOnlyList<SnowflakeRelationship> Next)
    : IRelationshipType
{
}
