using System.Collections.Generic;
using System.Linq;

namespace WelriTia.UI
{
    public partial class SharedResources
    {
        /// <summary>
        /// The key of each image of the shared list by its index, as HTML text names an image
        /// (&lt;image=key&gt;). The images are blank placeholders, so the keys are named after their index.
        /// </summary>
        public static IReadOnlyList<string> ImageKeys { get; } = Enumerable.Range(0, 128).Select(i => "glyph" + i).ToList();
    }
}
