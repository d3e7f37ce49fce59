/*
 * A debug document view that attaches to and ends a debug session, moves to call tree nodes, and
 * steps into the selection.
 */
using Dax.Debugger;
using WelriTia.Shared.Services.Documents;

namespace WelriTia.UI.Views
{
  interface IDebugCodeView : IDocumentView
  {
    DebugDocument Document { get; }
    void SetDebugSession(IDebugSession session);
    void EndDebugSession();
    void GotoNode(CallTreeNode node, bool forceRedraw);
    bool CanStepIntoSelection();
    void StepIntoSelection();
  }
}
