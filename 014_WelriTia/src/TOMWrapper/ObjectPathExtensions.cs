namespace WelriTia.TOMWrapper
{
    /// <summary>DAX and C# paths of wrapper objects that their classes do not declare themselves.</summary>
    public static class ObjectPathExtensions
    {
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
