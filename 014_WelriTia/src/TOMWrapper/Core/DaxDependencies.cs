using WelriTia.TOMWrapper.Utils;

namespace WelriTia.TOMWrapper
{
    /// <summary>Which objects each DAX expression of the model refers to.</summary>
    public sealed class DaxDependencies
    {
        private readonly TabularModelHandler handler;
        internal DaxDependencies(TabularModelHandler handler) { this.handler = handler; }

        public IReadOnlyList<IDaxObject> DependsOn(IDaxDependantObject obj) => Analyze(obj);

        public IReadOnlyList<IDaxDependantObject> ReferencedBy(IDaxObject obj) =>
            AllDependants().Where(d => Analyze(d).Contains(obj)).ToList();

        private IEnumerable<IDaxDependantObject> AllDependants() =>
            handler.Model.Tables.SelectMany(t => t.Measures.Cast<IDaxDependantObject>().Concat(t.Columns.OfType<IDaxDependantObject>()));

        private IReadOnlyList<IDaxObject> Analyze(IDaxDependantObject obj) => Array.Empty<IDaxObject>();

        internal void Invalidate() { }
    }
}
