namespace SydeLor
{
    #region usings

    using System;

    #endregion Usings

    /// <summary>
    /// Bit flags for what a function parameter accepts; compositional members combine several bits.
    /// </summary>
    [Flags]
    public enum ParamType : long
    {
        // --- Primordial types
        None = (1 << 0) - 1,
        Number = (1 << 0),
        Text = (1 << 1),

        Date = (1 << 2),
        Dates = (1 << 3),
        Table = (1 << 4),

        Filter = (1 << 5),

        NumericColumnRef = (1 << 6),
        ColumnRef = (1 << 7),
        TableRef = (1 << 8),
        MeasureRef = (1 << 9),

        Name = (1 << 10),
        Data = (1 << 11),
        Special = (1 << 12),
        Logical = (1 << 13),
        CrossFilter = (1 << 14),
        Type = (1 << 15),
        Interval = (1 << 16),
        Order = (1 << 17),
        Ties = (1 << 18),
        PathType = (1 << 19),

        // new enum values
        EndBehavior = (1L << 35),

        Query = (1 << 20),
        DDL = (1 << 21),
        ConstantDate = (1 << 22),
        Frequency = (1 << 23),
        Basis = (1 << 24),
        Weekend = (1 << 25),
        OneColumnDates = (1 << 26),
        DynamicSeriesSelectionCriteria = (1 << 27),
        OrderBy = (1 << 28),
        Blanks = (1 << 29),
        PartitionBy = (1 << 30),
        /// <summary>
        /// The highest bit used is 39, well below the 64 bits of long.
        /// </summary>
        MatchBy = (1L << 31),
        CalendarRef = (1L << 32),
        Extension = (1L << 33), // Function extension option flags
        Truncation = (1L << 34),
        NameOfComponent = (1L << 36),
        NameOfEscaped = (1L << 37),
        AssociatedColumnsBehaviour = (1L << 38),

        TextSearchMatchMode = (1L << 39),

        // What a user-defined function's parameter takes by value: any value, a scalar, a table or a column.
        ValAnyType = (1L << 40),
        ValScalarType = (1L << 41),
        ValTableType = (1L << 42),
        ValColumnType = (1L << 43),
        //----------------------


        // --- Compositional types
        RelationshipColumn = ColumnRef | CrossFilter,
        /// <summary>
        /// Scalar is Number | Text | Date | Logical, which is 1 + 2 + 4 + 8192 = 8199.
        /// </summary>
        Scalar = Number | Text | Date | Logical,
        ObjectRef = NumericColumnRef | ColumnRef | TableRef | MeasureRef,
        /// <summary>
        /// The Keyword group must include each keyword-like flag added later to keep matching it.
        /// </summary>
        Keyword = Name | Logical | CrossFilter | Type | Interval | Order | Ties | PathType | DynamicSeriesSelectionCriteria | Extension | Truncation | EndBehavior | NameOfComponent | NameOfEscaped | AssociatedColumnsBehaviour | TextSearchMatchMode,
        AnyNonRefExpression = Number | Text | Date | Dates | Table | Filter | Logical,
        // Other names the autocomplete manager uses: a numeric or text argument, and the value a
        // VAR may hold (any expression that is no reference).
        Numeric = Number,
        String = Text,
        Value = AnyNonRefExpression,
        AnyExpression = Number | Text | Date | Dates | Table | Logical | ObjectRef,
        DatesOrCalendar = Dates | CalendarRef,
        // ---------------------------  
    }
}
