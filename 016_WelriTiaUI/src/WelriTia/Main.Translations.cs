using WelriTia.Shared.Interaction;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;
using WelriTia.UI.Services.Actions;
using WelriTia.UI.Utils;
using WelriTia.UI.Views;

namespace WelriTia
{
    public partial class Main
    {
        /// <summary>
        /// The perspective and metadata translation editors: both tool windows are docked at start and
        /// have their View menu buttons, and their commands and display toggles are on their toolbars. New perspective adds a perspective to the model (a column of the
        /// perspective editor); New culture adds the culture the user picks (columns of the translation editor).
        /// A perspective's or culture's "show in editor" (the explorer's context menu, the basic properties'
        /// button) brings its editor forward.
        /// </summary>
        private void LinkTranslationsCommands()
        {
            var models = Program.DI<IModelManagerService>();
            var translationEditor = toolViewManager.Get<MetadataTranslationEditorView>(viewService);
            LinkToolView<PerspectiveEditorView>(ToolViewType.PerspectiveEditor);
            LinkToolView<MetadataTranslationEditorView>(ToolViewType.MetadataTranslationEditor);
            barPerspectiveEditor.AddItems([perspectiveEditorNew, perspectiveEditorShowHidden, perspectiveEditorShowFolders]);
            barMetadataTranslationEditor.AddItems([metadataTranslationEditorNew, metadataTranslationEditorShowHidden, metadataTranslationEditorNames,
                metadataTranslationEditorDescriptions, metadataTranslationEditorDisplayFolders]);

            UILinker.Link(perspectiveEditorNew, () =>
            {
                Perspective.CreateNew(models.ModelHandler.Model);
                toolViewManager.GotoView(ToolViewType.PerspectiveEditor);
            }, () => models.ModelHandler != null);
            UILinker.Link(metadataTranslationEditorNew, () =>
            {
                if (translationEditor.AddCulture() != null) toolViewManager.GotoView(ToolViewType.MetadataTranslationEditor);
            }, () => models.ModelHandler != null);

            var actions = Program.DI<IActionCreator>();
            actions.CreateAction("OpenPerspectiveEditor", null, (s, m) => toolViewManager.GotoView(ToolViewType.PerspectiveEditor),
                (s, m) => Strings.ShowInPerspectiveEditor, "OpenPerspectiveEditor", Context.Perspective, -1, ActionFlags.ContextMenu);
            actions.CreateAction("OpenMetadataTranslationEditor", null, (s, m) => toolViewManager.GotoView(ToolViewType.MetadataTranslationEditor),
                (s, m) => Strings.ShowInMetadataTranslationEditor, "OpenMetadataTranslationEditor", Context.Translation, -1, ActionFlags.ContextMenu);
        }
    }
}
