/*
 * Finds matching objects between a VertiPaq statistics model and a tabular model, in both
 * directions. Lookups into the statistics model compare names with EqualsI. A column lookup first
 * finds the column's table, and null comes back when no table or column matches. Lookups into a
 * TOM model use the collections' Find by name, and a column lookup returns null when its table is
 * not found.
 */
using Dax.Metadata;
using WelriTia.TOMWrapper;
using Column = Dax.Metadata.Column;
using Model = Dax.Metadata.Model;
using Table = Dax.Metadata.Table;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.Shared.Services.VertiPaqAnalyzer;

public static class DaxModelExtensions
{
    #region Wrapper

    public static Table Get(this Model model, TOMWrapper.Table tomTable)
    {
        return model.Tables.FirstOrDefault(t => t.TableName.Name.EqualsI(tomTable.Name));
    }
    public static Column Get(this Model model, TOMWrapper.Column tomColumn)
    {
        var table = model.Get(tomColumn.Table);
        if (table == null) return default;

        return table.Columns.FirstOrDefault(c => c.ColumnName.Name.EqualsI(tomColumn.Name));
    }

    #endregion

    #region TOM

    public static Table Get(this Model model, TOM.Table tomTable)
    {
        return model.Tables.FirstOrDefault(t => t.TableName.Name.EqualsI(tomTable.Name));
    }
    public static Column Get(this Model model, TOM.Column tomColumn)
    {
        var table = model.Get(tomColumn.Table);
        if (table == null) return default;

        return table.Columns.FirstOrDefault(c => c.ColumnName.Name.EqualsI(tomColumn.Name));
    }

    #endregion

    #region DaxModel

    public static TOM.Table Get(this TOM.Model tomModel, Table daxTable)
    {
        return tomModel.Tables.Find(daxTable.TableName.Name);
    }

    public static TOM.Column Get(this TOM.Model tomModel, Column daxTable)
    {
        return tomModel.Get(daxTable.Table)?.Columns.Find(daxTable.ColumnName.Name);
    }

    #endregion
}
