using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WelriTia.Utils
{
    /// <summary>
    /// Rebuilds a text by replacing inclusive [Start, End] ranges and keeping the text between
    /// them. Ranges must be sorted and must not overlap, or Substring throws.
    /// </summary>
    public static class TextTransformer
    {
        public static string Transform(string original, IList<(int Start, int End)> targetMap, Func<string, string> transformation)
        {
            return Transform(original, targetMap, (s, i) => transformation(s));
        }
        
        public static string Transform(string original, IList<(int Start, int End, string Replacement)> target)
        {
            // The replacement comes from the tuple at the same index, and the matched text is
            // ignored.
            return Transform(original, target.Select(t => (t.Start, t.End)).ToArray(), (s, i) => target[i].Replacement);
        }

        public static string Transform(string original, IList<(int Start, int End)> targetMap, Func<string, int, string> transformation)
        {
            if(targetMap.Count == 0)
            {
                // If no target ranges, return the original string
                return original;
            }
            var result = new StringBuilder();
            // The text before the first range is copied unchanged.
            result.Append(original.Substring(0, targetMap[0].Start));
            for(int i = 0; i < targetMap.Count; i++)
            {
                var (start, end) = targetMap[i];
                // End is inclusive: range (2, 4) on "abcdef" passes "cde".
                var transformedText = transformation(original.Substring(start, (end - start + 1)), i);
                result.Append(transformedText);
                if(i == targetMap.Count - 1)
                {
                    // If this is the last target range, append the rest of the original string:
                    result.Append(original.Substring(end + 1));
                }
                else
                {
                    // Get the original substring between this target range and the next:
                    var originalBetween = original.Substring(end + 1, targetMap[i + 1].Start - end - 1);
                    result.Append(originalBetween);                    
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Same as the index-based overload, except the ranges come from each item through
        /// charExtractor and each item is handed to the transformation.
        /// </summary>
        public static string Transform<T>(string original, IList<T> targetMap, Func<T, (int Start, int End)> charExtractor, Func<string, T, string> transformation)
        {
            if (targetMap.Count == 0)
            {
                // If no target ranges, return the original string
                return original;
            }
            var result = new StringBuilder();
            result.Append(original.Substring(0, charExtractor(targetMap[0]).Start));
            for (int i = 0; i < targetMap.Count; i++)
            {
                var (start, end) = charExtractor(targetMap[i]);
                var transformedText = transformation(original.Substring(start, (end - start + 1)), targetMap[i]);
                result.Append(transformedText);
                if (i == targetMap.Count - 1)
                {
                    // If this is the last target range, append the rest of the original string:
                    result.Append(original.Substring(end + 1));
                }
                else
                {
                    // Get the original substring between this target range and the next:
                    var originalBetween = original.Substring(end + 1, charExtractor(targetMap[i + 1]).Start - end - 1);
                    result.Append(originalBetween);
                }
            }
            return result.ToString();
        }
    }
}
