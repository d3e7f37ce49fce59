/*
 * Turns an OverrideCollection into one JSON object holding an optional "scope" reference and
 * arrays of data-source, partition, column and named-expression overrides. An array is left out
 * when its list is null or empty. Each override is written as an "originalObject" reference
 * followed only by the properties whose Changed flag is set, using the JsonWriterExtensions
 * helpers. One shared writer emits object references and outputs whichever name fields the
 * reference's runtime type carries. Reading loads the whole token into a JObject and passes it to
 * OverrideCollection.FromJson, so this class shapes only the written form.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;

namespace WelriTia.Shared.AdvancedRefresh
{
    /// <summary>
    /// Officially unsupported. May be changed or removed in a future version.
    /// </summary>
    [Localizable(false)]
    internal class OverrideCollectionConverter : JsonConverter<OverrideCollection>
    {
        public override void WriteJson(JsonWriter writer, OverrideCollection value, JsonSerializer serializer)
        {
            if (value == null)
            {
                // A null collection becomes a JSON null, which ReadJson turns back into null.
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();

            if (value.Scope != null)
            {
                writer.WritePropertyName("scope");
                WriteObjectReference(writer, value.Scope);
            }

            // `?.Count > 0` is false for a null list as well as an empty one, because a lifted
            // comparison with null is false, so no "dataSources" key is written in either case.
            if (value.DataSources?.Count > 0)
            {
                writer.WritePropertyName("dataSources");
                writer.WriteStartArray();
                foreach (var dsOverride in value.DataSources)
                {
                    WriteDataSourceOverride(writer, dsOverride);
                }
                writer.WriteEndArray();
            }

            if (value.Partitions?.Count > 0)
            {
                writer.WritePropertyName("partitions");
                writer.WriteStartArray();
                foreach (var pOverride in value.Partitions)
                {
                    WritePartitionOverride(writer, pOverride);
                }
                writer.WriteEndArray();
            }

            if (value.Columns?.Count > 0)
            {
                writer.WritePropertyName("columns");
                writer.WriteStartArray();
                foreach (var cOverride in value.Columns)
                {
                    WriteColumnOverride(writer, cOverride);
                }
                writer.WriteEndArray();
            }

            if (value.Expressions?.Count > 0)
            {
                writer.WritePropertyName("expressions");
                writer.WriteStartArray();
                foreach (var xOverride in value.Expressions)
                {
                    WriteExpressionOverride(writer, xOverride);
                }
                writer.WriteEndArray();
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Each name field is written only when it is non-empty. The type checks are separate ifs
        /// rather than else-ifs, so an object that is more than one of these types gets every
        /// matching field. A reference of none of these types gets only "database", or an empty
        /// object if that is empty too.
        /// </summary>
        private void WriteObjectReference(JsonWriter writer, DatabaseObject scope)
        {
            writer.WriteStartObject();

            if (!string.IsNullOrEmpty(scope.Database))
            {
                writer.WritePropertyName("database");
                writer.WriteValue(scope.Database);
            }

            if (scope is TableObject table && !string.IsNullOrEmpty(table.Table))
            {
                writer.WritePropertyName("table");
                writer.WriteValue(table.Table);
            }

            if (scope is PartitionObject partition && !string.IsNullOrEmpty(partition.Partition))
            {
                writer.WritePropertyName("partition");
                writer.WriteValue(partition.Partition);
            }

            if (scope is ColumnObject column && !string.IsNullOrEmpty(column.Column))
            {
                writer.WritePropertyName("column");
                writer.WriteValue(column.Column);
            }

            if (scope is DataSourceObject dataSource && !string.IsNullOrEmpty(dataSource.DataSource))
            {
                writer.WritePropertyName("dataSource");
                writer.WriteValue(dataSource.DataSource);
            }

            if(scope is NamedExpressionObject namedExpression && !string.IsNullOrEmpty(namedExpression.Expression))
            {
                writer.WritePropertyName("expression");
                writer.WriteValue(namedExpression.Expression);
            }

            writer.WriteEndObject();
        }

        private void WriteDataSourceOverride(JsonWriter writer, DataSourceOverride dsOverride)
        {
            writer.WriteStartObject();

            // Only the provider and structured kinds produce content; any other DataSourceOverride
            // is written as an empty object with no originalObject.
            if (dsOverride is ProviderDataSourceOverride providerDsOverride)
            {
                writer.WritePropertyName("originalObject");
                WriteObjectReference(writer, providerDsOverride.OriginalObject);

                writer.WriteOverride(providerDsOverride.AccountChanged, "account", providerDsOverride.Account);
                writer.WriteOverride(providerDsOverride.ConnectionStringChanged, "connectionString", providerDsOverride.ConnectionString);
                writer.WriteOverride(providerDsOverride.IsolationChanged, "isolation", providerDsOverride.Isolation);
                writer.WriteOverride(providerDsOverride.PasswordChanged, "password", providerDsOverride.Password);
                writer.WriteOverride(providerDsOverride.ProviderChanged, "provider", providerDsOverride.Provider);
                writer.WriteOverride(providerDsOverride.TimeoutChanged, "timeout", providerDsOverride.Timeout);
                writer.WriteOverride(providerDsOverride.ImpersonationModeChanged, "impersonationMode", providerDsOverride.ImpersonationMode);
            }
            else if (dsOverride is StructuredDataSourceOverride structuredDsOverride)
            {
                writer.WritePropertyName("originalObject");
                WriteObjectReference(writer, structuredDsOverride.OriginalObject);

                // Connection details, options and credential are turned into JSON text by their
                // own ToJson and embedded raw, so a null value is written as a JSON null. The
                // context expression is a plain string.
                writer.WriteOverrideJson(structuredDsOverride.ConnectionDetailsChanged, "connectionDetails", structuredDsOverride.ConnectionDetails?.ToJson());
                writer.WriteOverrideJson(structuredDsOverride.OptionsChanged, "options", structuredDsOverride.Options?.ToJson());
                writer.WriteOverride(structuredDsOverride.ContextExpressionChanged, "contextExpression", structuredDsOverride.ContextExpression);
                writer.WriteOverrideJson(structuredDsOverride.CredentialChanged, "credential", structuredDsOverride.Credential?.ToJson());
            }

            writer.WriteEndObject();
        }

        private void WritePartitionOverride(JsonWriter writer, PartitionOverride pOverride)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("originalObject");
            WriteObjectReference(writer, pOverride.OriginalObject);

            // A source that is neither the query kind nor the M kind writes no "source" key, and
            // the partition entry then holds only its originalObject.
            if (pOverride.Source is QueryPartitionSourceOverride qSource)
            {
                writer.WritePropertyName("source");
                writer.WriteStartObject();

                // This is handled inline rather than through WriteOverride because the value is an
                // object reference and not a scalar. A data source changed to null is written as
                // an explicit null, which keeps "cleared" distinct from "unchanged" (key absent).
                if (qSource.DataSourceChanged)
                {
                    writer.WritePropertyName("dataSource");
                    if (qSource.DataSource == null)
                    {
                        writer.WriteNull();
                    }
                    else
                    {
                        WriteObjectReference(writer, qSource.DataSource);
                    }
                }

                writer.WriteOverride(qSource.QueryChanged, "query", qSource.Query);

                writer.WriteEndObject();
            }
            else if (pOverride.Source is MPartitionSourceOverride mSource)
            {
                writer.WritePropertyName("source");
                writer.WriteStartObject();

                // The M source carries only its expression, so its "source" object is empty when
                // the expression is unchanged.
                writer.WriteOverride(mSource.ExpressionChanged, "expression", mSource.Expression);

                writer.WriteEndObject();
            }

            writer.WriteEndObject();
        }

        private void WriteColumnOverride(JsonWriter writer, DataColumnOverride cOverride)
        {
            writer.WriteStartObject();

            writer.WritePropertyName("originalObject");
            WriteObjectReference(writer, cOverride.OriginalObject);

            // A column override carries only the source column; with that unchanged, the entry
            // holds just originalObject.
            writer.WriteOverride(cOverride.SourceColumnChanged, "sourceColumn", cOverride.SourceColumn);

            writer.WriteEndObject();
        }

        private void WriteExpressionOverride(JsonWriter writer, NamedExpressionOverride xOverride)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("originalObject");
            WriteObjectReference(writer, xOverride.OriginalObject);
            // The expression text is written as a plain string, not as raw JSON.
            writer.WriteOverride(xOverride.ExpressionChanged, "expression", xOverride.Expression);
            writer.WriteEndObject();
        }

        public override OverrideCollection ReadJson(JsonReader reader, Type objectType, OverrideCollection existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null token yields null, mirroring the null case in WriteJson.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            // JObject.Load consumes the whole object from the reader, so the serializer continues
            // after it; all field parsing is left to FromJson.
            JObject jObj = JObject.Load(reader);
            return OverrideCollection.FromJson(jObj);
        }

    }
}
