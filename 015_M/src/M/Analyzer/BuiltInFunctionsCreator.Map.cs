using System;
using System.Collections.Generic;
using System.Linq;

namespace M.Analyzer
{
    internal partial class BuiltInFunctionsCreator
    {
        /// <summary>
        /// Reads a list of pairs such as {{"Old", "New"}, {"A", type text}}, or one pair given
        /// alone, into a map keyed by the first item of each pair. Returns null when an entry is
        /// not a list whose first item is text and whose second item is a T.
        /// </summary>
        private Dictionary<string, MapItem<T>>? CreateMap<T>(MListResult list) where T : MResult
        {
            var pairs = list.Items.All(i => i is MListResult) ? list.Items.Cast<MListResult>() : new[] { list };
            var map = new Dictionary<string, MapItem<T>>();
            foreach (var pair in pairs)
            {
                if (pair.Items.Count < 2 || pair.Items[0] is not MTextResult name || pair.Items[1] is not T result)
                    return null;
                map[name.Value] = new MapItem<T> { Result = result, AdditionalItems = pair.Items.Skip(2).ToArray() };
            }
            return map;
        }
    }
}
