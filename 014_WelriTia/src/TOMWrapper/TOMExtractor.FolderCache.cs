/*
 * Maps each container's display-folder paths to Folder objects, and uses that map both to build
 * the folder tree and to look up which folders hold an object. BuildFoldersForContainer resets a
 * container's map and refills it through AddObject. AddObject relies on CreateFolder to make any
 * missing folder and its ancestors, up to the root stored under the empty path. The lookup methods
 * only read the map, so they find nothing until it has been built.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;

namespace WelriTia.TOMWrapper
{
    internal class FolderCache
    {
        public Culture Culture { get; set; }

        /// <summary>
        /// Keyed weakly, so a container's map is dropped once the container itself is no longer
        /// referenced.
        /// </summary>
        private readonly ConditionalWeakTable<ITabularObjectContainer, Dictionary<string, Folder>> containerFolders
            = new ConditionalWeakTable<ITabularObjectContainer, Dictionary<string, Folder>>();

        public void Clear()
        {
            containerFolders.Clear();
        }

        /// <summary>
        /// Climbs from the object's first folder through GetFolder on each parent until it reaches
        /// the root or a folder it cannot find, then reverses the list. The result runs container,
        /// outermost folder down to innermost folder, then the object; an object in the root yields
        /// just the container and the object.
        /// </summary>
        public IList<object> GetPath(IFolderObject folderObject)
        {
            var builder = ImmutableArray.CreateBuilder<object>();
            builder.Add(folderObject);

            // Special case that catches multiple display folders for a single object.
            // If this happens, we just return the first folder
            for (Folder folder = GetFolders(folderObject).FirstOrDefault();
                folder != null && folder.Path != string.Empty;
                folder = GetFolder(folder))
            {
                builder.Add(folder);
            }

            builder.Add(folderObject.Container);
            builder.Reverse();

            return builder.ToImmutable();
        }

        /// <summary>
        /// Gives one list per distinct folder of the object, climbed as in GetPath but without the
        /// container; a display folder of "A;B" gives two lists, each ending in the object.
        /// </summary>
        public IList<IList<object>> GetPaths(IFolderObject folderObject)
        {
            var folders = GetFolders(folderObject);

            var paths = new List<IList<object>>();

            foreach (var f in folders)
            {
                var folder = f;
                var builder = ImmutableArray.CreateBuilder<object>();
                builder.Add(folderObject);

                // Special case that catches multiple display folders for a single object
                for (;
                    folder != null && folder.Path != string.Empty;
                    folder = GetFolder(folder))
                {
                    builder.Add(folder);
                }

                builder.Reverse();
                paths.Add(builder.ToImmutable());
            }
            return paths;
        }

        public Folder GetFolder(IFolderObject folderObject)
        {
            Folder folder = null;
            var path = FolderHelper.GetDisplayFolder(folderObject, Culture);
            TryGetFolder(folderObject.Container, path, out folder);
            return folder;
        }

        public IList<Folder> GetFolders(IFolderObject folderObject)
        {
            // Semicolons separate several display folders: "Sales;sales;Costs" gives the paths
            // "Sales" and "Costs" after the case-insensitive Distinct, and paths with no cached
            // folder are skipped.
            string[] paths = FolderHelper.GetDisplayFolder(folderObject, Culture).Split(';');

            var builder = ImmutableArray.CreateBuilder<Folder>();

            foreach (var path in paths.Distinct(StringComparer.InvariantCultureIgnoreCase))
            {
                Folder folder;

                if (TryGetFolder(folderObject.Container, path, out folder))
                {
                    builder.Add(folder);
                }
            }

            return builder.ToImmutable();
        }

        public Dictionary<string, Folder> GetContainerCache(ITabularObjectContainer container)
        {
            return containerFolders.GetOrCreateValue(container);
        }

        /// <summary>
        /// Unlike GetContainerCache, this never creates a map, so a container that has not been
        /// built reports false.
        /// </summary>
        public bool TryGetFolder(ITabularObjectContainer container, string path, out Folder folder)
        {
            Dictionary<string, Folder> folderCache;
            if (containerFolders.TryGetValue(container, out folderCache))
            {
                return folderCache.TryGetValue(path, out folder);
            }

            folder = null;
            return false;
        }

        public void AddObject(ITabularObjectContainer container, IFolderObject obj)
        {
            // An object with several display folders is added as a child of each one.
            foreach (var path in FolderHelper.GetDisplayFolder(obj, Culture).Split(';').Distinct(StringComparer.InvariantCultureIgnoreCase))
            {
                CreateFolder(container, path).Children.Add(obj);
            }
        }

        public bool HasCache(ITabularObjectContainer container)
        {
            Dictionary<string, Folder> cache;
            return containerFolders.TryGetValue(container, out cache) && cache.Count > 0;
        }

        public Folder BuildFoldersForContainer(ITabularObjectContainer container)
        {
            var cache = GetContainerCache(container);
            Folder root;

            // The existing root is kept and emptied, so the Folder returned earlier for this
            // container stays the same instance.
            if (cache.TryGetValue(string.Empty, out root))
            {
                root.Children.Clear();
            }

            cache.Clear();

            if (root == null)
            {
                root = new Folder(container, this, "");
            }
            // The root must be back in the map before objects are added, or CreateFolder would
            // make a second folder for the empty path.
            cache.Add(string.Empty, root);

            var tabularFolderObjects = container.GetChildren().OfType<IFolderObject>();

            foreach (var obj in tabularFolderObjects)
            {
                AddObject(container, obj);
            }

            return root;
        }

        public void UpdateFolder(Folder folder, string oldPath = null)
        {
            var cache = GetContainerCache(folder.Container);

            // On a rename the old key is dropped, so the folder is not reachable under both paths.
            if (!string.IsNullOrEmpty(oldPath))
            {
                cache.Remove(oldPath);
            }

            if (cache.ContainsKey(folder.Path))
            {
                cache[folder.Path] = folder;
            }
            else
            {
                cache.Add(folder.Path, folder);
            }
        }

        public Folder CreateFolder(ITabularObjectContainer container, string path = "")
        {
            Folder folder;
            var cache = GetContainerCache(container);

            // On a miss, the parent path is taken from the new folder's DisplayFolder, and that
            // parent is created or fetched recursively and given the new folder as a child. The
            // root's empty path ends the recursion.
            if (!cache.TryGetValue(path, out folder))
            {
                folder = new Folder(container, this, path);

                // Add the new folder to it's parent.
                if (!string.IsNullOrEmpty(path))
                {
                    CreateFolder(container, folder.DisplayFolder).Children.Add(folder);
                }

                cache[path] = folder;
            }

            return folder;
        }
    }
}
