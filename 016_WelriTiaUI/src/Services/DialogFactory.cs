namespace WelriTia.UI.Services;

/// <summary>
/// Creates the program's dialogs. The composition root registers it; no code in the program asks it for
/// a dialog yet, so it has no members.
/// </summary>
internal interface IDialogFactory
{
}

/// <inheritdoc cref="IDialogFactory"/>
internal class DialogFactory : IDialogFactory
{
}
