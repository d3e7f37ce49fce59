// Stands in for DevExpress (DevExpress.XtraBars): the bar manager's non-public activation, which
// popup hosts call through reflection after they moved a bar dock control onto their popup form.
namespace DevExpress.XtraBars
{
    public partial class BarManager
    {
        /// <summary>Lays the bars out again in their dock controls.</summary>
        private void Activate() => Layout();
    }
}
