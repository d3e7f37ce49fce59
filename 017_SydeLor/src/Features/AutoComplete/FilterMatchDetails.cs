using System;

namespace SydeLor.Features.AutoComplete
{
    /// <summary>
    /// The meaning of the ranges depends on sentinels in Range2Start: -1 marks letter highlighting,
    /// -2 marks word-based ranges, and a negative Range1Start marks hidden text.
    /// </summary>
    public struct FilterMatchDetails
    {
        /// <summary>
        /// Text is not filtered by the current filter term, should not be visible
        /// </summary>
        public static FilterMatchDetails Hidden { get; } = new FilterMatchDetails { Range1Start = -1, Range1Length = 0, Range2Start = -1, Range2Length = 0 };

        /// <summary>
        /// Text is not filtered by the current filter term, should be visible without highlighting
        /// </summary>
        public static FilterMatchDetails Visible { get; } = new FilterMatchDetails { Range1Start = 0, Range1Length = 0, Range2Start = 0, Range2Length = 0 };

        /// <summary>
        /// With startOfWordOnly, Range1Length is 1, which SplitText reads as "highlight only
        /// letters that start a word".
        /// </summary>
        public static FilterMatchDetails LetterHighlight(int firstHitIndex, bool startOfWordOnly)
        {
            return new FilterMatchDetails()
            {
                Range1Start = firstHitIndex,
                Range1Length = startOfWordOnly ? 1 : 0,
                Range2Start = -1,
                Range2Length = 0
            };
        }

        /// <summary>
        /// Range2Start of -2 selects the word-by-word splitting path in SplitText; the given range
        /// is used only to decide that there is something to highlight.
        /// </summary>
        public static FilterMatchDetails WordBasedRanges(int range1Start, int range1Length)
        {
            return new FilterMatchDetails()
            {
                Range1Start = range1Start,
                Range1Length = range1Length,                
                Range2Start = -2,
                Range2Length = 0
            };
        }

        public int Range1Start;
        public int Range1Length;
        public int Range2Start;
        public int Range2Length;

        public bool IsVisible => Range1Start >= 0;
        public bool IsLetterHighlight => IsVisible && Range2Start == -1;
        
        /// <summary>
        /// Only meaningful together with IsLetterHighlight, since any range of length 1 also
        /// reports true here.
        /// </summary>
        public bool IsLetterHighlightFirstLettersOnly => Range1Length == 1;
        public int LetterHighlightFirstHit => Range1Start;

        public bool HasRange1 => Range1Length > 0;
        public bool HasRange2 => Range2Length > 0;
        public bool HasWordBasedRanges => IsVisible && Range2Start == -2;

        public FilterMatchDetails(int range1Start, int range1Length)
        {
            Range1Start = range1Start;
            Range1Length = range1Length;
            Range2Start = 0;
            Range2Length = 0;
        }

        public FilterMatchDetails(int range1Start, int range1Length, int range2Start, int range2Length)
        {
            Range1Start = range1Start;
            Range1Length = range1Length;
            Range2Start = range2Start;
            Range2Length = range2Length;
        }

