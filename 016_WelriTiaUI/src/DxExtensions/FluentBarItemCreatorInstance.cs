using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;

namespace WelriTia.UI.DxExtensions
{
    /// <summary>
    /// Helper class to create DevExpress BarItems in a fluent manner
    /// </summary>
    public class FluentBarItemCreatorInstance
    {
        readonly BarManager barManager;
        Bar lastBar;
        BarManagerCategory lastCategory;
        List<(Bar, LinkPersistInfo)> newLinks = new List<(Bar, LinkPersistInfo)>();
        List<BarItem> newItems = new List<BarItem>();

        private FluentBarItemCreatorInstance(BarManager barManager)
        {
            this.barManager = barManager;
        }

        /// <summary>
        /// firstId is accepted but not used; no item IDs are assigned here.
        /// </summary>
        public static FluentBarItemCreatorInstance Start(BarManager barManager, int firstId = 5000)
        {
            return new FluentBarItemCreatorInstance(barManager);
        }

        /// <summary>
        /// Specifies the Bar that subsequent items will belong to
        /// </summary>
        public FluentBarItemCreatorInstance Bar(Bar bar, string category = null)
        {
            // A category passed here persists for later items, even after switching to another bar
            // without one.
            if (category != null) Category(category);
            lastBar = bar;
            return this;
        }

        /// <summary>
        /// Specifies the Category that subsequent items will belong to
        /// </summary>
        public FluentBarItemCreatorInstance Category(string category)
        {
            // The category must already exist in the manager; the indexer result is stored as is,
            // so later items take its Guid.
            lastCategory = barManager.Categories[category];
            return this;
        }

        /// <summary>
        /// Adds a menu item that can be checked. This is useful for creating menu items that can be toggled on or off.
        /// </summary>
        /// <param name="caption">The text that appears on the menu item</param>
        /// <param name="imageIndex">The image index of the image that will appear next to the menu item</param>
        /// <param name="shortCut">A keyboard shortcut that can be used to trigger the menu item.</param>
        /// <param name="beginGroup">If true, this menu item will appear after a vertical separator line</param>
        public FluentBarItemCreatorInstance AddCheckItem(string caption, int imageIndex = -1, Keys shortCut = Keys.None, Action<BarCheckItem> customization = null, bool beginGroup = false)
        {
            var bci = new BarCheckItem()
            {
                Caption = caption, ImageIndex = imageIndex
            };

            AddItem(bci, shortCut, customization, beginGroup);

            return this;
        }

        /// <summary>
        /// Items and links are only buffered; nothing reaches the manager or any bar until
        /// FinalizeBars is called.
        /// </summary>
        private void AddItem<T>(T item, Keys shortCut, Action<T> customization, bool beginGroup, Action execute = null) where T : BarItem
        {
            newItems.Add(item);
            // With no category chosen yet, CategoryGuid is left unset.
            if (lastCategory != null) item.CategoryGuid = lastCategory.Guid;
            if (shortCut != Keys.None)
            {
                item.ItemShortcut = new BarShortcut(shortCut);
            }
            if (execute != null)
            {
                // Wraps execute so the click arguments are discarded.
                item.ItemClick += (s, e) => execute();
            }

            if (customization != null)
            {
                // Customization runs after shortcut and click handler are set, so it can override
                // either.
                customization(item);
            }

            // Captures the bar current at this moment; calling Bar later does not move items
            // already added. If no bar was set, the stored bar is null.
            newLinks.Add((lastBar, new LinkPersistInfo(item, beginGroup)));
        }

        /// <summary>
        /// Adds a new menu item
        /// </summary>
        /// <param name="name">The item Name. Useful for later disabling/enabling the item based on a context</param>
        /// <param name="caption">The text that appears on the menu item</param>
        /// <param name="execute">A delegate to be executed when the menu item is clicked</param>
        /// <param name="imageIndex">An optional image index</param>
        /// <param name="beginGroup">If true, this menu item will appear after a vertical separator line</param>
        public FluentBarItemCreatorInstance AddButtonItem(string name, string caption, Action execute, int imageIndex = -1, bool beginGroup = false)
        {
            var bbi = new BarButtonItem()
            {
                Name = name,
                Caption = caption,
                ImageIndex = imageIndex
            };

            // This overload offers no shortcut or customization, only the click action.
            AddItem(bbi, Keys.None, null, beginGroup, execute);

            return this;
        }

        /// <summary>
        /// Adds a new menu item
        /// </summary>
        /// <param name="caption">The text that appears on the menu item</param>
        /// <param name="imageIndex">An optional image index</param>
        /// <param name="shortCut">A keyboard shortcut that can be used to trigger the menu item.</param>
        /// <param name="beginGroup">If true, this menu item will appear after a vertical separator line</param>
        public FluentBarItemCreatorInstance AddButtonItem(string caption, int imageIndex = -1, Keys shortCut = Keys.None, Action<BarButtonItem> customization = null, bool beginGroup = false)
        {
            var bbi = new BarButtonItem()
            {
                Caption = caption,
                ImageIndex = imageIndex
            };

            AddItem(bbi, shortCut, customization, beginGroup);

            return this;
        }

        /// <summary>
        /// Call once after all Add calls: calling again would add the same items and links a second
        /// time.
        /// </summary>
        public void FinalizeBars()
        {
            // Items are registered with the manager before any link to them is added to a bar.
            barManager.Items.AddRange(newItems.ToArray());
            // Grouping keeps each bar's links in the order they were added, so the separators from
            // beginGroup land where expected.
            foreach(var group in newLinks.GroupBy(v => v.Item1))
            {
                group.Key.LinksPersistInfo.AddRange(group.Select(v => v.Item2).ToArray());
            }

        }
    }


}
