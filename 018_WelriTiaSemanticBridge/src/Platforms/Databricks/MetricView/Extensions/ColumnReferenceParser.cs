using System.Buffers;

using System;
using System.Collections.Generic;
using System.Linq;

namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

/// <summary>
/// A column reference found in a SQL expression, either bare (<c>Column</c>) or
/// table-qualified (<c>Table.Column</c>). An empty <see cref="Table"/> means the
/// reference is bare.
/// </summary>
internal readonly record struct ColumnReference(string Table, string Column)
{
    /// <summary>
    /// Returns true if this reference and <paramref name="other"/> are the same
    /// referenced column under identifier case-insensitivity. An explicit table
    /// prefix is preserved by this comparison: <c>Col</c> and <c>Tbl.Col</c> are
    /// <em>not</em> equal here. Use this to compare against candidate Table.Column /
    /// bare Column references collected from expressions, where prefix presence is meaningful.
    /// </summary>
    public bool EquivalentTo(ColumnReference other) =>
        string.Equals(Table, other.Table, StringComparison.CurrentCultureIgnoreCase) &&
        string.Equals(Column, other.Column, StringComparison.CurrentCultureIgnoreCase);

    /// <summary>
    /// Renders a backtick-quoted SQL reference for this column. The caller is responsible
    /// for substituting the table's actual SQL object name (view, CTE, or subselect alias)
    /// when the reference is bare or table-prefixed.
    /// </summary>
    public string ToSql()
    {
        // A bare reference renders the column alone, with no leading dot.
        if (string.IsNullOrEmpty(Table))
        {
            return FormatToken(Column);
        }

        var t = FormatToken(Table);
        var c = FormatToken(Column);
        return t + '.' + c;
    }

    private static string FormatToken(string value)
    {
        // An empty part renders as nothing rather than as empty backticks.
        if (string.IsNullOrEmpty(value)) {
            return string.Empty;
        }

        // Multi-part names (e.g. "dbo.Sales") are intentionally quoted as a whole.
        if (value.Contains('.')) {
            return Backtick(value);
        }

        // Bare, non-reserved identifiers are left as-is for readability.
        // Everything else — reserved words (case, when, end, …) and non-identifier names
        // (Sales-Region, 2024 Revenue, src_file#1, …) — gets backticks.
        if (IsBare(value) && !ColumnReferenceParser.ReservedWords.Contains(value)) {
            return value;
        }

        return Backtick(value);
    }

    /// <summary>
    /// char.IsLetter and IsLetterOrDigit also accept non-ASCII letters and digits, so such names
    /// stay unquoted.
    /// </summary>
    private static bool IsBare(string s)
    {
        if (string.IsNullOrEmpty(s)) {
            return false;
        }

        if (!char.IsLetter(s[0]) && s[0] != '_') {
            return false;
        }

        for (var i = 1; i < s.Length; i++) {
            var ch = s[i];
            if (!char.IsLetterOrDigit(ch) && ch != '_') {
                return false;
            }
        }

        return true;
    }

    private static string Backtick(string s) => '`' + s + '`';
}