        /// <summary>
        /// Calls the callback once per piece of text, in order, with true for highlighted pieces;
        /// the pieces joined together give back the whole text.
        /// </summary>
        public void SplitText(string text, string filterText, Action<string, bool> splitCallback)
        {
            if (IsLetterHighlight)
            {
                int currentFilterTermIndex = 0;
                if (IsLetterHighlightFirstLettersOnly)
                {
                    // highlight the first letters of all words
                    int nonHighlightStartPosition = 0;
                    for (int i = 0; i < text.Length; i++)
                    {
                        // Assumes filterText is not empty; an empty filter throws here when the
                        // text is not empty.
                        if (char.ToUpperInvariant(text[i]) == char.ToUpperInvariant(filterText[currentFilterTermIndex]))
                        {
                            // there are two cases where we highlight a letter:
                            // if i == 0 it means we have a hit on the live filter text
                            // elseif previous letter is NOT a letter, but this one is, it means we have a new hit on the live filter text
                            if (i == 0 || (!char.IsLetter(text[i - 1])))
                            {
                                // Flushes the plain text between the previous highlight and this
                                // letter before emitting the highlighted letter.
                                if ((i - nonHighlightStartPosition) > 0)
                                    splitCallback(text.Substring(nonHighlightStartPosition, i - nonHighlightStartPosition), false);
                                splitCallback(text.Substring(i, 1), true);
                                currentFilterTermIndex++;
                                // part of old text is done
                                nonHighlightStartPosition = i + 1;
                                if (currentFilterTermIndex >= filterText.Length)
                                    break;
                            }
                        }
                    }
                    if (nonHighlightStartPosition < text.Length)
                        splitCallback(text.Substring(nonHighlightStartPosition, text.Length - nonHighlightStartPosition), false);
                    return;
                }
                else
                {
                    // highlight all parts of the filter text, even if it is in the middle of a word
                    foreach (var c in filterText)
                    {
                        // Searches from just after the previous hit, so filter letters are matched
                        // in order; a letter that is not found is skipped and the search position
                        // stays where it was.
                        var currentIndex = text.IndexOf(c.ToString(), currentFilterTermIndex, StringComparison.OrdinalIgnoreCase);
                        if (currentIndex > currentFilterTermIndex)
                            splitCallback(text.Substring(currentFilterTermIndex, currentIndex - currentFilterTermIndex), false);
                        if (currentIndex >= currentFilterTermIndex)
                        {
                            splitCallback(text.Substring(currentIndex, 1), true);
                            currentFilterTermIndex = currentIndex + 1;
                        }
                    }
                    splitCallback(text.Substring(currentFilterTermIndex, text.Length - currentFilterTermIndex), false);
                    return;
                }
            }

            // Explicit ranges: Range2 must start at or after the end of Range1, otherwise the
            // middle substring gets a negative length.
            if (HasRange1)
            {
                if (HasRange2)
                {
                    splitCallback(text.Substring(0, Range1Start), false);
                    splitCallback(text.Substring(Range1Start, Range1Length), true);
                    splitCallback(text.Substring(Range1Start + Range1Length, Range2Start - Range1Start - Range1Length), false);
                    splitCallback(text.Substring(Range2Start, Range2Length), true);
                    splitCallback(text.Substring(Range2Start + Range2Length), false);
                    return;
                }
                else if (HasWordBasedRanges)
                {
                    /*
                    Note: this algorithm uses the fact that each word in filterText keeps the order (from left to right)
                    in text. The IndexOf function will find them one by one in order of appearance.
                    */
                    
                    var filterWords = filterText.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                    var lastMatchedHighlightEnd = 0;
                    var lastMatchedHighlightLength = 0;
                    var lastNotMatchedTextStart = 0;
                    for (int i = 0; i < filterWords.Length; i++)
                    {
                        var filterTermWord = filterWords[i];
                        // For example, with filter "sales amt" and text "Total Sales Amt", "sales"
                        // matches at index 6 and "amt" is then searched from index 11.
                        var firstRangeStart = text.IndexOf(filterTermWord, lastNotMatchedTextStart + lastMatchedHighlightLength, StringComparison.OrdinalIgnoreCase);
                        if (firstRangeStart < 0) break; // no match anymore, break from for loop
                        if (firstRangeStart > 0) // not the first character, we need to test if the match is a word start and not in the middle of a word
                        {
                            var previousChar = text[firstRangeStart - 1];
                            // A match that directly follows a letter, digit or underscore is
                            // inside a word; the search for the same word resumes one word-length
                            // further on.
                            if (char.IsLetterOrDigit(previousChar) || previousChar == '_') // in the middle of a word, don't split here, retry the same filter term further on
                            {
                                i--; // retry the same filter term
                                lastNotMatchedTextStart = firstRangeStart;
                                lastMatchedHighlightLength = filterTermWord.Length;
                                continue; // forget about firstRangeStart
                            }
                        }
                        splitCallback(text.Substring(lastMatchedHighlightEnd, firstRangeStart - lastMatchedHighlightEnd), false);
                        splitCallback(text.Substring(firstRangeStart, filterTermWord.Length), true);

                        lastMatchedHighlightLength = filterTermWord.Length;
                        lastNotMatchedTextStart = firstRangeStart;
                        lastMatchedHighlightEnd = firstRangeStart + filterTermWord.Length;
                    }

                    // Whatever follows the last accepted match, including text after a word that
                    // was not found, is emitted as plain text.
                    splitCallback(text.Substring(lastMatchedHighlightEnd), false);
                    return;
                }
                else
                {
                    splitCallback(text.Substring(0, Range1Start), false);
                    splitCallback(text.Substring(Range1Start, Range1Length), true);
                    splitCallback(text.Substring(Range1Start + Range1Length), false);
                    return;
                }
            }
            
            splitCallback(text, false);
        }
    }
}
