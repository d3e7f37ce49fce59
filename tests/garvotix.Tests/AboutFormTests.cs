using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelriTia;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Resources;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// Help > About: the window shows its controls with the designer's own texts (not the resource keys),
/// the running build in place of the sample one, and the licence state (here: not activated).
/// </summary>
[Collection(ProgramServices.Name)]
public class AboutFormTests
{
    private static IEnumerable<Control> All(Control parent) =>
        parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    [Fact]
    public void About_shows_its_texts_the_build_and_the_licence_state()
    {
        using var about = new AboutForm();
        about.Show();
        Application.DoEvents();
        var texts = All(about).Select(c => c.Text).ToList();

        Assert.Equal(Strings.AboutTE3CustomDialogTitle, about.Text);
        Assert.Contains("Change license key...", texts);
        Assert.Contains("DAX Optimizer redemption code...", texts);
        Assert.Contains("Purchase license...", texts);
        Assert.Contains("License details", texts);
        Assert.Contains("Build " + PublicVersion.DisplayBuild, texts);
        Assert.Contains(Strings.NotActivated, texts);
    }
}

/// <summary>
/// Tests that set or read the program's one service provider (Program.DI, Program.DesignMode) run one
/// after another, never beside each other.
/// </summary>
[CollectionDefinition(Name)]
public class ProgramServices
{
    public const string Name = "Program's services";
}
