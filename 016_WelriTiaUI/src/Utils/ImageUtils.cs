using System.Drawing.Drawing2D;

namespace WelriTia.UI.Utils
{
    /// <summary>Small images drawn in code: the frames of the loading spinner, resized icons.</summary>
    internal static class ImageUtils
    {
        private static readonly Bitmap[] spinnerFrames = new Bitmap[8];

        /// <summary>
        /// Frame 0-7 of the spinner: eight dots on a circle, the brightest one a step further round
        /// in each frame and the others fading behind it.
        /// </summary>
        /// <summary>A copy of the image drawn at the given size (a blank bitmap for no image).</summary>
        public static Bitmap ResizeImage(Image image, int width, int height)
        {
            var bitmap = new Bitmap(Math.Max(1, width), Math.Max(1, height));
            if (image == null) return bitmap;
            using var g = Graphics.FromImage(bitmap);
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(image, 0, 0, bitmap.Width, bitmap.Height);
            return bitmap;
        }

        public static Image GetSpinnerImage(int frame)
        {
            frame = ((frame % 8) + 8) % 8;
            if (spinnerFrames[frame] != null) return spinnerFrames[frame];
            var bitmap = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                for (int i = 0; i < 8; i++)
                {
                    var angle = (frame - i) * Math.PI / 4;
                    var alpha = 255 - i * 28;
                    using var brush = new SolidBrush(Color.FromArgb(alpha, Color.DimGray));
                    g.FillEllipse(brush, (float)(8 + 5.5 * Math.Sin(angle)) - 1.75f, (float)(8 - 5.5 * Math.Cos(angle)) - 1.75f, 3.5f, 3.5f);
                }
            }
            return spinnerFrames[frame] = bitmap;
        }
    }
}
