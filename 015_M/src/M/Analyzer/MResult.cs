/*
 * Base class for every value the analyzer computes; each result carries the MTypeResult it was
 * created with, and IsAny tests that type against MTypes.Any. FromType creates a placeholder
 * result of the class that matches a type, while From wraps a CLR value in the matching result.
 * AnyResult and Error are shared instances that callers return instead of allocating new ones.
 */
using System;
using System.Collections.Generic;

namespace M.Analyzer
{
    public class MResult
    {
        /// <summary>
        /// Compares with ==, so it is true only for results whose Type equals MTypes.Any.
        /// </summary>
        public bool IsAny => this.Type == MTypes.Any;

        /// <summary>
        /// Checks run in order and the first match wins; the type "type" gives a type result of
        /// Any, and Currency, Percentage and WholeNumber give a number result that keeps the
        /// specific type.
        /// </summary>
        public static MResult FromType(MTypeResult type)
        {
            if (type == MTypes.Type)
            {
                return new MTypeResult(MType.Any);
            }

            if (type == MTypes.Error)
            {
                return new MErrorResult();
            }

            if (type == MTypes.Record)
            {
                return new MRecordResult(initValues: (IDictionary<string, MResult>?)null);
            }

            if (type == MTypes.List)
            {
                return new MListResult();
            }

            if (type == MTypes.Table)
            {
                return new MTableResult();
            }

            if (type == MTypes.Function)
            {
                return new MFunctionResult();
            }

            if (type == MTypes.Binary)
            {
                return new MBinaryResult();
            }

            if (type == MTypes.Date)
            {
                return new MDateResult();
            }

            if (type == MTypes.DateTime)
            {
                return new MDateTimeResult();
            }

            if (type == MTypes.DateTimeZone)
            {
                return new MDateTimeZoneResult();
            }

            if (type == MTypes.Duration)
            {
                return new MDurationResult();
            }

            if (type == MTypes.Logical)
            {
                return new MLogicalResult();
            }

            if (type == MTypes.Number)
            {
                return new MNumberResult();
            }

            if (type == MTypes.Text)
            {
                return new MTextResult((string?)null);
            }

            if (type == MTypes.Time)
            {
                return new MTimeResult();
            }

            if (type == MTypes.Null)
            {
                return new MNullResult();
            }

            // handle the extended supported types
            if (type == MTypes.Currency || type == MTypes.Percentage || type == MTypes.WholeNumber)
            {
                return new MNumberResult(type);
            }

            // unknown type, treat as any
            return new MResult(MTypes.Any);
        }

        /// <summary>
        /// Converts a CLR value: null gives MNullResult, an existing MResult is returned as is, and
        /// integers are widened to long, so a uint of 4000000000 becomes the number 4000000000.
        /// </summary>
        public static MResult From(object? value)
        {
            if (value == null)
            {
                return new MNullResult();
            }

            if (value is MResult result)
            {
                return result;
            }

            if (value is bool b)
            {
                return new MLogicalResult(b);
            }

            if (value is byte y)
            {
                return new MNumberResult((long)y);
            }

            if (value is sbyte sby)
            {
                return new MNumberResult((long)sby);
            }

            if (value is int i)
            {
                return new MNumberResult((long)i);
            }

            if (value is uint ui)
            {
                return new MNumberResult((long)ui);
            }

            if (value is short s)
            {
                return new MNumberResult((long)s);
            }

            if (value is ushort us)
            {
                return new MNumberResult((long)us);
            }


            if (value is long l)
            {
                return new MNumberResult(l);
            }

            if (value is ulong ul)
            {
                return new MNumberResult((long)ul);
            }

            if (value is float f)
            {
                // A float is widened to double before wrapping.
                return new MNumberResult((double)f);
            }

            if (value is double d)
            {
                return new MNumberResult(d);
            }

            if (value is decimal dm)
            {
                // A decimal is passed directly, using the number result's decimal constructor.
                return new MNumberResult(dm);
            }

            if (value is string str)
            {
                return new MTextResult(str);
            }

            if (value is DateTime dt)
            {
                // A DateTime becomes a datetime result; DateTimeOffset is not DateTime and falls
                // through to the text case.
                return new MDateTimeResult() { Value = dt };
            }

            if (value is TimeSpan ts)
            {
                return new MDurationResult() { Value = ts};
            }

            if (value is byte[] bytes)
            {
                return new MBinaryResult() { Value = bytes };
            }

            // Any other object becomes text through its ToString.
            return new MTextResult(value?.ToString());
        }

        public MTypeResult Type { get; }
        /// <summary>
        /// Protected so only subclasses and this class's factories set the type.
        /// </summary>
        protected MResult(MTypeResult type)
        {
            this.Type = type;
        }

        /// <summary>
        /// Shared singletons: AnyResult is returned for unmodelled or Any-typed calls, and Error is
        /// used when an argument already carries a reported error.
        /// </summary>
        public static MResult AnyResult { get; } = new MResult(MTypes.Any);
        public static MErrorResult Error { get; } = new MErrorResult();
    }

    public class MErrorResult : MResult
    {
        /// <summary>
        /// Internal, so only this assembly creates error results.
        /// </summary>
        internal MErrorResult() : base(MTypes.Error) { }
    }
}
