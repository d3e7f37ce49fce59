using System.Collections;
using System.Collections.Generic;
using WelriTia.UI.Controls;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The DAX editor analyses its text on each edit, posts the parse errors as messages, and tells
/// when its error state changes. (006's message types are internal to the program, so the test
/// counts the messages rather than reading them.)
/// </summary>
public class DaxEditorMessageTests
{
    [Fact]
    public void Broken_dax_is_posted_as_error_messages_until_it_is_mended()
    {
        using var editor = new DaxEditor();
        var postings = 0;
        var errorStates = new List<bool>();
        editor.MessagesChanged += (_, _) => postings++;
        editor.ErrorStateChanged += (_, e) => errorStates.Add(e.HasError);

        editor.Text = "EVALUATE ROW(\"x\", 1 +";

        Assert.NotEqual(0, ((ICollection)editor.Messages).Count);
        Assert.NotEqual(0, postings);
        Assert.Equal(new[] { true }, errorStates);

        editor.Text = "EVALUATE ROW(\"x\", 1 + 2)";

        Assert.Equal(0, ((ICollection)editor.Messages).Count);
        Assert.Equal(new[] { true, false }, errorStates);
    }
}
