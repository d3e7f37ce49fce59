namespace WelriTia.UI
{
    public partial class SharedResources
    {
        /// <summary>
        /// The shared images' keys, by image index. The image files are not part of the program's
        /// sources, so each index is keyed by its number.
        /// </summary>
        public static IReadOnlyList<string> ImageKeys { get; } = Enumerable.Range(0, 200).Select(i => i.ToString()).ToArray();
    }
}
