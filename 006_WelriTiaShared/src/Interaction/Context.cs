namespace WelriTia.Shared.Interaction;

/// <summary>
/// What the current selection holds, as flags: one flag per object kind, plus the group (folder)
/// nodes of the explorer. Actions name the contexts they are valid in.
/// </summary>
[Flags]
public enum Context
{
    None = 0,
    Model = 1 << 0,
    Database = 1 << 1,
    Table = 1 << 2,
    CalculationGroupTable = 1 << 3,
    Column = 1 << 4,
    Measure = 1 << 5,
    Hierarchy = 1 << 6,
    Level = 1 << 7,
    KPI = 1 << 8,
    Partition = 1 << 9,
    PartitionCollection = 1 << 10,
    DataSource = 1 << 11,
    Relationship = 1 << 12,
    Role = 1 << 13,
    TablePermission = 1 << 14,
    Perspective = 1 << 15,
    Translation = 1 << 16,
    Expression = 1 << 17,
    Function = 1 << 18,
    CalculationItem = 1 << 19,
    CalculationItemCollection = 1 << 20,
    Calendar = 1 << 21,
    CalendarCollection = 1 << 22,
    Tables = 1 << 23,
    DataSources = 1 << 24,
    Relationships = 1 << 25,
    Roles = 1 << 26,
    Perspectives = 1 << 27,
    Translations = 1 << 28,
    Expressions = 1 << 29,
    Functions = 1 << 30,

    /// <summary>The explorer's group nodes.</summary>
    Groups = Tables | DataSources | Relationships | Roles | Perspectives | Translations | Expressions | Functions,

    /// <summary>The model objects proper (every context that is not a group node).</summary>
    OLAP = Model | Database | Table | CalculationGroupTable | Column | Measure | Hierarchy | Level | KPI | Partition
        | PartitionCollection | DataSource | Relationship | Role | TablePermission | Perspective | Translation | Expression
        | Function | CalculationItem | CalculationItemCollection | Calendar | CalendarCollection,
}

public static class ContextFlagExtensions
{
    /// <summary>True when the context is exactly one flag, and that flag is in <paramref name="mask"/>.</summary>
    public static bool Has1(this Context context, Context mask)
    {
        var v = (int)context;
        return v != 0 && (v & (v - 1)) == 0 && (context & mask) == context;
    }

    /// <summary>True when the context shares at least one flag with <paramref name="mask"/>.</summary>
    public static bool HasX(this Context context, Context mask) => (context & mask) != Context.None;

    /// <summary>All the given contexts in one value.</summary>
    public static Context Combine(this IEnumerable<Context> contexts)
        => contexts.Aggregate(Context.None, (all, c) => all | c);
}
