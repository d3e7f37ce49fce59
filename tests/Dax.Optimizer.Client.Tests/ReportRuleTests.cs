using System.IO.Compression;
using System.Text;
using Dax.Optimizer.Contracts;
using Dax.Vpax.Obfuscator.Common;
using Xunit;

namespace Dax.Optimizer.Contracts.Tests;

/// <summary>The report rules Deobfuscate rests on: token rewriting, position shifts, escaping, messages.</summary>
public class ReportRuleTests
{
    // "SUM ( TTTTTT[CCCCCC] )": a column reference whose table (type 4, TABLE) and column (type 6,
    // COLUMN_OR_MEASURE) tokens are followed by a whitespace token (type 0).
    private const string Report = @"{""version"":""1"",
      ""messages"":[{""category"":0,""level"":0,""text"":""Measure [MMMMMM] in 'TTTTTT'"",""objectName"":""MMMMMM""}],
      ""rules"":[],
      ""objectAnalyses"":[{""tableName"":""TTTTTT"",""objectName"":""MMMMMM"",""objectType"":1,""dax"":""SUM ( TTTTTT[CCCCCC] )"",""daxFingerprint"":""f"",
        ""recommendationNodes"":[],""referencedMeasures"":[],
        ""syntaxTokens"":[{""type"":4,""fromChar"":6,""toChar"":11},{""type"":6,""fromChar"":12,""toChar"":19},{""type"":0,""fromChar"":20,""toChar"":20}],
        ""syntaxTree"":{""type"":13,""fromToken"":0,""toToken"":1,""name"":""CCCCCC"",""table"":""TTTTTT""}}]}";

    private static ModelAnalysis Read() => ModelAnalysis.DeserializeFrom(new MemoryStream(Encoding.UTF8.GetBytes(Report)));

    private static ObfuscationDictionary Dictionary(string column)
        => new("d", new[] { new ObfuscationText("Sales", "TTTTTT"), new ObfuscationText(column, "CCCCCC"), new ObfuscationText("Total", "MMMMMM") });

    [Fact]
    public void DeobfuscateRewritesTokensEscapesAndShiftsLaterPositions()
    {
        var analysis = Read();

        // The name Amt] contains a closing bracket, which a DAX column reference writes doubled,
        // so the column token becomes [Amt]]].
        analysis.Deobfuscate(Dictionary("Amt]"));

        var objectAnalysis = analysis.ObjectAnalyses[0];
        Assert.Equal("SUM ( Sales[Amt]]] )", objectAnalysis.Dax);
        // Sales is one character shorter than TTTTTT, and [Amt]]] is one shorter than [CCCCCC], so
        // the whitespace token moves from 20 to 18 and still reads a single space.
        Assert.Equal(("Sales", "[Amt]]]", " "), (objectAnalysis.SyntaxTokens[0].Text, objectAnalysis.SyntaxTokens[1].Text, objectAnalysis.SyntaxTokens[2].Text));
        Assert.Equal(("Sales", "Total"), (objectAnalysis.TableName, objectAnalysis.ObjectName));
    }

    [Fact]
    public void DeobfuscateRestoresNamesInMessages()
    {
        var analysis = Read();

        analysis.Deobfuscate(Dictionary("Amount"));

        // The message names the measure in brackets and the table in quotes, and both forms are
        // restored, as is objectName.
        Assert.Equal(("Measure [Total] in 'Sales'", "Total"), (analysis.Messages[0].Text, analysis.Messages[0].ObjectName));
    }

    [Fact]
    public void NameLongerThanItsObfuscatedTextIsRestored()
    {
        var analysis = Read();

        analysis.Deobfuscate(Dictionary("MuchLongerColumnName"));

        var objectAnalysis = analysis.ObjectAnalyses[0];
        Assert.Equal("SUM ( Sales[MuchLongerColumnName] )", objectAnalysis.Dax);
        // The column token grows from 8 to 22 characters and the table shrinks by 1, so the
        // whitespace token moves from 20 to 33.
        Assert.Equal(("[MuchLongerColumnName]", " "), (objectAnalysis.SyntaxTokens[1].Text, objectAnalysis.SyntaxTokens[2].Text));
    }

    [Fact]
    public void ArchiveWithoutReportEntryGivesNull()
    {
        using var stream = new MemoryStream();
        // leaveOpen is true so the stream survives writing and can be rewound and reopened for
        // reading.
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
            zip.CreateEntry("Other.json");
        }

        stream.Position = 0;
        using var archive = new ZipArchive(stream);
        // An archive without the report entry yields null rather than an exception.
        Assert.Null(ModelAnalysis.DeserializeFrom(archive));
    }
}
