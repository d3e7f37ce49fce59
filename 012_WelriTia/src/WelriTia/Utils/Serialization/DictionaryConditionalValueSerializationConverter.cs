using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelriTia.Utils.Serialization
{
    /// <summary>
    /// Dictionary value serialization converter that evaluates a specific Ignore property in order to determine if a given key/value
    /// should be ignored when serializing the dictionary.
    /// </summary>
    /// <typeparam name="TKey">The Key of the dictionary to be converted.</typeparam>
    /// <typeparam name="TValue">The value of the dictionary to be converted. Must be an object that implements IDictionaryConditionalValueSerializable.</typeparam>
    public class DictionaryConditionalValueSerializationConverter<TKey, TValue> : JsonConverter<IDictionary<TKey, TValue>> where TValue : IDictionaryConditionalValueSerializable
    {

        public override IDictionary<TKey, TValue> ReadJson(JsonReader reader, Type objectType, IDictionary<TKey, TValue> existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Reading applies no filtering; entries left out when saving are simply absent when
            // loading. The dictionary keeps the key comparer of the one it replaces.
            var read = serializer.Deserialize<IDictionary<TKey, TValue>>(reader);
            return read != null && existingValue is Dictionary<TKey, TValue> existing ? new Dictionary<TKey, TValue>(read, existing.Comparer) : read;
        }

        public override void WriteJson(JsonWriter writer, IDictionary<TKey, TValue> value, JsonSerializer serializer)
        {
            // Entries whose value has Ignore set are dropped from a copied dictionary; the
            // caller's dictionary is left unchanged. A null value throws here when Ignore is read.
            serializer.Serialize(writer, value.Where(kvp => !kvp.Value.Ignore).ToDictionary(kvp => kvp.Key, kvp => kvp.Value));
        }
    }

    /// <summary>
    /// Indicates that an element is capable of being evaluated in a Dictionary Serializable converter.
    /// </summary>
    public interface IDictionaryConditionalValueSerializable
    {
        /// <summary>
        /// When true, the entry holding this value is left out of the serialized dictionary.
        /// </summary>
        bool Ignore { get; }
    }
}
