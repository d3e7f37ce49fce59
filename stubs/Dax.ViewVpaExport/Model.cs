// Stand-in for Dax.ViewVpaExport.Model: the flat view of a statistics model (one row a table,
// column, measure and relationship, with sizes and cardinalities) that a VPAX file stores beside
// the statistics model, for the tools that show VertiPaq Analyzer reports.
using System.Collections.Generic;
using System.Linq;

namespace Dax.ViewVpaExport
{
    public class Model
    {
        public Model(Dax.Metadata.Model model)
        {
            ModelName = model.ModelName.Name;
            Tables = model.Tables.Select(t => new Table
            {
                TableName = t.TableName.Name,
                RowsCount = t.RowsCount,
                ColumnsTotalSize = t.ColumnsTotalSize,
                TableSize = t.TableSize,
            }).ToList();
            Columns = model.Tables.SelectMany(t => t.Columns, (t, c) => new Column
            {
                TableName = t.TableName.Name,
                ColumnName = c.ColumnName.Name,
                DataType = c.DataType,
                ColumnCardinality = c.ColumnCardinality,
                DictionarySize = c.DictionarySize,
                DataSize = c.DataSize,
                HierarchiesSize = c.HierarchiesSize,
                TotalSize = c.TotalSize,
            }).ToList();
            Measures = model.Tables.SelectMany(t => t.Measures, (t, m) => new Measure
            {
                TableName = t.TableName.Name,
                MeasureName = m.MeasureName.Name,
                MeasureExpression = m.MeasureExpression?.Expression,
            }).ToList();
            Relationships = model.Relationships.Select(r => new Relationship
            {
                FromTableName = r.FromTableName,
                FromColumnName = r.FromColumnName,
                ToTableName = r.ToTableName,
                ToColumnName = r.ToColumnName,
                FromCardinalityType = r.FromCardinalityType,
                ToCardinalityType = r.ToCardinalityType,
                UsedSize = r.UsedSize,
            }).ToList();
        }

        public string ModelName { get; }
        public List<Table> Tables { get; }
        public List<Column> Columns { get; }
        public List<Measure> Measures { get; }
        public List<Relationship> Relationships { get; }
    }

    public class Table
    {
        public string TableName { get; set; }
        public long RowsCount { get; set; }
        public long ColumnsTotalSize { get; set; }
        public long TableSize { get; set; }
    }

    public class Column
    {
        public string TableName { get; set; }
        public string ColumnName { get; set; }
        public string DataType { get; set; }
        public long ColumnCardinality { get; set; }
        public long DictionarySize { get; set; }
        public long DataSize { get; set; }
        public long HierarchiesSize { get; set; }
        public long TotalSize { get; set; }
    }

    public class Measure
    {
        public string TableName { get; set; }
        public string MeasureName { get; set; }
        public string MeasureExpression { get; set; }
    }

    public class Relationship
    {
        public string FromTableName { get; set; }
        public string FromColumnName { get; set; }
        public string ToTableName { get; set; }
        public string ToColumnName { get; set; }
        public string FromCardinalityType { get; set; }
        public string ToCardinalityType { get; set; }
        public long UsedSize { get; set; }
    }
}
