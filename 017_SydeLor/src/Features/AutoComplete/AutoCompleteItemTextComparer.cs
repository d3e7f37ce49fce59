/*
 * Lets autocomplete items be deduplicated by what they insert. Two items match when their
 * ReplaceText is equal under string.Equals (ordinal, case-sensitive) and their ItemType is the
 * same, and the hash combines those same two fields.
 */
using System;
using System.Collections.Generic;

namespace SydeLor.Features.AutoComplete {
    public class AutoCompleteItemTextComparer : IEqualityComparer<AutoCompleteItem>
    {
        public static AutoCompleteItemTextComparer Instance { get; } = new AutoCompleteItemTextComparer();

        public bool Equals(AutoCompleteItem x, AutoCompleteItem y) => 
            x.ReplaceText.Equals(y.ReplaceText) && x.ItemType == y.ItemType;

        public int GetHashCode(AutoCompleteItem obj) => 
            HashCode.Combine(obj.ReplaceText, obj.ItemType);

    }
}