internal static partial class ColumnReferenceParser
{
    /// <summary>
    /// True only when the whole expression, after comment removal and trimming, is one column
    /// reference; null counts as empty. A reference with more than one top-level dot throws
    /// ArgumentException instead of returning false.
    /// </summary>
    public static bool TryGetSingleColumn(string expr, out ColumnReference reference)
    {
        expr = RemoveComments(expr ?? "");
        reference = default;
        if (string.IsNullOrWhiteSpace(expr)) {
            return false;
        }

        var trimmed = expr.Trim();

        // Full-span backtick-quoted bare column: `col`. Only matches when the backtick
        // content contains no backticks (so `a`.`b` doesn't land here).
        if (trimmed is ['`', .. _, '`'] && trimmed[^1..] == "`") {
            var inner = trimmed[1..^1];
            // Empty backticks fall through. So does `a`.`b`, whose inner text holds backticks; the
            // dot scan below handles that form.
            if (inner.Length > 0 && inner.IndexOf('`') < 0) {
                reference = new ColumnReference(string.Empty, inner);
                return true;
            }
        }

        // Find the top-level dot (if any), honoring backtick depth.
        // Reject multi-part qualification; if any top-level dot appears more than once, the
        // reference is multi-part (catalog.schema.table.column, etc.) and not supported here.
        ReadOnlySpan<char> span = trimmed.AsSpan();
        // Dots inside backticks are ignored, so `a.b` counts as one part with no dot.
        var inBacktick = false;
        var dotCount = 0;
        var dotIndex = -1;
        for (var i = 0; i < span.Length; i++) {
            var c = span[i];
            if (c == '`') {
                inBacktick = !inBacktick;
                continue;
            }
            if (inBacktick) {
                continue;
            }
            if (c == '.') {
                dotCount++;
                if (dotCount == 1) {
                    dotIndex = i;
                    continue;
                }

                // For example, a.b.c throws here, so callers of this method and
                // IsSingleColumnReference must expect the exception.
                throw new ArgumentException(Strings.ColumnReferenceParser_TryGetSingleColumn_Multiple_dots_in_column_reference_are_unsupported__multi_part_qualification__, nameof(expr));
            }
        }

        if (dotCount == 1) {
            // A leading or trailing dot, as in .Col or Tbl., is not a reference.
            if (dotIndex == 0 || dotIndex == span.Length - 1) {
                return false;
            }

            // Spaced dots such as Tbl . Col are rejected.
            if (char.IsWhiteSpace(span[dotIndex - 1]) || char.IsWhiteSpace(span[dotIndex + 1])) {
                return false;
            }

            ReadOnlySpan<char> left = span[..dotIndex];
            ReadOnlySpan<char> right = span[(dotIndex + 1)..];

            // Each side may be backticked or a bare non-reserved identifier, so mixed forms like
            // `Tbl`.Col are accepted.
            if (!TryParseIdentifierSide(left, out var table)) {
                return false;
            }

            if (!TryParseIdentifierSide(right, out var column)) {
                return false;
            }

            reference = new ColumnReference(table, column);
            return true;
        }

        // Plain unqualified bare identifier. Reject SQL/DAX reserved-word keywords so
        // e.g. CASE WHEN can't be mistaken for a bare column reference.
        if (!IsBareIdentifier(trimmed) || ReservedWords.Contains(trimmed)) {
            return false;
        }

        reference = new ColumnReference(string.Empty, trimmed);
        return true;
    }

    /// <summary>
    /// Propagates the ArgumentException for multi-part references.
    /// </summary>
    public static bool IsSingleColumnReference(string expr)
    {
        return TryGetSingleColumn(expr, out _);
    }

    public static IReadOnlyList<ColumnReference> ExtractColumnReferences(string expr)
    {
        var result = new List<ColumnReference>();
        result.AddRange(ExtractColumnReferencesWithSpans(expr).Select(cws => cws.Reference));
        return result.AsReadOnly();
    }

    /// <summary>
    /// Shared with ColumnReference.FormatToken, so a name treated as a keyword here is always
    /// backticked on output.
    /// </summary>
    internal static readonly HashSet<string> ReservedWords = new(StringComparer.OrdinalIgnoreCase)
    {
        "CASE", "WHEN", "THEN", "ELSE", "END", "CONCAT", "AND", "OR", "DISTINCT"
    };

    private static readonly SearchValues<char> MarkerChars = SearchValues.Create("\n/*-`".AsSpan());

    private static bool IsIdentChar(char c) => char.IsLetterOrDigit(c) || c == '_';

