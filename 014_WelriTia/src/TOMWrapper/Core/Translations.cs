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
                var old = this[culture];
                if (old == value) return;
                obj.Handler.Database.Model.Cultures[culture].ObjectTranslations.SetTranslation(obj.MetadataObject, property, value);
            }
        }
    }
}
