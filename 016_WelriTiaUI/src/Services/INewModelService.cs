namespace WelriTia.UI.Services;

using WelriTia.TOMWrapper;
using WelriTia.UI.Integration;
using WelriTia.UI.ViewModels;

/// <summary>
/// Service responsible for creating a new model and connecting to workspaces, based on a <see cref="ModelSourceInfo"/> object.
/// </summary>
internal interface INewModelService
{
    /// <summary>
    /// Returns the source description that SelectWorkspaceDatabase takes afterwards.
    /// </summary>
    ModelSourceInfo NewModel();

    /// <summary>
    /// The bool reports whether a workspace database was selected for the given source.
    /// </summary>
    bool SelectWorkspaceDatabase(ModelSourceInfo modelSource);
}
