/*
 * Turns cached dependency data for a DAX expression into references between wrapper objects. Each
 * lookup first asks DaxDependencyHelper for the cached semantics of one object and expression
 * property. If none are cached, it returns an empty result or false. Otherwise it reads the
 * References map, whose keys are engine objects and whose values are collections of DaxLink. Keys
 * become wrapper objects through ToDaxObject and the handler, and links become ObjectReference
 * values tagged with the property through the Convert overloads.
 */
using Dax.Analyzer;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text;
using TOMMD = Microsoft.AnalysisServices.Tabular.MetadataObject;
using MetadataObject = Microsoft.AnalysisServices.Tabular.MetadataObject;

namespace WelriTia.TOMWrapper.Utils
{
    /// <summary>
    /// This internal class exposes methods designed to simplify the use of DaxLink objects.
    /// Exposed the methods as extensions methods but within an obviously named static class
    /// avoids ambiguity with similarly named DaxDependantObject methods. Also sequesters
    /// internal use on only the places where it should be used to preserve engine abstraction.
    /// </summary>
    internal static class DaxLinkExtension
    {
        public static bool TryGetValue(this IDaxDependantObject obj, ExpressionProperty property, IDaxObject targetObject, out List<ObjectReference> objectRefs)
        {
            // objectRefs stays null and false is returned when no semantics are cached or the
            // target's metadata object is not a key; otherwise the converted links are copied into
            // a new list.
            objectRefs = null;
            var s = DaxDependencyHelper.GetCachedSemantics(obj, property);
            if (s != null && s.References.TryGetValue(targetObject.GetMetadataObject(), out var links))
            {
                objectRefs = links.Convert(property).ToList();
                return true;
            }

            return false;
        }

        public static IEnumerable<KeyValuePair<IDaxObject, IImmutableList<ObjectReference>>> GetKeyValuePairs(this IDaxDependantObject obj, ExpressionProperty property, TabularModelHandler handler)
        {
            var s = DaxDependencyHelper.GetCachedSemantics(obj, property);
            // Conversion is deferred, so keys and links are converted only as the caller
            // enumerates, and each pair's links are collected into an immutable list at that
            // point.
            return s?.References.Select(kvp => new KeyValuePair<IDaxObject, IImmutableList<ObjectReference>>(ToDaxObject(kvp.Key, handler), kvp.Value.Convert(property).ToImmutableList()))
                ?? Enumerable.Empty<KeyValuePair<IDaxObject, IImmutableList<ObjectReference>>>();
        }

        public static IEnumerable<ObjectReference> GetRefs(this IDaxDependantObject obj, ExpressionProperty property, IDaxObject targetObject)
        {
            var s = DaxDependencyHelper.GetCachedSemantics(obj, property);
            // Unlike TryGetValue, this does not tell a missing key apart from missing semantics,
            // because both give an empty sequence.
            return s != null && s.References.TryGetValue(targetObject.GetMetadataObject(), out var links) ? links.Convert(property) : Enumerable.Empty<ObjectReference>();
        }

        public static IEnumerable<IDaxObject> GetKeys(this IDaxDependantObject obj, ExpressionProperty property, TabularModelHandler handler, bool directOnly = false)
        {
            var semantics = DaxDependencyHelper.GetCachedSemantics(obj, property);
            if (semantics == null)
                return Enumerable.Empty<IDaxObject>();

            // With directOnly, a key is kept only if at least one of its links is not marked
            // Indirect. For example, a key with one indirect and one direct link is kept, while a
            // key whose links are all indirect is dropped. In both branches, keys whose wrapper
            // lookup gives null are filtered out.
            if (directOnly)
                return semantics.References.Keys.Where(k => semantics.References[k].Any(lnk => !lnk.Indirect)).Select(k => ToDaxObject(k, handler)).Where(k => k is not null) ?? Enumerable.Empty<IDaxObject>();

            return semantics.References.Keys.Select(k => ToDaxObject(k, handler)).Where(k => k is not null) ?? Enumerable.Empty<IDaxObject>();

        }

        public static IDaxObject ToDaxObject(object obj, TabularModelHandler handler)
        {
            // A referencable object is resolved through the wrapper of its underlying object,
            // which is treated as a measure.
            if (obj is ReferencableObject refObj)
            {
                var m = handler.GetWrapperObject(refObj.Object) as Measure;
                if (m.KPI is not null)
                {
                    // KPI status, target and trend references map to the measure's KPI. Any other
                    // type, or a measure without a KPI, maps to the measure itself.
                    switch (refObj.Type)
                    {
                        case ReferencableObjectType.KpiStatus:
                        case ReferencableObjectType.KpiTarget:
                        case ReferencableObjectType.KpiTrend:
                            // This is a valid colored value reference:
                            return m.KPI;
                    }
                }

                return m;
            }
            else if (obj is TOMMD tomObj)
            {
                // The cast gives null when the wrapper is not an IDaxObject, and GetKeys drops
                // such results.
                return handler.GetWrapperObject(tomObj) as IDaxObject;
            }

            throw new ArgumentException($"{nameof(obj)} is not a TOM.{nameof(Microsoft.AnalysisServices.Tabular.MetadataObject)} or a ReferencableObject", nameof(obj));
        }

        public static IEnumerable<ObjectReference> Convert(this IEnumerable<DaxLink> links, ExpressionProperty property)
        {
            // A null link collection is treated as empty rather than throwing.
            if (links == null)
                return Enumerable.Empty<ObjectReference>();

            return links.Select(l => l.Convert(property));
        }

        public static ObjectReference Convert(this DaxLink link, ExpressionProperty property)
        {
            // The link's start and stop indexes become the reference's from and to, and the
            // property records which expression the reference belongs to.
            return new ObjectReference()
            {
                property = property,
                fullyQualified = link.FullyQualified,
                from = link.StartIndex,
                to = link.StopIndex
            };
        }
    }
}
