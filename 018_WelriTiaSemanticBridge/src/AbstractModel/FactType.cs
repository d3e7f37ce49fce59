namespace WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// The kind of fact table.
/// </summary>
public enum FactType
{
    Transaction,
    PeriodicSnapshot,
    AccumulatingSnapshot
}
