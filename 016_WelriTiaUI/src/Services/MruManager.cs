using System;
using System.Collections.Generic;
using System.Linq;
using WelriTia.Shared.Services;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// The most recently used files of the File menu: the model files and folders, and the other files
    /// (queries, scripts, diagrams ...), each newest first and at most as many as the preferences'
    /// RecentModels / RecentFiles, kept in RecentFiles.json beside the preferences.
    /// </summary>
    internal interface IMruManager
    {
        IReadOnlyList<string> RecentModels { get; }
        IReadOnlyList<string> RecentFiles { get; }
        void AddModel(string path);
        void AddFile(string path);
        void ClearModels();
        void ClearFiles();
    }

    internal class MruManager(IPreferencesService preferencesService, IPreferencesProvider preferencesProvider) : IMruManager
    {
        public const string FileName = "RecentFiles.json";

        /// <summary>What RecentFiles.json holds.</summary>
        internal class MruLists : IPreferences
        {
            public List<string> Models { get; set; } = [];
            public List<string> Files { get; set; } = [];
            public void Loaded(bool fromExistingFile) { }
        }

        private MruLists lists;
        private MruLists Lists => lists ??= preferencesService.Load<MruLists>(FileName, out _);

        public IReadOnlyList<string> RecentModels => Lists.Models.Take(preferencesProvider.Current.RecentModels).ToList();
        public IReadOnlyList<string> RecentFiles => Lists.Files.Take(preferencesProvider.Current.RecentFiles).ToList();

        public void AddModel(string path) => Add(Lists.Models, path, preferencesProvider.Current.RecentModels);
        public void AddFile(string path) => Add(Lists.Files, path, preferencesProvider.Current.RecentFiles);

        public void ClearModels()
        {
            Lists.Models.Clear();
            Save();
        }

        public void ClearFiles()
        {
            Lists.Files.Clear();
            Save();
        }

        /// <summary>The path goes first (once), the oldest beyond the count drop out.</summary>
        private void Add(List<string> list, string path, int count)
        {
            if (string.IsNullOrEmpty(path)) return;
            list.RemoveAll(p => string.Equals(p, path, StringComparison.OrdinalIgnoreCase));
            list.Insert(0, path);
            var keep = Math.Max(0, count);
            if (list.Count > keep) list.RemoveRange(keep, list.Count - keep);
            Save();
        }

        private void Save() => preferencesService.Save(FileName, Lists);
    }
}
