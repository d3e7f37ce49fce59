using System;
using System.Collections.Generic;
using System.Linq;
using WelriTia.SemanticBridge.AbstractModel;
using WelriTia.SemanticBridge.AbstractModel.Interfaces;
using WelriTia.SemanticBridge.Orchestration;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView;

namespace WelriTia.SemanticBridge.Platforms.Databricks.Mapping;

/// <summary>
/// Field-resolution helpers shared by the Databricks mapping pipeline so naming
/// stays consistent across mappers.
///
/// These helpers are pure functions on Root: each operation returns the updated
/// Root, which callers thread through subsequent calls.
/// </summary>
internal static class FieldHelper
{
    /// <summary>
    /// Name-based find-or-create of a (ReferenceField, SourceField) pair on
    /// <paramref name="tableId"/>.
    /// </summary>
    private static (Root, FieldId) EnsurePair(Root root, SourceId sourceId, ITableId tableId,
        string refTechnicalName, string refDisplayName, string description, string sourceFieldName)
    {
        // Does a ref with this name already exist? (e.g. dimension re-run)
        var existingRef = root.GetFieldsOf(tableId)
            .FirstOrDefault(f => f.TechnicalName.Equals(refTechnicalName, StringComparison.OrdinalIgnoreCase));
        // A name match alone is enough here. The field comes back whatever its kind or source
        // column. Callers that care about the source column have to check it before calling.
        if (existingRef is not null)
        {
            return (root, existingRef.Id);
        }

        // Reuse a SourceField by name if one already exists on the Source —
        // otherwise we would duplicate a SourceField per reference that happens
        // to share the same source column name across facts/dimensions.
        var existingSource = root.GetFieldsOf(sourceId)
            .FirstOrDefault(sf => sf.TechnicalName.Equals(sourceFieldName, StringComparison.OrdinalIgnoreCase));
        FieldId sourceFieldId;
        if (existingSource is not null)
        {
            sourceFieldId = existingSource.Id;
        }
        else
        {
            // New source fields start as String. SetFieldType later overwrites this together with
            // the reference field.
            var (newRoot, srcField) = root.AddSourceField(
                name: sourceFieldName,
                technicalName: sourceFieldName,
                description: "",
                source: sourceId,
                dataType: DataType.String);
            // The updated root has to be carried forward, or AddReferenceField would not see the
            // new source field.
            root = newRoot;
            sourceFieldId = srcField.Id;
        }

        var (updatedRoot, refField) = root.AddReferenceField(
            name: refDisplayName,
            technicalName: refTechnicalName,
            description: description,
            table: tableId,
            sourceField: sourceFieldId);
        return (updatedRoot, refField.Id);
    }

    /// <summary>
    /// Find-or-create that records each resulting reference field in
    /// <paramref name="declaredFieldIds"/>.
    /// </summary>
    /// <remarks>
    /// An undeclared reference field with the same name but a different source
    /// column is renamed with a suffix and a
    /// <see cref="MetricViewDiagnostics.FieldCollisionRename"/> diagnostic is emitted.
    /// An undeclared reference field with the same name and source column is reused,
    /// taking over the caller's display name and description where it has none.
    /// </remarks>
    internal static (Root, FieldId) EnsureDeclared(Root root, SourceId sourceId, ITableId tableId,
        string refTechnicalName, string refDisplayName, string description, string sourceFieldName,
        HashSet<FieldId> declaredFieldIds, List<DiagnosticMessage> diagnostics)
    {
        var preExisting = root.GetFieldsOf(tableId)
            .FirstOrDefault(f => f.TechnicalName.Equals(refTechnicalName, StringComparison.OrdinalIgnoreCase)) as ReferenceField;

        // Only fields not yet declared in this run get renamed. A declared field with this name is
        // left alone, and EnsurePair then returns it by name.
        if (preExisting is not null && !declaredFieldIds.Contains(preExisting.Id))
        {
            var preSrc = root.HasField(preExisting.SourceFieldId)
                ? root.GetField(preExisting.SourceFieldId) as SourceField
                : null;

            if (preSrc is not null
                && !preSrc.TechnicalName.Equals(sourceFieldName, StringComparison.OrdinalIgnoreCase))
            {
                // Same reference name but a different source column: rename the
                // existing field with a `<name>_<name>` suffix so both remain
                // distinguishable, and report the rename.
                var renamedName = ComputeDedupSuffixName(root, tableId, refTechnicalName);
                // The rename happens before EnsurePair, so its name lookup misses and a fresh pair
                // is created under the original name. Name and TechnicalName both take the
                // suffixed value.
                root = root.UpdateField<ReferenceField>(preExisting.Id,
                    x => x with { TechnicalName = renamedName, Name = renamedName });
                diagnostics.Add(MetricViewDiagnostics.FieldCollisionRename(refTechnicalName, renamedName));
            }
        }

        var pair = EnsurePair(root, sourceId, tableId, refTechnicalName, refDisplayName, description, sourceFieldName);
        root = pair.Item1;
        var refId = pair.Item2;

        // Here target is either the surviving pre-existing field, which has the same source
        // column, or one just created. A newly created field is not yet in declaredFieldIds
        // either.
        var target = root.GetField(refId) as ReferenceField;
        if (target is not null && !declaredFieldIds.Contains(target.Id))
        {
            var targetSrc = root.HasField(target.SourceFieldId)
                ? root.GetField(target.SourceFieldId) as SourceField
                : null;

            if (targetSrc is not null
                && targetSrc.TechnicalName.Equals(sourceFieldName, StringComparison.OrdinalIgnoreCase))
            {
                // Apply the caller's display name / description only where the
                // existing ref has none of its own. Never overwrite an explicit value.
                if (!string.IsNullOrEmpty(refDisplayName) && target.Name == target.TechnicalName)
                {
                    root = root.UpdateField<ReferenceField>(target.Id,
                        x => x with { Name = refDisplayName });
                }

                if (!string.IsNullOrEmpty(description) && string.IsNullOrEmpty(target.Description))
                {
                    root = root.UpdateField<ReferenceField>(target.Id,
                        x => x with { Description = description });
                }
            }
        }

        // Only reference fields are recorded as declared. A field of another kind found by name is
        // returned but not marked.
        if (root.GetField(refId) is ReferenceField)
        {
            declaredFieldIds.Add(refId);
        }
        return (root, refId);
    }

