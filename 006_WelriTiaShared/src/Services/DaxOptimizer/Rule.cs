namespace WelriTia.Shared.Services.DaxOptimizer;


/// <summary>
/// Represents an issue matched by rules from Semantic Bridge.
/// </summary>
/// <param name="Id">The ID of the rule.</param>
/// <param name="Title">The title of the rule / issue.</param>
/// <param name="Description">The description of what the rule / issue means in combination with the DAX.</param>
/// <param name="Url">The URL with more information on the rule.</param>
internal record Rule(string Id, string Title, string Description, string Url);
