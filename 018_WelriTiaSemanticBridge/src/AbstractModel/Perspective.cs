/*
 * A named subset of model objects aimed at a target audience. The constructor copies the given
 * objects into a private list. Equality treats that list as unordered, comparing it with
 * CollectionEquality.SequenceEqualUnordered and hashing it with the matching unordered hash. Two
 * perspectives listing the same objects in a different order are therefore equal and hash alike.
 */
using System;
using System.Collections.Generic;
using WelriTia.SemanticBridge.AbstractModel.Interfaces;
using WelriTia.SemanticBridge.Util;

namespace WelriTia.SemanticBridge.AbstractModel
{
    public record Perspective : BaseModelObject, IAbstractModelVisitable
    {
        private readonly IList<IModelObject> _modelObjects;
        private readonly string _targetAudience;

        public Perspective(string name, string technicalName, string description, IEnumerable<IModelObject> modelObjects, string targetAudience) : base(name, technicalName, description)
        {
            // Copying means the perspective does not follow later changes to the caller's
            // collection, and a null modelObjects makes AddRange throw.
            var _list = new List<IModelObject>();
            _list.AddRange(modelObjects);
            _modelObjects = _list;
            _targetAudience = targetAudience;
        }

        /// <summary>
        /// Gets all objects in this perspective.
        /// </summary>
        /// <remarks>
        /// Since perspectives exist on a per-model basis, objects of the following subtypes can exist
        /// in a perspective: TabularModel, Table, Field (calculated column subtype), Measure, Hierarchy
        /// </remarks>
        public IList<IModelObject> ModelObjects => _modelObjects;

        public string TargetAudience => _targetAudience;

        public virtual bool Equals(Perspective other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            if (base.Equals(other) is false)
                return false;

            // String == is an ordinal, case-sensitive comparison, and a null audience equals only
            // another null.
            if (TargetAudience != other.TargetAudience) return false;
            if (CollectionEquality.SequenceEqualUnordered(ModelObjects, other.ModelObjects) is false) return false;

            return true;
        }

        public override int GetHashCode() => HashCode.Combine(HashCode.Combine(base.GetHashCode(), TargetAudience), CollectionEquality.GetUnorderedHashCode(ModelObjects));

        public TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor) => visitor.Visit(this);
    }
}