    /// <summary>
    /// Finds all column references within the expression, including references that are not anchored at the whole expression start (e.g. <c>Sales.Amount / Sales.Cost</c> returns both refs).
    /// It returns one entry per distinct reference found, with the exact text span.
    /// </summary>
    public static IReadOnlyList<ColumnReferenceWithSpan> ExtractColumnReferencesWithSpans(string expr)
    {
        if (string.IsNullOrWhiteSpace(expr)) {
            return [];
        }

        // Spans index into the comment-stripped text, not the caller's original string.
        expr = RemoveComments(expr);

        static bool IsIdentStart(char c) => char.IsLetter(c) || c == '_';
        static bool IsIdentPart(char c) => char.IsLetterOrDigit(c) || c == '_';

        // Allocated on the first hit; when nothing is found, the shared empty array is returned
        // instead.
        var results = (List<ColumnReferenceWithSpan>?)null;

        var source = expr.AsSpan();
        var srcLength = source.Length;
        var pos = 0;

        void Add(ColumnReference r, int startPos, int endPos)
        {
            results ??= [];
            // Dedup using case-insensitive equality that keeps the table prefix
            // (`Col` and `Tbl.Col` are different references and are both kept, but
            // casing variants of the same reference are folded to one entry).
            if (results.Any(existing => existing.Reference.EquivalentTo(r))) {
                return;
            }

            results.Add(new ColumnReferenceWithSpan(
                reference: r,
                start: startPos,
                length: endPos - startPos));
        }

        while (pos < srcLength) {
            var c = source[pos];

            // 2. Whitespace.
            if (char.IsWhiteSpace(c)) {
                pos++;
                continue;
            }

            // 5. String literal: '...' with '' as escape. Skip wholesale.
            if (c == '\'') {
                pos++;
                while (pos < srcLength) {
                    if (source[pos] == '\'') {
                        if (pos + 1 < srcLength && source[pos + 1] == '\'') {
                            pos += 2; // escaped quote — stay in literal
                            continue;
                        }

                        pos++; // closing quote
                        break;
                    }
                    pos++;
                }
                continue;
            }

            // 6. Backticked identifier: `Name`, possibly qualified `Tbl`.`Col`.
            if (c == '`') {
                var tableStart = pos;
                pos++;
                var innerStart = pos;
                while (pos < srcLength && source[pos] != '`') {
                    pos++;
                }

                // An unclosed backtick ends the scan; references found before it are still
                // returned.
                if (pos >= srcLength) {
                    break;
                }

                var innerLen = pos - innerStart;
                // Empty backticks give an empty name, which is never added as a reference.
                var table = innerLen > 0 ? source.Slice(innerStart, innerLen).ToString() : string.Empty;
                pos++; // closing backtick

                // Qualified form: `Tbl`.`Col`. Reject things like `a`.`b`.`c` (3 parts) —
                // after the inner `Col`, the next char must not be another `.`.
                var matched = false;
                if (table.Length > 0 && pos < srcLength && source[pos] == '.') {
                    var dotPos = pos;
                    // Requires text right after the dot, so `Tbl`. followed by a space or by the
                    // end of input stays the bare reference Tbl.
                    if (dotPos + 1 < srcLength && !char.IsWhiteSpace(source[dotPos + 1])) {
                        var afterDot = dotPos + 1;

                        // Quoted Column: `Tbl`.`Col`
                        if (source[afterDot] == '`') {
                            var colInnerStart = afterDot + 1;
                            var colInnerEnd = colInnerStart;
                            while (colInnerEnd < srcLength && source[colInnerEnd] != '`') {
                                colInnerEnd++;
                            }

                            if (colInnerEnd < srcLength) {
                                var column = source.Slice(colInnerStart, colInnerEnd - colInnerStart).ToString();
                                var afterClose = colInnerEnd + 1;
                                if (afterClose < srcLength && source[afterClose] == '.') {
                                    throw new ArgumentException(Strings.ColumnReferenceParser_TryGetSingleColumn_Multiple_dots_in_column_reference_are_unsupported__multi_part_qualification__, nameof(expr));
                                }

                                // The span covers both quoted parts. For `Tbl`.`Col` at position
                                // 0, start is 0 and length is 11.
                                Add(new ColumnReference(table, column), tableStart, afterClose);
                                pos = afterClose;
                                matched = true;
                            }
                        }
                        // Bare Column: `Tbl`.Col
                        else if (IsIdentStart(source[afterDot])) {
                            var colPos = afterDot + 1;
                            while (colPos < srcLength && IsIdentPart(source[colPos])) {
                                colPos++;
                            }

                            var innerStartCol = afterDot;

                            var column = source.Slice(innerStartCol, colPos - innerStartCol).ToString();
                            var bareIsReserved = ReservedWords.Contains(column);

                            if (colPos < srcLength && source[colPos] == '.') {
                                throw new ArgumentException(Strings.ColumnReferenceParser_TryGetSingleColumn_Multiple_dots_in_column_reference_are_unsupported__multi_part_qualification__, nameof(expr));
                            }

                            // If the bare segment is a reserved keyword, skip the whole
                            // qualified name without emitting a reference.
                            if (bareIsReserved) {
                                pos = colPos;
                                matched = true;
                            }
                            else {
                                Add(new ColumnReference(table, column), tableStart, colPos);
                                pos = colPos;
                                matched = true;
                            }
                        }
                    }
                }

                // Reached for a lone quoted name and for a qualified form that did not match. For
                // example, `Tbl`.(x) yields the bare reference Tbl.
                if (!matched && table.Length > 0) {
                    Add(new ColumnReference(string.Empty, table), tableStart, pos);
                }

                continue;
            }

            // 7 & 8. Identifier — could be bare `Column` or `Table.Column`.
            if (IsIdentStart(c)) {
                var bareStart = pos;
                var identStart = pos;
                pos++;
                while (pos < srcLength && IsIdentPart(source[pos])) {
                    pos++;
                }

                var identLen = pos - identStart;
                var bareName = source.Slice(identStart, identLen).ToString();
                var bareIsReserved = ReservedWords.Contains(bareName);

                // Functions: foo( ... )
                var peek = pos;
                while (peek < srcLength && char.IsWhiteSpace(source[peek])) {
                    peek++;
                }

                // For example, SUM(Amount) yields only Amount. The name is dropped whether or not
                // it is reserved, and the '(' is skipped later as punctuation.
                if (peek < srcLength && source[peek] == '(') {
                    // Function call — skip the name. Args will be scanned on the
                    // next iterations of the outer loop.
                    continue;
                }

                // Qualified form: bare_table.Column or bare_table.`Column`,
                // but NOT bare_table.(something) or bare_table. (trailing dot).
                if (pos < srcLength && source[pos] == '.') {
                    var dotPos = pos;
                    if (dotPos + 1 < srcLength && !char.IsWhiteSpace(source[dotPos + 1]) && !char.IsWhiteSpace(source[dotPos - 1])) {
                        var afterDot = dotPos + 1;

                        // Quoted Column: Tbl.`Col` (bare_table + dot + backticked)
                        if (source[afterDot] == '`') {
                            var colInnerStart = afterDot + 1;
                            var colInnerEnd = colInnerStart;
                            while (colInnerEnd < srcLength && source[colInnerEnd] != '`') {
                                colInnerEnd++;
                            }

                            // An unclosed column quote or a reserved table name falls through to
                            // the bare-identifier step with pos still at the dot. For example,
                            // end.`Col` then yields the bare reference Col.
                            if (colInnerEnd < srcLength) {
                                var innerStart = colInnerStart;
                                var column = source.Slice(innerStart, colInnerEnd - innerStart).ToString();
                                var afterClose = colInnerEnd + 1;
                                if (afterClose < srcLength && source[afterClose] == '.') {
                                    throw new ArgumentException(Strings.ColumnReferenceParser_TryGetSingleColumn_Multiple_dots_in_column_reference_are_unsupported__multi_part_qualification__, nameof(expr));
                                }

                                if (!bareIsReserved) {
                                    Add(new ColumnReference(bareName, column), bareStart, afterClose);
                                    pos = afterClose;
                                    continue;
                                }
                            }
                        }
                        // Bare Column: Tbl.Col (bare_table + dot + bare column)
                        else if (IsIdentStart(source[afterDot])) {
                            var colPos = afterDot + 1;
                            while (colPos < srcLength && IsIdentPart(source[colPos])) {
                                colPos++;
                            }

                            var innerStart = afterDot;
                            var column = source.Slice(innerStart, colPos - innerStart).ToString();
                            var columnIsReserved = ReservedWords.Contains(column);

                            if (colPos < srcLength && source[colPos] == '.') {
                                throw new ArgumentException(Strings.ColumnReferenceParser_TryGetSingleColumn_Multiple_dots_in_column_reference_are_unsupported__multi_part_qualification__, nameof(expr));
                            }

                            // For t.end, the bare reference t is emitted with its span ending at
                            // the dot, and the keyword is consumed. For a reserved table, both
                            // parts are dropped.
                            if (!bareIsReserved) {
                                if (!columnIsReserved) {
                                    Add(new ColumnReference(bareName, column), bareStart, colPos);
                                    pos = colPos;
                                    continue;
                                }

                                Add(new ColumnReference(string.Empty, bareName), bareStart, dotPos);
                            }

                            pos = colPos;
                            continue;
                        }
                    }
                }

                // Bare identifier: reject reserved keywords (case, when, then, …) so they
                // don't leak through as fake column refs in CASE expressions.
                if (!bareIsReserved) {
                    Add(new ColumnReference(string.Empty, bareName), bareStart, pos);
                }

                continue;
            }

            // Anything else (numbers, operators, punctuation) — silently skip.
            pos++;
        }

        var passLR = results ?? (IReadOnlyList<ColumnReferenceWithSpan>)Array.Empty<ColumnReferenceWithSpan>();

        return passLR;
    }

