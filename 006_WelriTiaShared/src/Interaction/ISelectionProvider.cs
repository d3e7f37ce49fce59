namespace WelriTia.Shared.Interaction
{
    /// <summary>
    /// Hands the objects currently selected in the UI to the services that act on them (the AI tools
    /// and context); the program registers its explorer's view model as the provider.
    /// </summary>
    public interface ISelectionProvider
    {
        Selection Selection { get; }
    }
}
