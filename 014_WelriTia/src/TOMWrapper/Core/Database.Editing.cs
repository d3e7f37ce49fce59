namespace WelriTia.TOMWrapper
{
    public sealed partial class Database
    {
        /// <summary>The handler whose undo steps the database's properties are written in.</summary>
        internal TabularModelHandler Handler => handler;

        /// <summary>Whether a property of the database may be set (not in a read-only model).</summary>
        internal bool Editable(string propertyName) => !handler.Settings.ReadOnly;
    }
}
