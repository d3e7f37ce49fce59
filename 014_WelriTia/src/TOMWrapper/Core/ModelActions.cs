namespace WelriTia.TOMWrapper
{
    /// <summary>Composite edits of the model that move objects between parents.</summary>
    public sealed partial class ModelActions
    {
        private readonly TabularModelHandler handler;
        internal ModelActions(TabularModelHandler handler) { this.handler = handler; }

        /// <summary>Measures may move to any other table that holds no measure of the same name.</summary>
        internal CheckMoveObjectsResult CheckMoveObjects(IEnumerable<ITabularNamedObject> objects, Table target) =>
            target != null && objects.All(o => o is Measure m && (m.Table == target || !target.Measures.Contains(m.Name)))
                ? CheckMoveObjectsResult.OK : CheckMoveObjectsResult.NotAllowed;

        /// <summary>Moves a measure to another table: it leaves its table and arrives, with all its properties, in the other.</summary>
        public Measure MoveObject(Measure measure, Table target, bool renameOnCollision, IInsertOptions insertOptions)
        {
            if (measure.Table == target) return measure;
            handler.BeginUpdate("Move measure");
            var json = Microsoft.AnalysisServices.Tabular.JsonSerializer.SerializeObject(measure.MetadataObject, TabularObject.RenewMetadataOptions);
            measure.Table.Measures.Remove(measure);
            var moved = (Measure)TabularObjectHelper.Restore(target.Measures, typeof(Microsoft.AnalysisServices.Tabular.Measure), json);
            handler.EndUpdate();
            return moved;
        }
    }
}
