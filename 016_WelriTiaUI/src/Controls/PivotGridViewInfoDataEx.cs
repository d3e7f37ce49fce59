/*
 * Extends the pivot grid's view-info data with one helper, AddField, which creates a field in a
 * chosen area. It describes the field in a PivotGridFieldModel, then adds the real field through
 * Fields and copies the model's settings onto it.
 */
using DevExpress.XtraPivotGrid;
using DevExpress.XtraPivotGrid.ViewInfo;
using DevExpress.XtraPivotGrid.DataAccess;
using DevExpress.XtraPivotGrid.Summary;
using DevExpress.XtraPivotGrid.Data;
using DevExpress.XtraPivotGrid.Localization;

namespace WelriTia.UI.Controls
{
    class PivotGridViewInfoDataEx : PivotGridViewInfoData
    {
        public PivotGridViewInfoDataEx(IViewInfoControl control) : base(control) { }

        public PivotGridFieldBase AddField(string fieldName, PivotArea area, bool visible, string displayFolder)
        {
            var field = new PivotGridFieldModel()
            {
                FieldName = fieldName,
                Area = area,
                Visible = visible,
                DisplayFolder = displayFolder
            };

            // The Optimized engine adds the field through AddDataSourceColumn; any other engine
            // uses Fields.Add. Both take the name and area from the model.
            var createdField = OptionsData.DataProcessingEngine == PivotDataProcessingEngine.Optimized
                ? Fields.AddDataSourceColumn(field.FieldName, field.Area)
                : Fields.Add(field.FieldName, field.Area);

            if (!string.IsNullOrEmpty(field.Caption))
                createdField.Caption = field.Caption;

            // A null or empty folder leaves the created field's own default.
            if (!string.IsNullOrEmpty(field.DisplayFolder))
                createdField.DisplayFolder = field.DisplayFolder;

            createdField.Visible = field.Visible;
            // The name comes from Fields.GenerateName with the field name as its base.
            createdField.Name = Fields.GenerateName(field.FieldName);
            // The new field's values are left unsorted.
            createdField.SortMode = PivotSortMode.None;

            return createdField;
        }

    }
}
