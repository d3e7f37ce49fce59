namespace WelriTia.Shared.Contracts;

/// <summary>
/// The shared action a UIAction stands for, when it is one. No caller names a value yet.
/// </summary>
public enum CommonAction
{
}
