// Stands in for DevExpress's RepositoryItem: its designer initialization (ISupportInitialize), which
// holds back property-change notifications like BeginUpdate/EndUpdate.
using System.ComponentModel;

namespace DevExpress.XtraEditors.Repository
{
    public partial class RepositoryItem : ISupportInitialize
    {
        public void BeginInit() => BeginUpdate();
        public void EndInit() => EndUpdate();
    }
}
