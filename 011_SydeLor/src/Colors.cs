using System.Drawing;

namespace SydeLor
{
	public static class Colors
	{
		/// <summary>
		/// Converts a 32-bit argb integer to a <see cref="Color"/>.
		/// </summary>
		/// <param name="argb">The 32-bit argb integer.</param>
		/// <returns>The resulting color.</returns>
		public static Color Argb(uint argb) => Color.FromArgb((int)argb);

		/// <summary>
		/// Converts a 24-bit rgb integer to a <see cref="Color"/>.
		/// </summary>
		/// <param name="rgb">The 24-bit rgb integer.</param>
		/// <returns>The resulting color.</returns>
		public static Color Rgb(int rgb) => Color.FromArgb(unchecked((int)(0xFF000000 | (uint)rgb)));
	}
}
