/*
 * Unit tests for the utility library: trie-based replacement and masking of names in text,
 * plural-aware Smart formatting, range-based text transforms, a streaming parser that reports only
 * listed tags across chunk boundaries, the locking and context-posting lists, and a JSON
 * dictionary converter that leaves out ignored values. Each test builds its input inline and
 * checks exact output strings or event sequences.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using WelriTia.Utils;
using WelriTia.Utils.Serialization;
using Xunit;

namespace WelriTia.Utils.Tests;

public class TrieTests
{
    [Fact]
    public void Replace_MasksLongestMatchIgnoringCase()
    {
        var trie = Trie.Create(new[] { "Cust", "Customer", "Sales Amount" }, false);
        var masked = Trie.Replace("SUM('customer'[Sales Amount]) by cust", trie, new TrieReplaceOptions { Automask = true, UnmaskedChars = 1 });
        // 'customer' matches Customer rather than the shorter Cust despite the case difference, so
        // with UnmaskedChars 1 the c stays and seven stars follow; "Sales Amount" has 12
        // characters, giving S plus 11 stars, and the trailing "cust" gives c plus 3.
        Assert.Equal("SUM('c*******'[S***********]) by c***", masked);
    }

    /// <summary>
    /// Whole-word mode replaces Cust and Customer where they stand alone, but leaves Customers and
    /// bobCust, where the match touches other letters.
    /// </summary>
    [Fact]
    public void Replace_WholeWordsOnlySkipsPartsOfWords() =>
        Assert.Equal("[X] [X] Customers bobCust", Trie.Replace("Cust Customer Customers bobCust", new[] { "Cust", "Customer" }, "[X]", wholeWordsOnly: true));

    /// <summary>
    /// With 0 unmasked characters all 8 letters become stars; with 3, "Cus" stays and 5 stars
    /// follow. The lowercase pattern still matches "Customer".
    /// </summary>
    [Theory]
    [InlineData(0, "********")]
    [InlineData(3, "Cus*****")]
    public void Automask_KeepsUnmaskedPrefix(int unmasked, string expected) =>
        Assert.Equal(expected, Trie.Replace("Customer", new[] { "customer" }, new TrieReplaceOptions { Automask = true, UnmaskedChars = unmasked }));
}

public class SmartTests
{
    [Fact]
    public void Format_PicksPluralForms()
    {
        // {0:table|tables} picks the plural form because the argument is 3, while the plain {0}
        // prints the number itself.
        Assert.Equal("Removed 3 tables from Diagram.", Smart.Format("Removed {0} {0:table|tables} from {1}.", 3, "Diagram"));
        Assert.Equal("1 column", Smart.Format("{0} {0:column|columns}", 1));
        // Three options cover zero, one and many; inside the third, {} prints the argument, so 5
        // gives "5 many". Doubled braces come out as literal braces.
        Assert.Equal("none, {one}, 5 many", Smart.Format("{0:none|one|{} many}, {{one}}, {1:none|one|{} many}", 0, 5));
    }

    [Fact]
    public void Format_RejectsBadFormats()
    {
        // An unclosed brace, a non-numeric index and four options for one argument are each
        // rejected, while two and three options are accepted above.
        Assert.Throws<FormatException>(() => Smart.Format("{0", 1));
        Assert.Throws<FormatException>(() => Smart.Format("{x:a|b}", 1));
        Assert.Throws<FormatException>(() => Smart.Format("{0:a|b|c|d}", 1));
    }

    [Fact]
    public void Concat_SpacesPiecesOnce() => Assert.Equal("Hello world !", Smart.Concat("Hello", null, "world", " !"));
}

public class TextTransformerTests
{
    /// <summary>
    /// Ranges are inclusive start and end indexes: (4,4) covers the x and (13,14) the yy of "SUM(x)
    /// + SUM(yy)". Each covered piece goes through the delegate, and the text between ranges is
    /// kept as it is.
    /// </summary>
    [Fact]
    public void Transform_ReplacesInclusiveRangesKeepingTheRest() =>
        Assert.Equal("SUM([x]) + SUM([yy])", TextTransformer.Transform("SUM(x) + SUM(yy)", new List<(int, int)> { (4, 4), (13, 14) }, s => "[" + s + "]"));
}

public class StreamingXmlTagParserTests
{
    [Fact]
    public void ProcessChunk_ReportsListedTagsAcrossChunks()
    {
        var events = new List<string>();
        var parser = new StreamingXmlTagParser(new[] { "artifact" });
        parser.OnRegularContent += s => events.Add("text:" + s);
        parser.OnTagStart += (t, a) => events.Add("start:" + t + ":" + string.Join(",", a.Select(kv => kv.Key + "=" + kv.Value)));
        parser.OnTagContent += s => events.Add("content:" + s);
        parser.OnTagEnd += t => events.Add("end:" + t);

        // The tag name is split over the first two chunks and the closing tag over the last two,
        // so the parser has to hold back partial text until it can decide what it is.
        foreach (var chunk in new[] { "Here <b>is</b> <arti", "fact type=\"dax\" title='Q'>EVALUATE <", "/artifact> done <art" })
            parser.ProcessChunk(chunk);
        parser.Flush();

        // The unlisted <b> tags come out as plain text, each piece as its own event. Attributes in
        // either quote style are parsed. The unfinished "<art" at the end is released as text only
        // by Flush.
        Assert.Equal(new[] { "text:Here ", "text:<b>", "text:is", "text:</b>", "text: ", "start:artifact:type=dax,title=Q",
            "content:EVALUATE ", "end:artifact", "text: done ", "text:<art" }, events);
    }

    [Fact]
    public void SelfClosingTagEndsAtOnceAndForeignClosingTagIsContent()
    {
        var events = new List<string>();
        var parser = new StreamingXmlTagParser(new[] { "a", "note" });
        parser.OnTagStart += (t, _) => events.Add("start:" + t);
        parser.OnTagContent += s => events.Add("content:" + s);
        parser.OnTagEnd += t => events.Add("end:" + t);

        parser.ProcessChunk("<a/><note>x</b>y</note>");

        // <a/> fires start and end at once; inside note, the foreign </b> is reported as content
        // rather than as a closing tag, and the content is split around it.
        Assert.Equal(new[] { "start:a", "end:a", "start:note", "content:x", "content:</b>", "content:y", "end:note" }, events);
    }

    [Theory]
    [InlineData("<artifact>List<int> x; if (a < b) y();</artifact>")]
    [InlineData("<artifact>List<int> x; if (a |< b) y();</artif|act>")]
    public void ContentWithLessThanSignIsKeptUpToTheClosingTag(string chunks)
    {
        var content = ""; var ended = 0;
        var parser = new StreamingXmlTagParser(new[] { "artifact" });
        parser.OnTagContent += s => content += s;
        parser.OnTagEnd += _ => ended++;
        // The '|' marks split the input into chunks, so a '<' that doesn't begin the closing tag
        // must stay content whether it arrives whole or split, and the tag must end exactly once.
        foreach (var chunk in chunks.Split('|'))
            parser.ProcessChunk(chunk);

        Assert.Equal("List<int> x; if (a < b) y();", content);
        Assert.Equal(1, ended);
    }
}

public class CollectionTests
{
    [Fact]
    public void ConcurrentList_AddsRemovesAndSnapshots()
    {
        var list = new ConcurrentList<int>(new[] { 1, 2, 3 });
        list.AddRange(new[] { 4, 5 });
        var before = list.GetItems();
        list.RemoveAll(i => i % 2 == 0);
        Assert.Equal(new[] { 1, 3, 5 }, list.GetItems());
        // GetItems returns a snapshot: the list taken before RemoveAll still holds all five items.
        Assert.Equal(5, before.Count);
    }

    [Fact]
    public void ConcurrentList_ReentryThrows()
    {
        var list = new ConcurrentList<int>(new[] { 1 });
        // Reading Count inside the RemoveAll predicate re-enters the list's lock, and that must
        // throw LockRecursionException.
        Assert.Throws<LockRecursionException>(() => list.RemoveAll(_ => list.Count > 0));
    }

    [Fact]
    public void ThreadSafeBindingList_SafeChangesOnOwningContext()
    {
        var previous = SynchronizationContext.Current;
        // The context is installed before the list is built, so the list's Safe calls made on this
        // thread are expected to run at once.
        SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
        try
        {
            var list = new ThreadSafeBindingList<string>();
            var changes = 0;
            ((IBindingList)list).ListChanged += (_, _) => changes++;
            list.SafeAddRange(new[] { "p", "q", "r" });
            list.SafeRemoveAll(s => s != "q");
            Assert.Equal(new[] { "q" }, list);
            Assert.Equal(5, changes); // synchronous: three adds, two removals
        }
        finally { SynchronizationContext.SetSynchronizationContext(previous); }
    }

    [Fact]
    public void ThreadSafeBindingList_OtherThreadPostsToOwningContext()
    {
        var previous = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(null);
        try
        {
            var list = new ThreadSafeBindingList<string>(); // no context here: posts go to the thread pool
            var added = new ManualResetEventSlim();
            var removed = new ManualResetEventSlim();
            ((IBindingList)list).ListChanged += (_, e) => (e.ListChangedType == ListChangedType.ItemDeleted ? removed : added).Set();
            list.SafeAdd("x");
            // Waits up to five seconds for the posted add to run on the pool thread.
            Assert.True(added.Wait(5000));
            Assert.Equal(new[] { "x" }, list);

            list.SafeRemoveAll(s => s == "x");
            Assert.True(removed.Wait(5000));
            Assert.Empty(list);
        }
        finally { SynchronizationContext.SetSynchronizationContext(previous); }
    }
}

public class DictionaryConverterTests
{
    public class Entry : IDictionaryConditionalValueSerializable
    {
        public string Name { get; set; }
        [JsonIgnore] public bool Ignore { get; set; }
    }

    public class Settings
    {
        /// <summary>
        /// The converter on the dictionary is what decides per value whether an entry is written.
        /// </summary>
        [JsonConverter(typeof(DictionaryConditionalValueSerializationConverter<string, Entry>))]
        public IDictionary<string, Entry> Entries { get; set; } = new Dictionary<string, Entry>();
    }

    [Fact]
    public void WriteJson_LeavesOutIgnoredValues()
    {
        var settings = new Settings();
        settings.Entries["a"] = new Entry { Name = "keep" };
        settings.Entries["b"] = new Entry { Name = "drop", Ignore = true };

        var json = JsonConvert.SerializeObject(settings);

        // Entry b, whose Ignore flag is set, is missing, and Ignore itself is not written for a
        // because of its JsonIgnore.
        Assert.Equal("{\"Entries\":{\"a\":{\"Name\":\"keep\"}}}", json);
        Assert.Equal("keep", JsonConvert.DeserializeObject<Settings>(json).Entries["a"].Name);
        // Serializing leaves the source dictionary intact: both entries are still in it.
        Assert.Equal(2, settings.Entries.Count);
    }
}
