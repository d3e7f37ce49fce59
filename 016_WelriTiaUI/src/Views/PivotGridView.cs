using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraPivotGrid;
using Newtonsoft.Json;
using WelriTia.Shared.Services;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// The pivot grid document: a pivot grid bound to the open model's database through its AMO
    /// connection. Its fields are the model's measures and columns (hidden until placed in an area);
    /// its data is queried from the server the model was loaded from. The document's content (a
    /// .te3pivot file) is the layout of its visible fields.
    /// </summary>
    internal class PivotGridView : BaseUIView, WelriTia.Shared.Services.Documents.IWorkDocumentView
    {
        private string savePoint;

        public PivotGridView()
        {
            Pivot = new PivotGridControlEx { Dock = DockStyle.Fill };
            Controls.Add(Pivot);
            if (Program.DesignMode) return;
            Pivot.ConnectToAmo(Program.DI<IModelManagerService>().ModelHandler.Database);
            Pivot.RetrieveFields(PivotArea.FilterArea, false);
            savePoint = Content;
        }

        public PivotGridControlEx Pivot { get; }

        /// <summary>Shows the field in the area (after the fields already there).</summary>
        public void ShowField(string fieldName, PivotArea area)
        {
            var field = Pivot.Fields[fieldName];
            if (field == null) return;
            field.AreaIndex = Pivot.Fields.Count(f => f.Visible && f.Area == area && f != field);
            field.Area = area;
            field.Visible = true;
            DirtyChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool HasVisibleFields() => Pivot.Fields.Any(f => f.Visible);

        /// <summary>Hides every field; the grid then shows no data.</summary>
        public void Clear()
        {
            foreach (var field in Pivot.Fields) field.Visible = false;
            Pivot.RefreshData();
            DirtyChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RefreshData() => Pivot.RefreshData();

        #region Document
        private sealed record FieldLayout(string FieldName, PivotArea Area, int AreaIndex);

        public string FileName { get; set; }

        public string Content
        {
            get => JsonConvert.SerializeObject(Pivot.Fields.Where(f => f.Visible).Select(f => new FieldLayout(f.FieldName, f.Area, f.AreaIndex)));
            set
            {
                foreach (var layout in JsonConvert.DeserializeObject<List<FieldLayout>>(value) ?? [])
                    ShowField(layout.FieldName, layout.Area);
                Pivot.RefreshData();
            }
        }

        public bool ShouldSetSavePointAfterLoad() => true;

        public WelriTia.Shared.Services.Documents.WorkDocumentType Type => WelriTia.Shared.Services.Documents.WorkDocumentType.PivotGrid;

        public bool IsDirty => Content != savePoint;

        public event EventHandler DirtyChanged;

        public void SetSavePoint()
        {
            savePoint = Content;
            DirtyChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }
}
