using System;
using System.Collections.Generic;
using WelriTia.Shared.Interaction;

namespace WelriTia.UI.Services.Actions
{
  /// <summary>
  /// Defines a multi-action, that has a set of arguments.
  /// </summary>
  interface IModelMultiAction : Shared.Services.IBaseAction
  {
    /// <summary>
    /// Name and value pairs, one for each argument the multi-action offers.
    /// </summary>
    IEnumerable<Tuple<string, object>> ArgNames { get; }
    /// <summary>
    /// Menu path under which the action is placed.
    /// </summary>
    string Path { get; }
  }
}
