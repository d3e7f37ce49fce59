/*
 * Extension helpers for records: building modified copies, turning scalar fields into plain CLR
 * values, and reading a field as a given kind. Each With copies the fields into a case-insensitive
 * dictionary, applies overrides and returns a new record. Each Get* reader returns its default
 * when the record is null, the field is absent or the value is the wrong kind, and reports only
 * the wrong-kind case through the optional errorHandler.
 */
using System;
using System.Collections.Generic;

namespace M.Analyzer
{
    public static class MRecordResultExtension
    {
        public static MRecordResult With(this MRecordResult? mRecord, IDictionary<string, MResult>? additionalFields)
        {
            // A null record starts empty; because the copy ignores case, overriding "name" on a
            // record with "Name" replaces that field's value and keeps the spelling "Name".
            var recordFields = mRecord == null ? new Dictionary<string, MResult>(StringComparer.OrdinalIgnoreCase) : mRecord.Fields.ToDictionary(f => f.Key, f => f.Value, StringComparer.OrdinalIgnoreCase);
            if (additionalFields != null)
            {
                foreach (var kvp in additionalFields)
                {
                    recordFields[kvp.Key] = kvp.Value;
                }
            }
            // The result is a new record; the input record's Fields are only read.
            return new MRecordResult(recordFields);
        }

        public static MRecordResult With(this MRecordResult? mRecord, string key, MResult value)
        {
            // Single-field form of With: a null record produces a record with just this field, and
            // an existing key matched case-insensitively is overwritten.
            var recordFields = mRecord == null ? new Dictionary<string, MResult>(StringComparer.OrdinalIgnoreCase) : mRecord.Fields.ToDictionary(f => f.Key, f => f.Value, StringComparer.OrdinalIgnoreCase);
            recordFields[key] = value;
            return new MRecordResult(recordFields);
        }

        /// <summary>
        /// Only text, number, logical, duration and datetime fields are copied; any other kind,
        /// such as records, lists or tables, is left out instead of being stored as null.
        /// </summary>
        public static IDictionary<string, object?>? ToValues(this MRecordResult? record)
        {
            if (record == null)
            {
                return null;
            }
            // Uses the default comparer, so keys here are case-sensitive, unlike the dictionaries
            // built by With.
            var dictionary = new Dictionary<string, object?>();
            foreach (var key in record!.Fields.Keys)
            {
                var value = record!.Fields[key];
                switch (value)
                {
                    case MTextResult text:
                        dictionary.Add(key, text.Value);
                        break;

                    case MNumberResult number:
                        dictionary.Add(key, number.Value);
                        break;

                    case MLogicalResult logical:
                        dictionary.Add(key, logical.Value);
                        break;

                    case MDurationResult duration:
                        dictionary.Add(key, duration.Value);
                        break;

                    case MDateTimeResult dateTime:
                        dictionary.Add(key, dateTime.Value);
                        break;
                }
            }
            return dictionary;
        }

        public static string? GetText(this MRecordResult? record, string fieldName, string? defaultValue = null, Action<string>? errorHandler = null)
        {
            // A null record and a field that Get returns as null both lead to the default with no
            // error callback.
            var field = record?.Get(fieldName);
            if (field == null)
            {
                return defaultValue;
            }

            if (field is MTextResult text)
            {
                return text.Value;
            }

            // The handler only receives the message; the default value is still returned.
            errorHandler?.Invoke($"Cannot convert value {field} to type Text.");
            return defaultValue;
        }

        public static TimeSpan? GetDuration(this MRecordResult? record, string fieldName, TimeSpan? defaultValue = null, Action<string>? errorHandler = null)
        {
            var field = record?.Get(fieldName);
            if (field == null)
            {
                return defaultValue;
            }

            if (field is MDurationResult dr)
            {
                return dr.Value;
            }

            errorHandler?.Invoke($"Cannot convert value {field} to type Duration.");
            return defaultValue;
        }

        public static long? GetWholeNumber(this MRecordResult? record, string fieldName, long? defaultValue = null, Action<string>? errorHandler = null)
        {
            var field = record?.Get(fieldName);
            if (field == null)
            {
                return defaultValue;
            }

            if (field is MNumberResult number)
            {
                // Prefers the integer value and otherwise truncates the double toward zero, so 2.9
                // gives 2 and -2.9 gives -2; if both are null, the result is null rather than the
                // default.
                return number.IntValue ?? (number.DoubleValue == null ? (long?)null : (long)number.DoubleValue!);
            }

            errorHandler?.Invoke($"Cannot convert value {field} to type Number.");
            return defaultValue;
        }

        public static double? GetNumber(this MRecordResult? record, string fieldName, double? defaultValue = null, Action<string>? errorHandler = null)
        {
            var field = record?.Get(fieldName);
            if (field == null)
            {
                return defaultValue;
            }

            if (field is MNumberResult number)
            {
                // Prefers the double and otherwise widens the integer; if both are null, the
                // result is null.
                return number.DoubleValue ?? (number.IntValue == null ? (double?)null : number.IntValue);
            }

            errorHandler?.Invoke($"Cannot convert value {field} to type Number.");
            return defaultValue;
        }

        public static MFunctionResult? GetFunction(this MRecordResult? record, string fieldName, MFunctionResult? defaultValue = null, Action<string>? errorHandler = null)
        {
            var field = record?.Get(fieldName);
            if (field == null)
            {
                return defaultValue;
            }

            if (field is MFunctionResult funcResult)
            {
                return funcResult;
            }

            errorHandler?.Invoke($"Cannot convert value {field} to type Function.");
            return defaultValue;
        }

        /// <summary>
        /// Accepts a logical, where a null value gives the default, or text equal to "true" or
        /// "false" in any case; empty text gives the default with no error, while other text such
        /// as "yes" reaches the error callback.
        /// </summary>
        public static bool GetFlag(this MRecordResult? record, string fieldName, bool defaultValue = false, Action<string>? errorHandler = null)
        {
            var field = record?.Get(fieldName);
            if (field == null)
            {
                return defaultValue;
            }

            if (field is MLogicalResult logic)
            {
                return logic.Value ?? defaultValue;
            }

            if (field is MTextResult text)
            {
                if (string.IsNullOrEmpty(text.Value))
                {
                    return defaultValue;
                }
                if (text.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (text.Value.Equals("false", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            errorHandler?.Invoke($"Cannot convert value {field} to type Logical.");
            return defaultValue;
        }

        public static bool GetFlag(this IDictionary<string, MResult>? recordData, string fieldName, bool defaultValue = false, Action<string>? errorHandler = null)
        {
            // Wraps the dictionary in a temporary record so the same parsing rules apply.
            return new MRecordResult(recordData).GetFlag(fieldName, defaultValue, errorHandler);
        }
    }
}
