/*
 * Checks that a word-based filter with stray spaces splits a name into plain and highlighted
 * parts, matching each filter word regardless of case where a word begins.
 */
using System.Collections.Generic;
using SydeLor.Features.AutoComplete;
using Xunit;

namespace SydeLor.Tests
{
    public class FilterMatchDetailsTests
    {
        [Fact]
        public void Word_based_filter_highlights_each_word_at_a_word_start()
        {
            var parts = new List<(string, bool)>();
            FilterMatchDetails.WordBasedRanges(6, 5).SplitText("Total Sales Amt", " sales  amt ", (s, hit) => parts.Add((s, hit)));
            Assert.Equal(new[] { ("Total ", false), ("Sales", true), (" ", false), ("Amt", true) }, parts.GetRange(0, 4));
        }
    }
}
