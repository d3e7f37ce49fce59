using System;
using WelriTia.UI.Views;

namespace WelriTia.UI.Services;

/// <summary>
/// Creates the views the view service does not make by type alone: a debug session's script view is a
/// new DAX query document with the given caption.
/// </summary>
internal class ViewFactory(IViewService viewService) : IViewFactory
{
    public IDebugCodeView CreateDebugScriptView(string caption) => viewService.New<DaxQueryView>(caption, true);
}
