using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraLayout;
using DevExpress.XtraTreeList.Nodes;

namespace WelriTia.UI.Models
{
    /// <summary>
    /// Represents a searchable preference item that can be navigated to
    /// </summary>
    public class PreferenceSearchItem
    {
        /// <summary>
        /// Display path breadcrumbs (e.g., "Editor Settings / Quick Actions")
        /// </summary>
        public string DisplayPath { get; set; }
        
        /// <summary>
        /// Name of the preference property or navigation item
        /// </summary>
        public string PreferenceName { get; set; }
        
        /// <summary>
        /// Description of what this preference does
        /// </summary>
        public string Description { get; set; }
        
        /// <summary>
        /// Searchable terms/keywords for this preference
        /// </summary>
        public List<string> SearchableTerms { get; set; } = new List<string>();
        
        /// <summary>
        /// UI page containing this preference (null for navigation-only items)
        /// </summary>
        public LayoutControl Page { get; set; }
        
        /// <summary>
        /// UI control representing this preference (null for navigation-only items)
        /// </summary>
        public Control PreferenceControl { get; set; }
        
        /// <summary>
        /// Navigation node to activate (null for preferences-only items)
        /// </summary>
        public TreeListNode NavigationNode { get; set; }

        /// <summary>
        /// Type of item for different search behaviors
        /// </summary>
        public PreferenceSearchItemType ItemType { get; set; }
        
        /// <summary>
        /// Relevance score for search ranking (higher = more relevant)
        /// </summary>
        public int RelevanceScore { get; set; }
    }
}