    /// <summary>
    /// Appends <c>_originalName</c> repeatedly until the name is free on the table.
    /// </summary>
    private static string ComputeDedupSuffixName(Root root, ITableId tableId, string originalName)
    {
        // For example, "id" becomes "id_id", then "id_id_id" if that is also taken. The check
        // ignores case.
        var candidate = $"{originalName}_{originalName}";
        while (root.GetFieldsOf(tableId).Any(f =>
            f.TechnicalName.Equals(candidate, StringComparison.OrdinalIgnoreCase)))
        {
            candidate = $"{candidate}_{originalName}";
        }
        return candidate;
    }

    /// <summary>
    /// Find-or-create for an upstream reference field. Parallels <see cref="EnsurePair"/>,
    /// but when a declared ref with the target name points at a different source
    /// column, an undeclared ref on the table that points at the right source
    /// column is reused instead.
    /// </summary>
    internal static (Root, FieldId) EnsureUpstream(Root root, SourceId sourceId, ITableId tableId,
        string refTechnicalName, string sourceFieldName, HashSet<FieldId> declaredFieldIds)
    {
        // Pre-existing ref with the target name? Check collision branch first.
        var preExisting = root.GetFieldsOf(tableId)
            .FirstOrDefault(f => f.TechnicalName.Equals(refTechnicalName, StringComparison.OrdinalIgnoreCase)) as ReferenceField;

        // The alternative search only runs when the same-named ref was already declared in this
        // run. An undeclared one goes straight to EnsurePair.
        if (preExisting is not null && declaredFieldIds.Contains(preExisting.Id))
        {
            var preSource = root.HasField(preExisting.SourceFieldId)
                ? root.GetField(preExisting.SourceFieldId) as SourceField
                : null;

            // A ref whose source field is missing or not a SourceField counts as pointing
            // elsewhere.
            if (preSource is null
                || !preSource.TechnicalName.Equals(sourceFieldName, StringComparison.OrdinalIgnoreCase))
            {
                // A ref by *this* name was declared but points elsewhere. Reuse any
                // undeclared ref on this table that already points at the right
                // source column.
                var alt = root.GetFieldsOf(tableId)
                    .OfType<ReferenceField>()
                    .Where(f => !declaredFieldIds.Contains(f.Id))
                    .FirstOrDefault(f =>
                    {
                        var s = root.HasField(f.SourceFieldId) ? root.GetField(f.SourceFieldId) as SourceField : null;
                        return s is not null && s.TechnicalName.Equals(sourceFieldName, StringComparison.OrdinalIgnoreCase);
                    });

                // If there is no alternative, EnsurePair matches the declared ref by name and
                // returns it.
                if (alt is not null)
                {
                    return (root, alt.Id);
                }
            }
        }

        // No collision or no reuse candidate — delegate to EnsurePair, which reuses
        // by name or creates a fresh SourceField + ReferenceField pair.
        var (r, refId) = EnsurePair(root, sourceId, tableId, refTechnicalName, refDisplayName: "", description: "", sourceFieldName);
        root = r;
        return (root, refId);
    }

