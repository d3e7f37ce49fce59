using System;
using WelriTia.UI.Views;

namespace WelriTia.UI.Services;

/// <summary>
/// Creates the views the view service does not make by type alone: a debug session's script view is a
/// new DAX query document with the given caption.
/// </summary>
internal class ViewFactory(IViewService viewService) : IViewFactory
{
    // viewService.New<DaxQueryView>(caption) once DaxQueryView builds.
    public IDebugCodeView CreateDebugScriptView(string caption) =>
        throw new NotSupportedException("The DAX query view a debug session shows its script in does not build yet.");
}
