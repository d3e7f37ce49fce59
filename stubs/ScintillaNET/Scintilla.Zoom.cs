// Stands in for ScintillaNET's Scintilla control: its zoom level (points added to every style's size),
// which the ZoomIn and ZoomOut commands change.
namespace ScintillaNET
{
    public partial class Scintilla
    {
        public int Zoom
        {
            get => zoom;
            set
            {
                if (zoom == value) return;
                zoom = value;
                ShowDefaultStyle();
            }
        }
    }
}
