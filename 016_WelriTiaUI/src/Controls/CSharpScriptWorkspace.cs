using System;
using System.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Host.Mef;
using Microsoft.CodeAnalysis.Text;
using WelriTia.Shared.Scripting;

namespace WelriTia.UI.Controls
{
    /// <summary>
    /// The Roslyn workspace the C# editor's completion and calltips read: one script project with the
    /// references, usings and globals type (ScriptHost) the script engine compiles scripts with, so
    /// that the editor offers what a script can use (Model, Selected, the wrapper's types).
    /// </summary>
    internal static class CSharpScriptWorkspace
    {
        private static readonly Lazy<(AdhocWorkspace Workspace, ProjectId Project)> workspace = new(Create, true);

        private static (AdhocWorkspace, ProjectId) Create()
        {
            var ws = new AdhocWorkspace(MefHostServices.DefaultHost);
            var assemblies = new[]
            {
                typeof(object).Assembly, typeof(Uri).Assembly, typeof(Enumerable).Assembly,
                typeof(WelriTia.TOMWrapper.Model).Assembly, typeof(ScriptEngine).Assembly,
                typeof(WelriTia.SemanticBridge.SemanticBridgeService).Assembly,
                typeof(Microsoft.CSharp.RuntimeBinder.CSharpArgumentInfo).Assembly,
                typeof(Newtonsoft.Json.JsonConvert).Assembly, typeof(Microsoft.AnalysisServices.Tabular.Model).Assembly
            };
            var references = assemblies.Distinct().Where(a => !string.IsNullOrEmpty(a.Location)).Select(a => MetadataReference.CreateFromFile(a.Location));
            var info = ProjectInfo.Create(ProjectId.CreateNewId(), VersionStamp.Create(), "Script", "Script", LanguageNames.CSharp,
                compilationOptions: new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary, usings: ScriptEngine.DefaultUsings.Where(u => !u.Contains('='))),
                parseOptions: new CSharpParseOptions(LanguageVersion.Latest, kind: SourceCodeKind.Script),
                metadataReferences: references, isSubmission: true, hostObjectType: typeof(ScriptHost));
            return (ws, ws.AddProject(info).Id);
        }

        /// <summary>The script text as a document of the script project.</summary>
        public static Document GetDocument(string text)
        {
            var (ws, projectId) = workspace.Value;
            lock (ws)
            {
                var project = ws.CurrentSolution.GetProject(projectId);
                var document = project.Documents.FirstOrDefault()
                    ?? ws.AddDocument(DocumentInfo.Create(DocumentId.CreateNewId(projectId), "Script.csx", sourceCodeKind: SourceCodeKind.Script,
                        loader: TextLoader.From(TextAndVersion.Create(SourceText.From(""), VersionStamp.Create()))));
                return document.WithText(SourceText.From(text ?? ""));
            }
        }
    }
}
