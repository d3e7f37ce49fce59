// Stands in for the Dax.Analyzer library: the character stream the DAX lexer reads. For the
// European locale the lexer sees ';' as ',' and a decimal ',' as '.', outside strings, names and
// comments, while token texts keep the characters as written.
using System.Text;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Dax.Analyzer.Internal;

namespace Dax.Analyzer
{
    public class DaxCharStream : ICharStream
    {
        private readonly AntlrInputStream source;
        private readonly AntlrInputStream seen;

        public DaxCharStream(string text, DaxLocale locale = DaxLocale.English)
        {
            Text = text ?? "";
            Locale = locale;
            source = new AntlrInputStream(Text);
            seen = locale == DaxLocale.European ? new AntlrInputStream(ToEnglish(Text)) : source;
        }

        public string Text { get; }

        public DaxLocale Locale { get; }

        /// <summary>Same length as the input: ';' becomes ',' and ',' becomes '.' in code.</summary>
        private static string ToEnglish(string text)
        {
            var sb = new StringBuilder(text);
            for (int i = 0; i < sb.Length; i++)
            {
                char c = sb[i];
                char close = c switch { '"' => '"', '\'' => '\'', '[' => ']', _ => '\0' };
                if (close != '\0')
                {
                    for (i++; i < sb.Length; i++)
                    {
                        if (sb[i] != close) continue;
                        if (close != ']' && i + 1 < sb.Length && sb[i + 1] == close) { i++; continue; }
                        break;
                    }
                }
                else if ((c == '/' || c == '-') && i + 1 < sb.Length && sb[i + 1] == c)
                {
                    while (i < sb.Length && sb[i] != '\n') i++;
                }
                else if (c == '/' && i + 1 < sb.Length && sb[i + 1] == '*')
                {
                    int end = text.IndexOf("*/", i + 2, System.StringComparison.Ordinal);
                    i = end < 0 ? sb.Length : end + 1;
                }
                else if (c == ';') sb[i] = ',';
                else if (c == ',') sb[i] = '.';
            }
            return sb.ToString();
        }

        public int Index => seen.Index;
        public int Size => seen.Size;
        public string SourceName => seen.SourceName;
        public void Consume() { seen.Consume(); if (seen != source) source.Seek(seen.Index); }
        public int LA(int i) => seen.LA(i);
        public int Mark() => seen.Mark();
        public void Release(int marker) => seen.Release(marker);
        public void Seek(int index) { seen.Seek(index); if (seen != source) source.Seek(index); }
        public string GetText(Interval interval) => source.GetText(interval);
    }
}
