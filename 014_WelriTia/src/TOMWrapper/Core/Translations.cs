/*
 * TranslationIndexer reads and writes one translatable property of a wrapper object (its caption,
 * description or display folder) per culture, through the cultures of the TOM model behind the
 * handler. Reads return null when the culture or its translation is missing. A write that changes
 * the value records an undo action carrying the old and new value and the culture. Reset copies
 * the object's untranslated value into every culture through that same setter.
 */
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>The translations of one property of an object, by culture name.</summary>
    public sealed class TranslationIndexer
    {
        private readonly TabularNamedObject obj;
        private readonly TOM.TranslatedProperty property;
        internal TranslationIndexer(TabularNamedObject obj, TOM.TranslatedProperty property) { this.obj = obj; this.property = property; }

        public string this[string culture]
        {
            get => obj.Handler.Database.Model.Cultures.Find(culture)?.ObjectTranslations[obj.MetadataObject, property]?.Value;
            set
            {
                // The old value is read first, both to skip writes that change nothing (no undo
                // entry is made for them) and to record what undo restores.
                var old = this[culture];
                if (old == value) return;
                obj.Handler.Database.Model.Cultures[culture].ObjectTranslations.SetTranslation(obj.MetadataObject, property, value);
                // The undo action names the wrapper property to replay: Caption and Description
                // map to their own properties, and any other property falls to the display folders
                // one.
                var name = property switch { TOM.TranslatedProperty.Caption => nameof(obj.TranslatedNames), TOM.TranslatedProperty.Description => nameof(obj.TranslatedDescriptions), _ => "TranslatedDisplayFolders" };
                obj.Handler.UndoManager.Add(new Undo.UndoPathPropertyChangedAction(obj, name, old, value, culture));
            }
        }

        public string this[Culture culture] { get => this[culture.Name]; set => this[culture.Name] = value; }

        /// <summary>Sets the translation in every culture to the object's own (untranslated) value.</summary>
        public void Reset()
        {
            // Caption corresponds to the TOM object's Name; other properties are read from the TOM
            // property named like the enum value, and the result is null when no such property
            // exists or it is not a string.
            var value = obj.MetadataObject.GetType().GetProperty(property == TOM.TranslatedProperty.Caption ? "Name" : property.ToString())?.GetValue(obj.MetadataObject) as string;
            // Each culture goes through the indexer's setter, so each culture that actually
            // changes adds its own undo action.
            foreach (var culture in obj.Handler.Database.Model.Cultures) this[culture.Name] = value;
        }
    }
}
