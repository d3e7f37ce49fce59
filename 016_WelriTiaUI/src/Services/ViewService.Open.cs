using System;
using System.IO;
using WelriTia.Shared.Services.Documents;
using WelriTia.UI.Resources;
using WelriTia.UI.Views;
using IDocumentView = WelriTia.Shared.Services.Documents.IDocumentView;
using IWorkDocumentView = WelriTia.Shared.Services.Documents.IWorkDocumentView;
using WorkDocumentType = WelriTia.Shared.Services.Documents.WorkDocumentType;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Opening work documents from files, creating new ones and duplicating an open one.
    /// </summary>
    internal partial class ViewService
    {
        private static readonly WorkDocumentType[] DocumentTypes =
            [WorkDocumentType.DaxQuery, WorkDocumentType.DaxScript, WorkDocumentType.CSharpScript, WorkDocumentType.PivotGrid, WorkDocumentType.Diagram];

        /// <summary>Queries and pivot grids run against the server the model was loaded from.</summary>
        // DaxScriptView exists nowhere: DAX script documents can't be created and their commands stay disabled.
        // With its view: DaxQuery and PivotGrid need a server, DaxScript and Diagram a loaded model, C# scripts
        // nothing (they survive a model change).
        private const bool DocumentViewsBuild = false;
        public bool CanCreateDaxQuery() => modelHandlerProvider.ModelHandler?.Database?.Server != null;
        public bool CanCreatePivotGrid() => CanCreateDaxQuery();
        public bool CanCreateDaxScript() => DocumentViewsBuild && modelHandlerProvider.ModelHandler != null;
        public bool CanCreateDiagram() => modelHandlerProvider.ModelHandler != null;
        public bool CanCreateCSharpScript() => true;

        private bool CanCreate(WorkDocumentType type) => type switch
        {
            WorkDocumentType.DaxQuery => CanCreateDaxQuery(),
            WorkDocumentType.PivotGrid => CanCreatePivotGrid(),
            WorkDocumentType.DaxScript => CanCreateDaxScript(),
            WorkDocumentType.Diagram => CanCreateDiagram(),
            _ => CanCreateCSharpScript()
        };

        // DaxScript => new DaxScriptView(): that view exists nowhere.
        private static BaseUIView CreateView(WorkDocumentType type) => type switch
        {
            WorkDocumentType.DaxQuery => new DaxQueryView(),
            WorkDocumentType.CSharpScript => new CsharpScriptView(),
            WorkDocumentType.Diagram => new DiagramView(),
            WorkDocumentType.PivotGrid => new PivotGridView(),
            _ => throw new NotSupportedException($"The {type} document view does not build yet.")
        };

        /// <summary>Asks for a document file and opens it.</summary>
        public void Open()
        {
            var filter = FileTypeHelper.GetFileTypeFilter(FileType.DaxQuery, FileType.DaxScript, FileType.CSharpScript, FileType.PivotGrid, FileType.ModelDiagram, FileType.AllFiles);
            var result = fileDialogs.Open(Strings.OpenFile, null, filter);
            if (!result.Cancel) Open(result.Path);
        }

        /// <summary>
        /// Opens the file as the document type its extension names (a DAX query when no type does), or goes to
        /// the document that already shows it.
        /// </summary>
        public void Open(string filePath)
        {
            var open = Documents.OfType<IWorkDocumentView>().FirstOrDefault(d => string.Equals(d.FileName, filePath, StringComparison.OrdinalIgnoreCase));
            if (open != null)
            {
                GoTo((BaseUIView)open);
                return;
            }
            var extension = Path.GetExtension(filePath).TrimStart('.');
            var type = DocumentTypes.FirstOrDefault(t => string.Equals(t.GetDefaultExtension(), extension, StringComparison.OrdinalIgnoreCase), WorkDocumentType.DaxQuery);
            // only a C# script opens without a model (the other views read the model as they start)
            if (type != WorkDocumentType.CSharpScript && modelHandlerProvider.ModelHandler == null)
            {
                Program.DI<IMessageDialogService>().ShowWarning(Strings.OpenFile, Strings.NoModelLoadedWarning);
                return;
            }
            var view = CreateView(type);
            var document = (IWorkDocumentView)view;
            document.Content = File.ReadAllText(filePath);
            document.FileName = filePath;
            view.Caption = Path.GetFileName(filePath);
            if (document.ShouldSetSavePointAfterLoad()) document.SetSavePoint();
            New(view);
            Program.DI<IMruManager>()?.AddFile(filePath);
        }

        public bool CanDuplicate(BaseUIView view) => view is IWorkDocumentView document && CanCreate(document.Type);

        /// <summary>A new, unsaved document of the same type holding the same content.</summary>
        public BaseUIView Duplicate(BaseUIView view)
        {
            var source = (IWorkDocumentView)view;
            var copy = CreateView(source.Type);
            ((IWorkDocumentView)copy).Content = source.Content;
            copy.Caption = UniqueCaption(source.Type.GetCaption());
            New(copy);
            return copy;
        }
    }
}
