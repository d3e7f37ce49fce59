/*
 * Holds the analyzer's error message templates and two interfaces that expose a data source's
 * connection details. The templates are composite format strings whose numbered placeholders
 * callers fill in. IImplicitSchemaObject extends IImplicitDataSource with a schema name.
 */
namespace M.Analyzer
{
    /// <summary>
    /// Each placeholder {n} needs at least n+1 format arguments. For example, WrongParamType uses
    /// {0} to {2}, so string.Format needs three arguments or it throws a FormatException.
    /// </summary>
    internal static class ErrorStrings
    {
        public const string UnsupportedFunction = "WelriTia is not able to resolve Power Query expressions that use the '{0}' function.";
        public const string TooFewArgs = "Function '{0}' expects at least {1} parameter(s).";
        public const string TooManyArgs = "Function '{0}' expects at most {1} parameter(s).";
        public const string TooFewArgsAnonymous = "Function expects at least {0} parameter(s).";
        public const string TooManyArgsAnonymous = "Function expects at most {0} parameter(s).";
        public const string WrongParamType = "Function '{0}' expected an expression of type '{1}' as parameter number {2}.";
        public const string WrongParamTypeAnonymous = "Function expected an expression of type '{0}' as parameter number {1}.";
        public const string UnexpectedParam = "Unexpected parameter.";
        public const string UnknownIdentifier = "Unknown identifier '{0}'.";
        /// <summary>
        /// The square brackets around {0} are literal text, not placeholders, so string.Format
        /// leaves them unchanged in the message.
        /// </summary>
        public const string UnknownField = "Unknown field [{0}]. Did you use the [field] shorthand for a _[field] outside of an 'each' expression?";
        public const string CantConvertTypeToFunction = "'{0}' is of type '{1}', which cannot be converted to a function.";
        public const string CantConvertExpressionToFunction = "This expression is of type '{0}', which cannot be converted to a function.";
        public const string CannotApplyOperator = "Cannot apply operator '{0}' to types {1} and {2}";
        public const string ColumnNotFound = "The column '{0}' of the table wasn't found.";
        public const string NotTable = "Row access is not possible when the source is not a table.";
        public const string NotRecord = "Field access is not possible when the source is not a record.";
        public const string NoRecordMatch = "The key didn't match any rows in the table.";
        public const string FieldAlreadyExistsInTable = "A column named '{0}' already exists in the table.";
        public const string DoesNotSupportNativeQuery = "Value.NativeQuery cannot be used with this type of data source.";
        public const string NativeQueryNotSupported = "Native queries aren't supported by this value..";
    }

    /// <summary>
    /// Every member has only a getter, so code holding this interface can read the connection
    /// details but cannot change them through it.
    /// </summary>
    public interface IImplicitDataSource
    {
        string ConnectionGroup { get; }
        string Connection { get; }
        string Database { get; }
        ServerType ServerType { get; }
        MDataSourceOptions Options { get; }
    }

    public interface IImplicitSchemaObject : IImplicitDataSource
    {
        /// <summary>
        /// Adds only a schema name to the inherited connection properties.
        /// </summary>
        string Schema { get; }
    }
}
