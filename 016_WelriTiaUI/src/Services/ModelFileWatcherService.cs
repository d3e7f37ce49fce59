using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Services
{
    /// <summary>The files of a model on disk: a folder, the file name patterns in it, and whether subfolders count.</summary>
    internal sealed record ModelWatchTarget(string Path, IReadOnlyList<string> Filters, bool IncludeSubdirectories)
    {
        /// <summary>The files of the model loaded from or saved to the source (a .bim file, or a JSON or TMDL folder's database file).</summary>
        public static ModelWatchTarget For(string source)
        {
            if (string.IsNullOrEmpty(source)) return null;
            var folder = System.IO.Path.GetDirectoryName(source);
            var name = System.IO.Path.GetFileName(source);
            if (name.EndsWith(".tmdl", StringComparison.OrdinalIgnoreCase)) return new(folder, ["*.tmdl"], true);
            if (name.Equals("database.json", StringComparison.OrdinalIgnoreCase)) return new(folder, ["*.json"], true);
            return new(folder, [name], false);
        }
    }

    /// <summary>Watches the loaded model's files for changes made outside the program.</summary>
    internal interface IModelFileWatcherService
    {
        /// <summary>Asks to reload the model when its files differ from when it was loaded or saved; true when it was reloaded.</summary>
        bool CheckForExternalChanges();
    }

    /// <summary>
    /// Keeps a snapshot of the open model's files (taken when it is loaded or saved) and watches its
    /// folder: when the files change outside the program, the user is asked whether to load the model
    /// again from disk.
    /// </summary>
    internal class ModelFileWatcherService : IModelFileWatcherService
    {
        private readonly IModelManagerService modelManagerService;
        private readonly IMessageDialogService messageDialogService;
        private ModelWatchTarget target;
        private ModelFilesSnapshot snapshot;
        private FileSystemWatcher watcher;
        private bool asking;

        public ModelFileWatcherService(IModelManagerService modelManagerService, IMessageDialogService messageDialogService)
        {
            this.modelManagerService = modelManagerService;
            this.messageDialogService = messageDialogService;
            modelManagerService.ModelLoaded += (s, e) => Watch();
            modelManagerService.ModelSaved += (s, e) => Watch();
            modelManagerService.ModelUnloaded += (s, e) => Stop();
        }

        private void Watch()
        {
            Stop();
            target = modelManagerService.IsDbConnected ? null : ModelWatchTarget.For(modelManagerService.ModelHandler?.Source);
            if (target == null || !Directory.Exists(target.Path)) return;
            snapshot = ModelFilesSnapshot.Capture(target);
            watcher = new FileSystemWatcher(target.Path) { IncludeSubdirectories = target.IncludeSubdirectories };
            watcher.Changed += OnFileEvent;
            watcher.Created += OnFileEvent;
            watcher.Deleted += OnFileEvent;
            watcher.Renamed += OnFileEvent;
            watcher.EnableRaisingEvents = true;
        }

        private void Stop()
        {
            watcher?.Dispose();
            watcher = null;
            target = null;
            snapshot = null;
        }

        private void OnFileEvent(object sender, FileSystemEventArgs e) =>
            Program.DI<IUiService>()?.InvokeAsync(() => CheckForExternalChanges());

        public bool CheckForExternalChanges()
        {
            if (target == null || asking || modelManagerService.IsReloadingModel) return false;
            var current = ModelFilesSnapshot.Capture(target);
            if (current.SameAs(snapshot)) return false;
            snapshot = current;
            asking = true;
            try
            {
                if (messageDialogService.ShowPrompt(Strings.FileReloadFromDiskCaption, Strings.ExternalChangesDetectedOnDiskMessage,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return false;
                modelManagerService.Revert();
                return true;
            }
            finally
            {
                asking = false;
            }
        }
    }
}
