using System.ComponentModel;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    // Members that Best Practice rules and scripts read and write on the wrapper objects.
    public abstract partial class TabularObject
    {
        /// <summary>The object's type as a readable name ("Calculated Table").</summary>
        [Browsable(false)] public string ObjectTypeName => TabularObjectHelper.GetTypeName(GetType());
    }

    public abstract partial class TabularNamedObject
    {
        private TranslationIndexer translatedNames, translatedDescriptions;
        /// <summary>The object's name in each culture of the model.</summary>
        [Browsable(false)] public TranslationIndexer TranslatedNames => translatedNames ??= new TranslationIndexer(this, TOM.TranslatedProperty.Caption);
        /// <summary>The object's description in each culture of the model.</summary>
        [Browsable(false)] public TranslationIndexer TranslatedDescriptions => translatedDescriptions ??= new TranslationIndexer(this, TOM.TranslatedProperty.Description);
    }

    public abstract partial class Column
    {
        public bool IsAvailableInMDX { get => MetadataObject.IsAvailableInMDX; set => SetValue(nameof(IsAvailableInMDX), IsAvailableInMDX, value, v => MetadataObject.IsAvailableInMDX = v); }
        /// <summary>The columns of the table sorted by this column.</summary>
        [Browsable(false)] public IEnumerable<Column> UsedInSortBy => Table.Columns.Where(c => c.SortByColumn == this);
        /// <summary>The hierarchies with a level on this column.</summary>
        [Browsable(false)] public IEnumerable<Hierarchy> UsedInHierarchies => Table.Hierarchies.Where(h => h.Levels.Any(l => l.Column == this));
        /// <summary>The variations (of any column) that show this column, or a hierarchy with a level on it.</summary>
        [Browsable(false)] public IEnumerable<TOM.Variation> UsedInVariations => Model.AllColumns.SelectMany(c => c.MetadataObject.Variations)
            .Where(v => v.DefaultColumn == MetadataObject || (v.DefaultHierarchy?.Levels.Any(l => l.Column == MetadataObject) ?? false));
        /// <summary>The calendars that map a time unit to this column.</summary>
        [Browsable(false)] public IEnumerable<Calendar> UsedInCalendars => Model.AllCalendars.Where(c => c.ColumnMappings.Any(m => m.PrimaryColumn == this || m.AssociatedColumns.Contains(this)));
        private TranslationIndexer translatedDisplayFolders;
        [Browsable(false)] public TranslationIndexer TranslatedDisplayFolders => translatedDisplayFolders ??= new TranslationIndexer(this, TOM.TranslatedProperty.DisplayFolder);
    }

    public sealed partial class Measure
    {
        /// <summary>The DAX expression that gives the measure's format string (null when it has none).</summary>
        public string FormatStringExpression
        {
            get => MetadataObject.FormatStringDefinition?.Expression;
            set => SetValue(nameof(FormatStringExpression), FormatStringExpression, string.IsNullOrEmpty(value) ? null : value.Replace("\r", ""),
                v => MetadataObject.FormatStringDefinition = v == null ? null : new TOM.FormatStringDefinition { Expression = v });
        }
        private TranslationIndexer translatedDisplayFolders;
        [Browsable(false)] public TranslationIndexer TranslatedDisplayFolders => translatedDisplayFolders ??= new TranslationIndexer(this, TOM.TranslatedProperty.DisplayFolder);
    }

    public sealed partial class Hierarchy
    {
        private TranslationIndexer translatedDisplayFolders;
        [Browsable(false)] public TranslationIndexer TranslatedDisplayFolders => translatedDisplayFolders ??= new TranslationIndexer(this, TOM.TranslatedProperty.DisplayFolder);
    }
}
