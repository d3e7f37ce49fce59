// Stand-in for Dax.Metadata's small value types: a name (DaxName), a note such as a description or
// display folder (DaxNote) and a DAX expression (DaxExpression).
namespace Dax.Metadata
{
    public class DaxName
    {
        public DaxName() { }
        public DaxName(string name) { Name = name; }
        public string Name { get; set; }
        public override string ToString() => Name;
    }

    public class DaxNote
    {
        public DaxNote() { }
        public DaxNote(string note) { Note = note; }
        public string Note { get; set; }
        public override string ToString() => Note;
    }

    public class DaxExpression
    {
        public DaxExpression() { }
        public DaxExpression(string expression) { Expression = expression; }
        public string Expression { get; set; }
        public override string ToString() => Expression;
    }

    /// <summary>How much of a Direct Lake model's data the statistics are read from.</summary>
    public enum DirectLakeExtractionMode
    {
        /// <summary>Only the columns already loaded in memory.</summary>
        ResidentOnly = 0,
        /// <summary>The columns that measures, relationships and hierarchies refer to.</summary>
        Referenced = 1,
        /// <summary>All the columns, loading them if needed.</summary>
        Full = 2,
    }
}
