// Stands in for ScintillaNET's Scintilla control: the zoom level (points added to every style's size).
namespace ScintillaNET
{
    public partial class Scintilla
    {
        /// <summary>Points added to the font size of the text; 0 is no zoom.</summary>
        public int Zoom
        {
            get => zoom;
            set
            {
                zoom = value;
                ShowDefaultStyle();
            }
        }
    }
}
