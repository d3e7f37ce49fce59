using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// A display folder of the tree: it holds no metadata of its own, only the objects (and
    /// folders) whose display folder is its path, under one container (a table, a group).
    /// </summary>
    public sealed class Folder : IFolderObject, ITabularObjectContainer, ITabularObjectContainerObject
    {
        private readonly FolderCache cache;

        internal Folder(ITabularObjectContainer container, FolderCache cache, string path)
        {
            Container = container;
            this.cache = cache;
            Path = path ?? string.Empty;
        }

        [Browsable(false)] public ITabularObjectContainer Container { get; }
        /// <summary>The folder's full path, levels separated by '\'.</summary>
        [Browsable(false)] public string Path { get; private set; }
        [Browsable(false)] public List<ITabularNamedObject> Children { get; } = new List<ITabularNamedObject>();

        /// <summary>The path of the folder that holds this one (empty at the top).</summary>
        public string DisplayFolder
        {
            get => FolderHelper.GetParentPath(Path);
            set => Rename(FolderHelper.ConcatPath(value, Name));
        }

        public string Name
        {
            get => FolderHelper.GetLastLevel(Path);
            set { if (!string.IsNullOrWhiteSpace(value)) Rename(FolderHelper.ConcatPath(DisplayFolder, value)); }
        }

        [Browsable(false)] public TranslationIndexer TranslatedDisplayFolders => null;

        /// <summary>Folders of the function group are told apart from the tables' folders.</summary>
        [Browsable(false)] public ObjectType ObjectType => Container is LogicalGroup g && g == Model.Groups.Functions ? (ObjectType)(-8) : ObjectType.Folder;
        [Browsable(false)] public Model Model => Handler.Model;
        [Browsable(false)] public TabularModelHandler Handler => (Container as IHandlerObject)?.Handler ?? (Container as ITabularObject)?.Model.Handler;
        [Browsable(false)] public bool IsRemoved => false;
        [Browsable(false)] public int MetadataIndex => -1;
        public event PropertyChangedEventHandler PropertyChanged;

        public IEnumerable<ITabularNamedObject> GetChildren() => Children;

        /// <summary>Moves everything in the folder (and its subfolders) to the new path, as one undo step.</summary>
        private void Rename(string newPath)
        {
            newPath = FolderHelper.Normalize(newPath);
            if (newPath == Path) return;
            var oldPath = Path;
            Handler.BeginUpdate("Rename folder");
            foreach (var obj in FolderHelper.ObjectsUnder(this).ToList())
                obj.DisplayFolder = string.Join(";", obj.DisplayFolder.Split(';').Select(f => FolderHelper.ReplacePrefix(FolderHelper.Normalize(f), oldPath, newPath)));
            Handler.EndUpdate();
            Path = newPath;
            cache?.UpdateFolder(this, oldPath);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name)));
        }

        public bool CanDelete() => CanDelete(out _);
        public bool CanDelete(out string message)
        {
            message = null;
            return FolderHelper.ObjectsUnder(this).OfType<ITabularNamedObject>().All(o => o.CanDelete());
        }
        public bool CanEditName() => true;

        /// <summary>Deletes the objects in the folder and its subfolders, as one undo step.</summary>
        public void Delete()
        {
            Handler.BeginUpdate("Delete folder");
            foreach (var obj in FolderHelper.ObjectsUnder(this).OfType<ITabularNamedObject>().ToList()) obj.Delete();
            Handler.EndUpdate();
        }

        public void RemoveReferences() { }
        public void ReapplyReferences() { }
        public override string ToString() => Path;
    }

    internal static class ConditionalWeakTableExtensions
    {
        /// <summary>Empties the table (the runtime's own Clear, which .NET Framework keeps internal).</summary>
        public static void Clear<TKey, TValue>(this ConditionalWeakTable<TKey, TValue> table) where TKey : class where TValue : class =>
            typeof(ConditionalWeakTable<TKey, TValue>).GetMethod("Clear", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public, null, Type.EmptyTypes, null).Invoke(table, null);
    }

    public static class FolderHelper
    {
        /// <summary>"a\b" from "a" and "b"; either may be empty.</summary>
        public static string ConcatPath(string path, string name) =>
            string.IsNullOrEmpty(path) ? name ?? string.Empty : string.IsNullOrEmpty(name) ? path : path.TrimEnd('\\') + "\\" + name.TrimStart('\\');

        public static string GetParentPath(string path)
        {
            var i = path?.LastIndexOf('\\') ?? -1;
            return i < 0 ? string.Empty : path.Substring(0, i);
        }

        public static string GetLastLevel(string path)
        {
            var i = path?.LastIndexOf('\\') ?? -1;
            return i < 0 ? path ?? string.Empty : path.Substring(i + 1);
        }

        /// <summary>The path without leading, trailing or doubled separators (and without blanks around them).</summary>
        public static string Normalize(string path) =>
            string.Join("\\", (path ?? string.Empty).Split('\\').Select(l => l.Trim()).Where(l => l.Length > 0));

        internal static string ReplacePrefix(string path, string oldPrefix, string newPrefix)
        {
            if (path.Equals(oldPrefix, StringComparison.OrdinalIgnoreCase)) return newPrefix;
            if (path.StartsWith(oldPrefix + "\\", StringComparison.OrdinalIgnoreCase)) return ConcatPath(newPrefix, path.Substring(oldPrefix.Length + 1));
            return path;
        }

        /// <summary>The display folder of an object in a culture (its translation there, else its own), normalized.</summary>
        public static string GetDisplayFolder(IFolderObject obj, Culture culture)
        {
            if (obj is Folder f) return f.DisplayFolder;
            var translated = culture == null ? null : obj.TranslatedDisplayFolders?[culture.Name];
            return string.Join(";", (string.IsNullOrEmpty(translated) ? obj.DisplayFolder ?? string.Empty : translated).Split(';').Select(Normalize));
        }

        /// <summary>The objects (not folders) in the folder and its subfolders.</summary>
        internal static IEnumerable<IFolderObject> ObjectsUnder(Folder folder) =>
            folder.Container.GetChildren().OfType<IFolderObject>().Where(o => o is not Folder)
                .Where(o => (o.DisplayFolder ?? string.Empty).Split(';').Select(Normalize)
                    .Any(p => p.Equals(folder.Path, StringComparison.OrdinalIgnoreCase) || p.StartsWith(folder.Path + "\\", StringComparison.OrdinalIgnoreCase)));
    }
}
