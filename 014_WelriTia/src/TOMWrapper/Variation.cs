using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>A variation of a column (an alternative hierarchy or column through a relationship).</summary>
    public sealed class Variation : TabularNamedObject, IDescriptionObject, IAnnotationObject
    {
        internal new TOM.Variation MetadataObject { get => base.MetadataObject as TOM.Variation; set => base.MetadataObject = value; }
        private Variation(TOM.Variation v, TabularModelHandler handler) : base(v, handler) { }
        public string Description { get => MetadataObject.Description; set => SetValue(nameof(Description), Description, value, v => MetadataObject.Description = v); }
    }
}