    /// <summary>
    /// Resolve a table-qualified column reference to a <see cref="FieldId"/>.
    ///
    /// <para><b>Lookup order.</b></para>
    /// <list type="number">
    ///   <item>When <paramref name="resolvedRef"/>.<c>Table</c> is the reserved
    ///   <c>source</c> keyword: delegates to <see cref="EnsureUpstream"/> against
    ///   the fact's source.</item>
    ///   <item>Otherwise the dimension whose name equals the ref's table:
    ///   delegates to <see cref="EnsureUpstream"/> against that dimension.</item>
    ///   <item>Otherwise reuses or creates a derived field on the fact named
    ///   <c>Table.Column</c> and reports an unresolved reference.</item>
    /// </list>
    /// </summary>
    internal static (Root, FieldId) ResolveUpstreamRef(Root root, FactId factId, SourceId factSourceId,
        ExpressionAnalysis.ResolvedColumn resolvedRef, HashSet<FieldId> declaredFieldIds, List<DiagnosticMessage> diagnostics)
    {
        // This check runs before the dimension lookup, so a dimension named "source" is never
        // reached this way.
        if (resolvedRef.Table.Equals("source", StringComparison.OrdinalIgnoreCase))
        {
            // The reference field and its source field both take the column name.
            return EnsureUpstream(root, factSourceId, factId, resolvedRef.ColumnName, resolvedRef.ColumnName, declaredFieldIds);
        }

        // The first dimension wins, matched by case-insensitive name.
        var matchedDim = root.Dimensions
            .FirstOrDefault(d => d.Name.Equals(resolvedRef.Table, StringComparison.OrdinalIgnoreCase));

        if (matchedDim is not null)
        {
            return EnsureUpstream(root, matchedDim.SourceId, matchedDim.Id, resolvedRef.ColumnName, resolvedRef.ColumnName, declaredFieldIds);
        }

        // Last resort: a derived field on the fact carrying the Table.Column text.
        var fallbackName = $"{resolvedRef.Table}.{resolvedRef.ColumnName}";

        // If a matching field already exists on the fact (e.g. from a prior mapper),
        // reuse it. Otherwise create a fresh DerivedField.
        var existingRef = root.GetFieldsOf(factId)
            .FirstOrDefault(f => f.Name.Equals(fallbackName, StringComparison.OrdinalIgnoreCase));

        // This matches on Name, not TechnicalName. A reused field triggers no diagnostic, so the
        // unresolved warning appears only when the field is created.
        if (existingRef is not null)
        {
            return (root, existingRef.Id);
        }

        diagnostics.Add(MetricViewDiagnostics.UnresolvedDimensionReference(resolvedRef.Table, resolvedRef.ColumnName));

        // For table "orders" and column "amount", the field and its Databricks expression are both
        // "orders.amount".
        var (newRoot, derivedField) = root.AddDerivedField(
            name: fallbackName,
            technicalName: fallbackName,
            description: "",
            table: factId,
            dataType: DataType.String,
            expression: System.Collections.Immutable.ImmutableDictionary<string, string>.Empty.Add("Databricks", fallbackName));
        return (newRoot, derivedField.Id);
    }

    /// <summary>Set dataType on the underlying field, preserving its id.</summary>
    internal static Root SetFieldType(Root root, FieldId fieldId, DataType dataType)
    {
        // An unknown id is ignored and the root comes back unchanged.
        if (!root.HasField(fieldId))
        {
            return root;
        }
        switch (root.GetField(fieldId))
        {
            case ReferenceField rf:
                // The type is also written to the backing SourceField. EnsurePair shares source
                // fields by name, so other refs over that source column see the change at source
                // level.
                return root
                    .UpdateField<ReferenceField>(rf.Id, x => x with { DataType = dataType })
                    .UpdateField<SourceField>(rf.SourceFieldId, x => x with { DataType = dataType });
            case DerivedField df:
                return root.UpdateField<DerivedField>(df.Id, x => x with { DataType = dataType });
            // Any other field kind is left untyped here.
            default:
                return root;
        }
    }

    /// <summary>Set format on the underlying field, preserving its id.</summary>
    internal static Root SetFormat(Root root, FieldId fieldId, string format)
    {
        if (!root.HasField(fieldId))
        {
            return root;
        }
        // Unlike SetFieldType, this leaves the backing SourceField's format untouched.
        return root.GetField(fieldId) switch
        {
            ReferenceField rf => root.UpdateField<ReferenceField>(rf.Id, x => x with { Format = format }),
            DerivedField df => root.UpdateField<DerivedField>(df.Id, x => x with { Format = format }),
            _ => root
        };
    }
}
