/*
 * Pairs a minimum and maximum character position into one value-type span.
 */
namespace WelriTia.UI.Services
{
    public struct CharacterRange
    {
        public int cpMin;
        public int cpMax;

        public CharacterRange(int Min, int Max)
        {
            cpMin = Min;
            cpMax = Max;
        }
    }
}
