namespace SydeLor.Contracts;

/// <summary>
/// Encapsulates line-info for text editors.
/// </summary>
public interface ILine
{
    /// <summary>
    /// Positions are character offsets in the document.
    /// </summary>
    int Position { get; }
    int Indentation { get;  }

    int EndPosition { get;  }
    /// <summary>
    /// Index is 0-based.
    /// </summary>
    int Index { get; } // the 0-based line index
    int IndentationPosition { get;  }

    int FindColumn(int column);
    string Text { get; }
}
