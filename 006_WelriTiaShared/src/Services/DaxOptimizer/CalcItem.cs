/*
 * Immutable record that pairs a named item and its table with a count of issues.
 */
namespace WelriTia.Shared.Services.DaxOptimizer;

record CalcItem(
    string Name,
    string TableName,
    int Issues
);