    /// <summary>
    /// Same rule as ColumnReference.IsBare: a letter or underscore, then letters, digits or
    /// underscores.
    /// </summary>
    private static bool IsBareIdentifier(string s)
    {
        if (string.IsNullOrEmpty(s)) {
            return false;
        }

        if (!char.IsLetter(s[0]) && s[0] != '_') {
            return false;
        }

        for (var i = 1; i < s.Length; i++) {
            char c = s[i];
            if (!char.IsLetterOrDigit(c) && c != '_') {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Backticked content is taken verbatim with no reserved-word check, so `end` is accepted while
    /// bare end is not.
    /// </summary>
    private static bool TryParseIdentifierSide(ReadOnlySpan<char> side, out string identifier)
    {
        identifier = string.Empty;

        if (side.IsEmpty) {
            return false;
        }

        // The pattern needs at least two characters, so a lone backtick goes to the bare check and
        // fails.
        if (side is ['`', .. _, '`']) {
            var inner = side[1..^1].ToString();

            if (inner.Length == 0 || inner.Contains('`')) {
                return false;
            }

            identifier = inner;
            return true;
        }

        var raw = side.ToString();

        if (!IsBareIdentifier(raw)) {
            return false;
        }

        if (ReservedWords.Contains(raw)) {
            return false;
        }

        identifier = raw;
        return true;
    }

    /// <summary>
    /// Records the positions of comment delimiters, line ends and backticks in
    /// <paramref name="source"/> and returns how many were written to <paramref name="markers"/>.
    /// </summary>
    private static int CollectMarkers(ReadOnlySpan<char> source, Span<(int Position, Marker Kind)> markers)
    {
        // markers must have room for every marker found. A span as long as source always suffices,
        // since each marker consumes at least one character. Entries come out in ascending
        // position order.
        var count = 0;
        var pos = 0;
        while (pos < source.Length) {
            var offset = source[pos..].IndexOfAny(MarkerChars);
            if (offset < 0) {
                break;
            }

            var index = pos + offset;
            var ch = source[index];
            switch (ch) {
                case '\n':
                    markers[count++] = (index, Marker.LineClose);
                    pos = index + 1;
                    break;
                case '`':
                    markers[count++] = (index, Marker.Backtick);
                    pos = index + 1;
                    break;
                default:
                    // A '/', '*' or '-' as the last character starts no marker.
                    if (index + 1 >= source.Length) {
                        pos = index + 1;
                        break;
                    }

                    var next = source[index + 1];
                    if (ch == '/' && next == '*') {
                        markers[count++] = (index, Marker.BlockOpen);
                        pos = index + 2;
                    }
                    else if (ch == '*' && next == '/') {
                        markers[count++] = (index, Marker.BlockClose);
                        pos = index + 2;
                    }
                    else if (ch == '-' && next == '-') {
                        // Likewise, --- records one LineOpen, and the third '-' is checked fresh
                        // against whatever follows it.
                        markers[count++] = (index, Marker.LineOpen);
                        pos = index + 2;
                    }
                    else {
                        pos = index + 1;
                    }
                    break;
            }
        }

        return count;
    }

    private enum CommentState : byte
    {
        Normal = 0,
        InBlock = 1,
        InLine = 2,
        InBacktick = 3,
    }

    private enum Marker : byte
    {
        BlockOpen = 0,
        BlockClose = 1,
        LineOpen = 2,
        LineClose = 3,
        Backtick = 4,
    }
}
