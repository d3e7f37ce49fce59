namespace WelriTia.TOMWrapper
{
    /// <summary>Members of wrapper objects that their classes and interfaces do not declare themselves.</summary>
    public static class WrapperMemberExtensions
    {
        extension(IExpressionObject obj)
        {
            /// <summary>The object's main expression (its default expression property), null when it has none.</summary>
            public string Expression => obj.DefaultExpressionProperty is ExpressionProperty property ? obj.GetExpression(property) : null;
        }

        extension(Hierarchy hierarchy)
        {
            /// <summary>'Table'[Hierarchy], the way the columns and measures name themselves.</summary>
            public string DaxObjectFullName => hierarchy.Table.DaxObjectName + "[" + hierarchy.Name.Replace("]", "]]") + "]";
        }

        extension(TabularObject obj)
        {
            /// <summary>
            /// The C# expression that reaches the object from the model. With arguments, each collection
            /// is indexed by the object's name (Model.Tables["Sales"].Measures["Amount"]); without, only the
            /// collections are named (Model.Tables.Measures).
            /// </summary>
            public string GetLinqPath(bool withArguments)
            {
                var path = TabularObjectHelper.GetLinqPath(obj, true);
                return withArguments ? path : System.Text.RegularExpressions.Regex.Replace(path, @"\[""(?:[^""\\]|\\.)*""\]", "");
            }
        }
    }
}
