using System.Collections.Generic;
using System.ComponentModel;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;

namespace WelriTia.UI.ViewModels;

/// <summary>
/// A single documentation link shown within the Basic Mode of the GUI.
/// </summary>
internal sealed record BasicLink(string Text, string Url);

/// <summary>
/// A single note, with an optional link, shown within the Basic Mode of the GUI.
/// </summary>
internal sealed record BasicNote(string Text, BasicLink Link);

/// <summary>
/// Provides help notes and documentation links for the Basic Mode of the GUI.
/// </summary>
internal static class BasicHelp
{
    /// <summary>
    /// Base address of the documentation.
    /// </summary>
    [Localizable(false)]
    private const string Docs = "https://docs.example/en/";

    /// <summary>
    /// Creates a <see cref="BasicNote"/> instance for the specified <paramref name="section"/> and
    /// <paramref name="objects"/>, including a link to the documentation for the given section of the Model.
    /// </summary>
    public static BasicNote? SectionNote(
        BasicSection section,
        IReadOnlyList<ITabularNamedObject> objects)
    {
        // Only the first object decides the note. An empty list leaves first null, so the sections
        // that do not test its type still get a note, with a null link from PropertiesPage.
        var first = objects.Count > 0 ? objects[0] : null;

        BasicNote? note;

        switch (section)
        {
            case BasicSection.Expressions:
                note = new(
                    Strings.BasicNoteExpressions,
                    PropertiesPage(first));
                break;

            // This guarded case must stay above the plain RowLevelSecurity case below. Cases are
            // tested in order, so if the order were swapped, roles would get the table note.
            case BasicSection.RowLevelSecurity when first is ModelRole:
                note = new(
                    Strings.BasicNoteSecurityRole,
                    Link(Strings.BasicLinkSecurity, "references/object-properties/security.html"));
                break;

            // This catches every RowLevelSecurity selection whose first object is not a ModelRole,
            // including an empty list.
            case BasicSection.RowLevelSecurity:
                note = new(
                    Strings.BasicNoteSecurityTable,
                    Link(Strings.BasicLinkSetUpRls, "tutorials/data-security/data-security-setup-rls.html"));
                break;

            // A Data selection whose first object is neither a Column nor a Table matches no case
            // and falls to default, giving no note.
            case BasicSection.Data when first is Column:
                note = new(
                    Strings.BasicNoteDataColumn,
                    PropertiesPage(first));
                break;

            case BasicSection.Data when first is Table:
                note = new(
                    Strings.BasicNoteDataTable,
                    PropertiesPage(first));
                break;

            case BasicSection.Levels:
                note = new(
                    Strings.BasicNoteLevels,
                    PropertiesPage(first));
                break;

            case BasicSection.CalculationItems:
                note = new(
                    Strings.BasicNoteCalculationItems,
                    PropertiesPage(first));
                break;

            case BasicSection.CalculationGroupPrecedence:
                note = new(
                    Strings.BasicNotePrecedence,
                    PropertiesPage(first));
                break;

            case BasicSection.ColumnMappings:
                note = new(
                    Strings.BasicNoteColumnMappings,
                    PropertiesPage(first));
                break;

            // Any section without a case above, or a guarded case that did not match, gets no note
            // at all.
            default:
                note = null;
                break;
        }

        return note;
    }

    /// <summary>
    /// Returns a <see cref="BasicLink"/> to the object properties documentation page
    /// for the specified <see cref="ITabularNamedObject"/>.
    /// </summary>
    public static BasicLink? PropertiesPage(ITabularNamedObject? obj)
    {
        // Arms are tested from top to bottom, and the first type match wins. Any type that also
        // matches Column or Table must appear above those arms, or it gets their generic page. A
        // null object or an unlisted type gives null.
        BasicLink? link = obj switch
        {
            Measure             => Link(Strings.BasicLinkMeasures,           "references/object-properties/measures.html"),
            Hierarchy or Level  => Link(Strings.BasicLinkHierarchies,        "references/object-properties/hierarchies.html"),
            Calendar            => Link(Strings.BasicLinkCalendars,          "references/object-properties/calendars.html"),
            CalculationItem 
			or CalculationGroupTable => 
			                       Link(Strings.BasicLinkCalculationGroups,  "references/object-properties/calculation-groups.html"),
            Column              => Link(Strings.BasicLinkColumns,            "references/object-properties/columns.html"),
            Table               => Link(Strings.BasicLinkTables,             "references/object-properties/tables.html"),
            Partition           => Link(Strings.BasicLinkPartitions,         "references/object-properties/partitions.html"),
            TablePermission 
			or ModelRole        => Link(Strings.BasicLinkSecurity,           "references/object-properties/security.html"),
            _                   => null,
        };

        return link;
    }

    /// <summary>
    /// Returns the localized hint text for the given <paramref name="property"/>, or null if there is none.
    /// </summary>
    public static string? Hint(ExpressionProperty property)
    {
        // The resource key is built from the enum member name. For example, SourceExpression
        // becomes "BasicExpressionHint_SourceExpression". Renaming a member, or leaving its
        // resource string out, makes ResourceManager return null instead of throwing. The lookup
        // uses Strings.Culture, so the hint follows the resource culture rather than the thread
        // culture.
        return Strings.ResourceManager.GetString("BasicExpressionHint_" + property, Strings.Culture);
    }

    /// <summary>
    /// Returns a <see cref="BasicLink"/> to the documentation for the specified <paramref name="property"/>, or null if there is none.
    /// </summary>
    public static BasicLink? HintLink(ExpressionProperty property)
    {
        // Only these properties have a tutorial link. Every other property gets null, so callers
        // must handle a hint without a link.
        BasicLink? link = property switch
        {
            ExpressionProperty.DetailRowsExpression 
                                    => Link(Strings.BasicLinkDetailRows,         "tutorials/detail-rows-expression.html"),
            ExpressionProperty.SourceExpression 
                                    => Link(Strings.BasicLinkDirectLake,         "tutorials/direct-lake-guidance.html"),
            ExpressionProperty.MSourceExpression 
            or ExpressionProperty.MPollingExpression 
                                    => Link(Strings.BasicLinkIncrementalRefresh, "tutorials/incremental-refresh/incremental-refresh-about.html"),
            _                       => null,
        };

        return link;
    }

    /// <summary>
    /// Returns the display name of the expression language for the specified <paramref name="language"/>.
    /// </summary>
    [Localizable(false)]
    public static string LanguageName(ExpressionPropertyType language) => language switch
    {
        ExpressionPropertyType.MExpression   => "M",
        ExpressionPropertyType.SqlExpression => "SQL",
        _                                    => "DAX",
    };

    /// <summary>
    /// Returns a <see cref="BasicLink"/> to the given page of the documentation website.
    /// </summary>
    private static BasicLink Link(string text, string page) => new(text, Docs + page);
}
