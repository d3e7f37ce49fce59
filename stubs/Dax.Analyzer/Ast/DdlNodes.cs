// Stands in for the Dax.Analyzer library: the node types of a DAX script (DDL) tree, the
// CREATE-style text that declares several model objects with their properties. The parser of this
// stand-in reads queries and expressions only, so no DAX script is turned into these nodes yet;
// they carry what the editor's callers read from them.
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Microsoft.AnalysisServices.Tabular;

namespace Dax.Analyzer.Ast
{
    /// <summary>A whole DAX script: its object declarations.</summary>
    public class DdlNode : DaxBaseNode
    {
        public DdlNode(ParserRuleContext ctx) : base(ctx) { }
        public IEnumerable<DdlObjectNode> Objects => Children.OfType<DdlObjectNode>();
    }

    /// <summary>One declared object (MEASURE, COLUMN, TABLE, CALCULATIONGROUP, FUNCTION), its expression and properties.</summary>
    public class DdlObjectNode : DaxBaseNode
    {
        public DdlObjectNode(ParserRuleContext ctx, ObjectType objectType, string tableName, string name) : base(ctx)
        {
            ObjectType = objectType; TableName = tableName; Name = name;
        }
        public ObjectType ObjectType { get; }
        public string TableName { get; }
        public string Name { get; }
        public DaxBaseNode Expression => Children.FirstOrDefault(c => c is not DdlObjectPropertyNode && c is not DdlCalcItemNode);
        /// <summary>The properties, by the token type of the property keyword.</summary>
        public Dictionary<int, DdlObjectPropertyNode> Properties { get; } = new Dictionary<int, DdlObjectPropertyNode>();
        public List<DdlCalcItemNode> CalculationItems { get; } = new List<DdlCalcItemNode>();

        /// <summary>The properties an object of the type can declare: the token type of each keyword and its text.</summary>
        public static IEnumerable<KeyValuePair<int, string>> GetDdlObjectProperties(ObjectType objectType) =>
            DdlProperties.Where(p => p.Types.Contains(objectType)).Select(p => new KeyValuePair<int, string>(p.Token, p.Name));

        internal static readonly (int Token, string Name, ObjectType[] Types)[] DdlProperties =
        {
            (DdlPropertyTokens.FormatString, "FormatString", new[] { ObjectType.Measure, ObjectType.Column, ObjectType.CalculationItem }),
            (DdlPropertyTokens.Description, "Description", new[] { ObjectType.Measure, ObjectType.Column, ObjectType.Table, ObjectType.CalculationGroup, ObjectType.CalculationItem, ObjectType.Function }),
            (DdlPropertyTokens.DisplayFolder, "DisplayFolder", new[] { ObjectType.Measure, ObjectType.Column }),
            (DdlPropertyTokens.Visible, "Visible", new[] { ObjectType.Measure, ObjectType.Column, ObjectType.Table }),
            (DdlPropertyTokens.DataCategory, "DataCategory", new[] { ObjectType.Column, ObjectType.Table }),
            (DdlPropertyTokens.Precedence, "Precedence", new[] { ObjectType.CalculationGroup }),
        };
    }

    /// <summary>Token types of the property keywords of a DAX script.</summary>
    public static class DdlPropertyTokens
    {
        public const int FormatString = 101, Description = 104, DisplayFolder = 105, Visible = 106, DataCategory = 107, Precedence = 108, Ordinal = 109;
    }

    /// <summary>Name = expression, a property of a declared object.</summary>
    public class DdlObjectPropertyNode : DaxBaseNode
    {
        public DdlObjectPropertyNode(ParserRuleContext ctx, int propertyToken, string propertyName) : base(ctx) { PropertyToken = propertyToken; PropertyName = propertyName; }
        public int PropertyToken { get; }
        public string PropertyName { get; }
        public DaxBaseNode PropertyExpression => Children.FirstOrDefault();
    }

    /// <summary>A calculation item of a calculation group: its name, expression and properties.</summary>
    public class DdlCalcItemNode : DaxBaseNode
    {
        public DdlCalcItemNode(ParserRuleContext ctx, string name) : base(ctx) { Name = name; }
        public string Name { get; }
        public Dictionary<int, DdlCalcItemPropertyNode> Properties { get; } = new Dictionary<int, DdlCalcItemPropertyNode>();
        public int? Ordinal { get; internal set; }
        public string Description { get; internal set; }
        public DaxBaseNode FormatStringExpression => Properties.TryGetValue(DdlPropertyTokens.FormatString, out var p) ? p.PropertyExpression : null;
    }

    /// <summary>Name = expression, a property of a calculation item.</summary>
    public class DdlCalcItemPropertyNode : DaxBaseNode
    {
        public DdlCalcItemPropertyNode(ParserRuleContext ctx, int propertyToken, string propertyName) : base(ctx) { PropertyToken = propertyToken; PropertyName = propertyName; }
        public int PropertyToken { get; }
        public string PropertyName { get; }
        public DaxBaseNode PropertyExpression => Children.FirstOrDefault();
    }
}
