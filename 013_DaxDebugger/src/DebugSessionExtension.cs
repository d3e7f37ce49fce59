/*
 * Adds an extension that wraps a DAX expression in a new WatchItem, appends it to the session's
 * watch list and returns it so the caller can keep working with it.
 */
using System.Diagnostics;
using Dax.Analyzer.Ast;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.Utils;
using WelriTia.TOMWrapper;
using SydeLor.Configuration;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Syntax;
using Dax.Analyzer;
using System.Collections.Immutable;

namespace Dax.Debugger
{
    internal static class DebugSessionExtension
    {
        public static WatchItem AddWatch(this IDebugSession session, string expression)
        {
            var w = new WatchItem { Dax = expression };
            session.WatchExpressions.Add(w);
            return w;
        }
    }
}
