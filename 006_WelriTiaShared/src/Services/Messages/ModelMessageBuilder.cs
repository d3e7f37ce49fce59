/*
 * Turns two sources of diagnostics into ModelMessage records for display. CollectSemanticMessages
 * flattens the model-level and per-expression messages of a semantic analysis. It asks
 * RootCauseResolver for each message's root expressions and counts how many cascading errors point
 * at each root. SemanticMessages then filters those collected results by object visibility and by
 * the caller's preferences, and converts them with FromTomMessage, which turns character offsets
 * into 1-based line and column. AnalysisServicesMessages separately walks the loaded model for
 * handler errors, objects not in the Ready state, and sort-by-column warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using WelriTia.Shared.Localization;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Utils;
using TomCalculatedColumn = Microsoft.AnalysisServices.Tabular.CalculatedColumn;
using TomColumn = Microsoft.AnalysisServices.Tabular.Column;
using MetadataObject = Microsoft.AnalysisServices.Tabular.MetadataObject;
using ObjectState = Microsoft.AnalysisServices.Tabular.ObjectState;
using ColumnType = Microsoft.AnalysisServices.Tabular.ColumnType;

namespace WelriTia.Shared.Services.Messages
{
    /// <summary>
    /// Assembles <see cref="ModelMessage"/>s from a semantic analysis and from a loaded tabular model.
    /// </summary>
    internal static class ModelMessageBuilder
    {
        /// <summary>
        /// Source name given to every message built from the loaded model rather than from the
        /// semantic analysis.
        /// </summary>
        internal const string AnalysisServicesSourceName = "Analysis Services";

        /// <summary>
        /// Collects the DAX expressions of a model and all resolved messages together with their root causes.
        /// </summary>
        public static List<CollectedSemanticMessage> CollectSemanticMessages(ISemanticAnalysisResults results)
        {
            // The list starts with the model-level messages, and per-expression messages are
            // appended after them; its indexes are what keep rootCauses and the returned list
            // aligned.
            var documentMessages = results.ModelErrorMessages.ToList();
            // Messages for each individual DAX expression:
            var messagesByExpression = new Dictionary<ReferencingObject, IReadOnlyList<DocumentMessage>>();
            foreach (var (obj, analysis) in results.SemanticAnalyses)
            {
                // An object with a null analysis adds no messages and no dictionary entry, so the
                // resolver finds no messages for it and any error propagated from it gets no root
                // cause.
                if (analysis == null) continue;
                var msgs = analysis.Messages.ToList();
                messagesByExpression[obj] = msgs;
                documentMessages.AddRange(msgs);
            }

            // Resolve root causes for cascading errors
            var rootCauseResolver = new RootCauseResolver(messagesByExpression);
            // rootCauses[i] belongs to documentMessages[i]; an empty list means the message is not
            // a cascading error.
            var rootCauses = documentMessages.Select(rootCauseResolver.RootCausesOf).ToList();

            // Collect number of times an error message is referenced as a cascading error
            var dependentCounts = new Dictionary<ReferencingObject, int>();
            for (var i = 0; i < documentMessages.Count; i++)
            {
                // Do not count messages in a RemovedOwnerDocument, as it inflates the count on other model objects
                if (IsOnRemovedObject(documentMessages[i]))
                    continue;
                // A cascading message adds one to each distinct root it resolves to, so a measure
                // error traced back to two broken columns adds one to each column's count.
                foreach (var rootCause in rootCauses[i])
                    dependentCounts[rootCause] = dependentCounts.GetValueOrDefault(rootCause) + 1;
            }

            // Example: a direct error on column C that three surviving cascading messages resolve
            // to gets DependentErrorCount 3, while those three messages get 0.
            return documentMessages.Select((msg, i) =>
                new CollectedSemanticMessage(msg, rootCauses[i], DependentErrorCount(msg, rootCauses[i], dependentCounts)))
                .ToList();
        }

        // Root cause messages are counting a dependent error, so they can't be dependent themselves.
        private static int DependentErrorCount(DocumentMessage message, IReadOnlyList<ReferencingObject> rootCauses, Dictionary<ReferencingObject, int> dependentCounts)
        {
            // Warnings, cascading errors and messages without a ReferencingObject get 0. Each
            // direct error on the same expression receives that expression's full count.
            if (rootCauses.Count > 0 || message.Type != MessageType.Error || message.ReferencingObject == null)
                return 0;
            return dependentCounts.GetValueOrDefault(message.ReferencingObject);
        }

        private static bool IsOnRemovedObject(DocumentMessage message)
        {
            // An owning object decides when present; otherwise the message's Object decides, and a
            // message with neither counts as removed.
            var owner = message.ReferencingObject?.Owner;
            if (owner != null) return owner.IsRemoved;
            return message.Object == null || message.Object.IsRemoved;
        }

        /// <summary>
        /// Builds the user-facing messages for the collected semantic messages.
        /// </summary>
        public static IEnumerable<ModelMessage> SemanticMessages(IEnumerable<CollectedSemanticMessage> messages, bool hideAutoDateTime, bool includeCascading)
        {
            foreach (var collected in messages)
            {
                // Cascading means the message resolved to at least one root cause in
                // CollectSemanticMessages.
                if (!includeCascading && collected.IsCascading) continue;

                var msg = collected.Message;
                var owner = msg.ReferencingObject?.Owner;
                // Messages whose owner or object is missing or removed are dropped silently. The
                // auto date/time filter applies only to calculated columns reached through an
                // owner.
                if (owner != null && !owner.IsRemoved)
                {
                    if (hideAutoDateTime && owner is TomCalculatedColumn calcCol && BelongsToAutoDateTimeTable(calcCol))
                        continue;

                    yield return FromTomMessage(collected);
                }
                else if (msg.Object != null && !msg.Object.IsRemoved)
                {
                    yield return FromTomMessage(collected);
                }
            }
        }

        /// <summary>
        /// Builds the messages that are based on the loaded tabular model: load/deploy errors, partitions
        /// not being ready, etc.
        /// </summary>
        public static IReadOnlyList<ModelMessage> AnalysisServicesMessages(ITabularModelHandler handler, bool isDbConnected)
        {
            var msgs = new List<ModelMessage>();

            // Errors on removed tabular objects are skipped; an error object that is not an
            // ITabularObject is always kept.
            foreach (var error in handler.Errors)
            {
                if (error is ITabularObject obj && obj.IsRemoved) continue;
                msgs.Add(FromAnalysisServicesError(error));
            }

            foreach (var table in handler.Model.Tables)
            {
                // Processing state is checked only with a database connection, and the same rule
                // applies to calculated columns and relationships below.
                if (isDbConnected)
                {
                    foreach (var partition in table.Partitions)
                    {
                        if (partition.State != ObjectState.Ready)
                            msgs.Add(NotReadyMessage(partition, partition.State));
                    }
                }

                foreach (var column in table.Columns)
                {
                    if (isDbConnected && column.Type == ColumnType.Calculated && column.State != ObjectState.Ready)
                        msgs.Add(NotReadyMessage(column, column.State));
                    // This check runs even without a connection because it reads only model
                    // metadata. A column sorted by a column that is not available in MDX gets a
                    // warning.
                    if (column.SortByColumn != null && !column.SortByColumn.IsAvailableInMDX)
                        msgs.Add(SortByColumnNeedsAttributeHierarchyMessage(column));
                }
            }

            if (isDbConnected)
            {
                foreach (var rel in handler.Model.Relationships)
                {
                    if (rel.State != ObjectState.Ready)
                        msgs.Add(NotReadyMessage(rel, rel.State));
                }
            }

            return msgs;
        }

        /// <summary>
        /// Translates a message produced by the semantic analyzer to a <see cref="ModelMessage"/>.
        /// </summary>
        internal static ModelMessage FromTomMessage(CollectedSemanticMessage collected)
        {
            var semMsg = collected.Message;
            var src = semMsg.ReferencingObject;
            // Messages tied to a DAX expression get a position inside that expression plus their
            // root causes and dependent count.
            if (src != null)
            {
                // Calculate Line/Column from FromChar, since ToLine should always be equal to FromLine and ToColumn == FromColumn + number of characters in error
                var dax = src.Dax;
                (int FromLine, int FromColumn) lineColumn;
                if (string.IsNullOrEmpty(dax)) lineColumn = (-1, -1);
                else lineColumn = semMsg.FromChar >= 0 ? GetLineColumnFromChar(dax, semMsg.FromChar) : (-semMsg.FromChar, semMsg.ToChar);

                return new ModelMessage
                {
                    Source = src,
                    SourceProperty = src.DaxProperty.ToExpressionProperty(),
                    SourceName = Strings.SemanticAnalysisSourceName,
                    ObjectDetails = src.Description,
                    Message = semMsg.Message,
                    Line = lineColumn.FromLine + 1,
                    Column = lineColumn.FromColumn + 1,
                    MessageType = semMsg.Type,
                    FromChar = semMsg.FromChar >= 0 ? semMsg.FromChar : -1,
                    ToChar = semMsg.FromChar >= 0 ? semMsg.ToChar : -1,
                    RootCauses = collected.RootCauses,
                    DependentErrorCount = collected.DependentErrorCount
                };
            }

            // Without a ReferencingObject the message points at its Object. It leaves Line and
            // Column unset and carries no root causes or dependent count.
            return new ModelMessage
            {
                Source = semMsg.Object,
                SourceName = Strings.SemanticAnalysisSourceName,
                ObjectDetails = semMsg.Object?.ObjectType.ToString(),
                Message = semMsg.Message,
                MessageType = semMsg.Type,
                FromChar = semMsg.FromChar >= 0 ? semMsg.FromChar : -1,
                ToChar = semMsg.FromChar >= 0 ? semMsg.ToChar : -1
            };
        }

        internal static (int FromLine, int FromColumn) GetLineColumnFromChar(string text, int fromChar)
        {
            int fromLine = 0, fromColumn = 0;
            var maxChar = Math.Min(text.Length, fromChar);

            for (int i = 0; i < maxChar; i++)
            {
                fromColumn++;
                if (text[i] == '\n')
                {
                    fromLine++;
                    fromColumn = 0;
                }
            }

            return (fromLine, fromColumn);
        }

        private static bool BelongsToAutoDateTimeTable(TomColumn column)
        {
            // A column belongs to an auto date/time table when its table carries either of these
            // annotations.
            return column.Table.Annotations.ContainsName("__PBI_TemplateDateTable")
                || column.Table.Annotations.ContainsName("__PBI_LocalDateTable");
        }

        /// <summary>
        /// Chooses the object-details text: the DAX text for measures, calculation items,
        /// calculated columns, tables and table permissions, and a formatted label for sets and
        /// partitions. The first matching arm wins. Anything else falls back to its name, or its
        /// type name when it has no name.
        /// </summary>
        private static string GetDescription(ITomErrorMessageObject obj)
            => obj switch
            {
                Measure m => m.MetadataObject.GetText(DaxProperty.Expression),
                CalculationItem c => c.MetadataObject.GetText(DaxProperty.Expression),
                CalculatedColumn c => c.MetadataObject.GetText(),
                Table t => t.MetadataObject.GetText(DaxProperty.Source),
                Set s => string.Format(Strings.SetObjectDetails, s.Name, s.Table.Name),
                TablePermission p => p.MetadataObject.GetText(),
                Partition p => string.Format(Strings.PartitionObjectDetails, p.Name, p.Table?.Name),
                _ => (obj as ITabularNamedObject)?.Name ?? TabularObjectHelper.GetTypeName(obj as ITabularObject, false, true)
            };

        /// <summary>
        /// Built as a warning, naming both the column and its sort-by column.
        /// </summary>
        private static ModelMessage SortByColumnNeedsAttributeHierarchyMessage(Column column)
        {
            return new ModelMessage
            {
                Source = column,
                SourceName = AnalysisServicesSourceName,
                ObjectDetails = column.Name,
                Message = string.Format(Strings.SortByColumnNeedsAttributeHierarchyMessage, column.Name, column.SortByColumn.Name),
                MessageType = MessageType.Warning
            };
        }

        private static ModelMessage NotReadyMessage(ITabularNamedObject obj, ObjectState state)
        {
            // Partitions of calculated tables and calculation group tables are reported against
            // their table, with the table's name as details, instead of against the partition.
            if (obj is Partition p && p.Table is CalculatedTable or CalculationGroupTable)
            {
                return new ModelMessage
                {
                    Source = p.Table,
                    SourceName = AnalysisServicesSourceName,
                    ObjectDetails = p.Table.GetName(),
                    Message = string.Format(Strings.NotReadyTableMessage, state),
                    MessageType = MessageType.Warning
                };
            }

            return new ModelMessage
            {
                Source = obj,
                SourceName = AnalysisServicesSourceName,
                ObjectDetails = obj is ITomErrorMessageObject tomObj ? GetDescription(tomObj) : obj.GetName(),
                Message = string.Format(Strings.NotReadyObjectMessage, state),
                MessageType = MessageType.Warning
            };
        }

        /// <summary>
        /// Handler errors are the only messages here marked IsServerError, and they are always
        /// reported as errors.
        /// </summary>
        private static ModelMessage FromAnalysisServicesError(ITomErrorMessageObject errorObject)
        {
            return new ModelMessage
            {
                Source = errorObject,
                SourceName = AnalysisServicesSourceName,
                ObjectDetails = GetDescription(errorObject),
                Message = errorObject.ErrorMessage,
                MessageType = MessageType.Error,
                IsServerError = true
            };
        }
    }
}
