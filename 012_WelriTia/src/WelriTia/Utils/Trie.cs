using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WelriTia.Utils
{
    /// <summary>
    /// A node of a trie structure.
    /// </summary>
    public class TrieNode
    {
        /// <summary>
        /// Gets a value determining if this node assignes the end of a word.
        /// </summary>
        public bool IsTerminal { get; private set; }

        /// <summary>
        /// Gets all edges going out of this node.
        /// </summary>
        public Dictionary<char, TrieNode> Edges { get; } = new Dictionary<char, TrieNode>();

        internal TrieNode() { }

        internal void AddWord(IEnumerator<char> charEnumerator, bool caseSensitive)
        {
            // The enumerator is exhausted, so the path from the root to this node spells the whole
            // word; an empty word marks the root itself as terminal.
            if (!charEnumerator.MoveNext())
            {
                IsTerminal = true;
                return;
            }

            // Case-insensitive tries store upper-cased keys, so Find only matches if its
            // enumerator upper-cases the input the same way.
            char c = caseSensitive ? charEnumerator.Current : char.ToUpper(charEnumerator.Current);
            if (!Edges.TryGetValue(c, out TrieNode node))
            {
                node = new TrieNode();
                Edges[c] = node;
            }
            node.AddWord(charEnumerator, caseSensitive);
        }

        /// <summary>
        /// Inserts the specified word into the trie and marks it as matching a path between the root and a node that's marked as terminal.
        /// </summary>
        /// <param name="word">The word to insert into the trie.</param>
        /// <param name="caseSensitive">If <c>true</c>, the Trie will be case sensitive. Otherwise, the Trie will represent a case insensitive tree, where all words are converted to upper case.</param>
        public void AddWord(string word, bool caseSensitive) => AddWord(word.GetEnumerator(), caseSensitive);

        /// <summary>
        /// Searches a word in the trie, and returns the length of the longest match.
        /// </summary>
        /// <param name="charEnumerator">The characters to search for.</param>
        /// <returns>The length of the longest match, or a negative value if there is no match.</returns>
        public int Find(IEnumerator<char> charEnumerator)
        {
            // Text ran out here; a match counts only if a word ends at this node, otherwise
            // int.MinValue signals no match.
            if (!charEnumerator.MoveNext()) return IsTerminal ? 0 : int.MinValue;

            if(Edges.TryGetValue(charEnumerator.Current, out TrieNode node))
            {
                int result = node.Find(charEnumerator);
                // When the deeper search fails, fall back to a word ending at this node, so the
                // longest match wins: with "ab" and "abcd" and input "abcx", the result is 2.
                return result < 0 ? IsTerminal ? 0 : int.MinValue : 1 + result;
            }
            return IsTerminal ? 0 : int.MinValue;
        }
    }

    /// <summary>
    /// Settings for a replacement pass; when Automask is set, Replacement is ignored and each match
    /// is masked instead.
    /// </summary>
    public class TrieReplaceOptions
    {
        public string Replacement { get; set; }
        public bool CaseSensitive { get; set; }
        public bool WholeWordsOnly { get; set; }
        public bool Automask { get; set; }
        public char MaskChar { get; set; } = '*';
        public int UnmaskedChars { get; set; } = 1;
    }

    /// <summary>
    /// A Trie - basically a tree where words share a common path from the root, form a dictionary.
    /// Useful for fast string searching and replacing.
    /// </summary>
    public static class Trie
    {
        /// <summary>
        /// Creates a Trie from a collection of words.
        /// </summary>
        /// <param name="words">The words to add to the Trie.</param>
        /// <param name="caseSensitive">If <c>true</c>, the Trie will be case sensitive. Otherwise, the Trie will represent a case insensitive tree, where all words are converted to upper case.</param>
        /// <returns>The root node of the Trie.</returns>
        public static TrieNode Create(IEnumerable<string> words, bool caseSensitive = false)
        {
            var root = new TrieNode();

            foreach (var word in words)
                root.AddWord(word, caseSensitive);

            return root;
        }

        /// <summary>
        /// Replace all occurrences of the specified words with with a replacement string.
        /// </summary>
        /// <param name="original">The original string.</param>
        /// <param name="searchWords">The words to search for in the string.</param>
        /// <param name="options">The options controlling how the search words are matched and replaced.</param>
        /// <returns>The original string, with all occurrences of the search words replaced with the replacement string.</returns>
        public static string Replace(string original, IEnumerable<string> searchWords, TrieReplaceOptions options)
        {
            var trie = Create(searchWords, options.CaseSensitive);
            return Replace(original, trie, options);
        }

        /// <summary>
        /// Replace all occurrences of the specified words with with a replacement string.
        /// </summary>
        /// <param name="original">The original string.</param>
        /// <param name="searchWords">The words to search for in the string.</param>
        /// <param name="replacement">The string to replace the search words with.</param>
        /// <param name="caseSensitive">If <c>true</c>, the Trie will be case sensitive. Otherwise, the Trie will represent a case insensitive tree, where all words are converted to upper case.</param>
        /// <param name="wholeWordsOnly">If <c>true</c>, this method will only replace the search words, if they match complete words in the original string, and not only parts of words.</param>
        /// <returns>The original string, with all occurrences of the search words replaced with the replacement string.</returns>
        public static string Replace(string original, IEnumerable<string> searchWords, string replacement, bool caseSensitive = false, bool wholeWordsOnly = false)
        {
            // This trie is never used; the call below builds another from the same words through
            // the options overload.
            var trie = Create(searchWords, caseSensitive);
            return Replace(original, searchWords, new TrieReplaceOptions { Replacement = replacement, CaseSensitive = caseSensitive, WholeWordsOnly = wholeWordsOnly });
        }

        private static string ReplaceWholeWords(string original, TrieNode trie, TrieReplaceOptions options)
        {
            var enumerator = new ExCharEnumerator(original, options.CaseSensitive);
            var sb = new StringBuilder();
            // The enumerator is reset to each start position, so the scan runs over every position
            // and takes the longest match found there.
            for (int j = 0, resultLength; j < original.Length; j++)
            {
                resultLength = 0;
                enumerator.Reset(j);
                // A match may start only at the beginning of the text or after a non-letter, so
                // "cat" is not matched inside "bobcat".
                if (j == 0 || !char.IsLetter(original[j - 1]))
                {
                    resultLength = trie.Find(enumerator);
                    if (resultLength > 0)
                    {
                        // The match must also end before a non-letter or at the end of the text;
                        // otherwise it is rejected and the character is copied as is.
                        if (j + resultLength == original.Length || !char.IsLetter(original[j + resultLength]))
                        {
                            Append(sb, original, j, resultLength, options);
                            // Skip the matched characters; the loop's own increment supplies the
                            // last step.
                            j += resultLength - 1;
                            continue;
                        }
                        resultLength = 0;
                    }
                }
                // The character is copied unchanged when no match was tried, when nothing matched,
                // or when the match was rejected.
                if (resultLength <= 0) sb.Append(original[j]);
            }

            return sb.ToString();
        }

        public static string Replace(string original, TrieNode trie, TrieReplaceOptions options)
        {
            if (options.WholeWordsOnly)
                return ReplaceWholeWords(original, trie, options);

            var enumerator = new ExCharEnumerator(original, options.CaseSensitive);
            var sb = new StringBuilder();
            // Matches are taken left to right without overlap: after a match, scanning goes on
            // from the first character past it.
            for (int j = 0; j < original.Length; j++)
            {
                enumerator.Reset(j);
                var resultLength = trie.Find(enumerator);
                if (resultLength > 0)
                {
                    Append(sb, original, j, resultLength, options);
                    j += resultLength - 1;
                } else
                {
                    sb.Append(original[j]);
                }
            }

            return sb.ToString();

        }

        /// <summary>
        /// Masking keeps the original characters, not the upper-cased ones, and the output length
        /// equals the match length.
        /// </summary>
        private static void Append(this StringBuilder builder, string originalString, int index, int resultLength, TrieReplaceOptions options)
        {
            if (options.Automask)
            {
                // Mask all chars
                if (options.UnmaskedChars == 0)
                {
                    builder.Append(options.MaskChar, resultLength);
                    return;
                }
                // First char is unmasked, rest masked
                if (options.UnmaskedChars == 1)
                {
                    builder.Append(originalString[index]);
                    if(resultLength > 1) builder.Append(options.MaskChar, resultLength - 1);
                    return;
                }
                // A subset of chars are unmasked, rest masked
                builder.Append(originalString.Substring(index, Math.Min(options.UnmaskedChars, resultLength)));
                if(resultLength > options.UnmaskedChars)
                builder.Append(options.MaskChar, resultLength - options.UnmaskedChars);
                return;
            }

            builder.Append(options.Replacement);
        }

        /// <summary>
        /// Replace all occurrences of the specified words with with a replacement string.
        /// </summary>
        /// <param name="original">The original string.</param>
        /// <param name="trie">A trie containing the search keywords</param>
        /// <param name="replacement">The string to replace the search words with.</param>
        /// <param name="caseSensitive">If <c>true</c>, the Trie will be case sensitive. Otherwise, the Trie will represent a case insensitive tree, where all words are converted to upper case.</param>
        /// <param name="wholeWordsOnly">If <c>true</c>, this method will only replace the search words, if they match complete words in the original string, and not only parts of words.</param>
        public static string Replace(string original, TrieNode trie, string replacement, bool caseSensitive = false, bool wholeWordsOnly = false)
        {
            return Replace(original, trie, new TrieReplaceOptions { Replacement = replacement, CaseSensitive = caseSensitive, WholeWordsOnly = wholeWordsOnly });
        }
    }

    internal class ExCharEnumerator : IEnumerator<char>
    {
        private readonly string word;
        private readonly bool caseSensitive;
        private int index = -1;

        public ExCharEnumerator(string word, bool caseSensitive)
        {
            this.word = word;
            this.caseSensitive = caseSensitive;
        }

        /// <summary>
        /// Upper-casing here mirrors how AddWord stores keys, so lookups in Edges agree with the
        /// trie built for the same case setting.
        /// </summary>
        public char Current => caseSensitive ? word[index] : char.ToUpper(word[index]);
        object System.Collections.IEnumerator.Current => Current;
        public void Dispose() { }

        public bool MoveNext() => ++index < word.Length;
        public void Reset() => index = -1;
        /// <summary>
        /// Sets the index one before charPos because MoveNext advances before the first read, as
        /// with a fresh enumerator.
        /// </summary>
        public void Reset(int charPos) => index = charPos - 1;
    }
}
