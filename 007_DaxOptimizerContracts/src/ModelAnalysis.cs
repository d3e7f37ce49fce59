using Dax.Optimizer.Contracts.Serialization;
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Dax.Optimizer.Contracts
{
    public sealed class ModelAnalysis
    {
        /// <summary>
        /// All four members are required; a null argument throws ArgumentNullException, so a
        /// document lacking one of these properties cannot be loaded.
        /// </summary>
        [JsonConstructor]
        public ModelAnalysis(string version, Message[] messages, Rule[] rules, ObjectAnalysis[] objectAnalyses)
        {
            Version = version ?? throw new ArgumentNullException(nameof(version));
            Messages = messages ?? throw new ArgumentNullException(nameof(messages));
            Rules = rules ?? throw new ArgumentNullException(nameof(rules));
            ObjectAnalyses = objectAnalyses ?? throw new ArgumentNullException(nameof(objectAnalyses));
        }

        [JsonProperty("version")]
        public string Version { get; }

        [JsonProperty("messages")]
        public Message[] Messages { get; }

        [JsonProperty("rules")]
        public Rule[] Rules { get; }

        [JsonProperty("objectAnalyses")]
        public ObjectAnalysis[] ObjectAnalyses { get; }

        /// <summary>
        /// Mutates this instance in place. Messages go first, then each object analysis, which also
        /// rewrites its DAX text and offsets.
        /// </summary>
        public void Deobfuscate(Vpax.Obfuscator.Common.ObfuscationDictionary dictionary)
        {
            if (dictionary is null)
            {
                throw new ArgumentNullException(nameof(dictionary));
            }

            foreach (Message message in Messages)
            {
                message.Deobfuscate(dictionary);
            }

            foreach (ObjectAnalysis objectAnalysis in ObjectAnalyses)
            {
                objectAnalysis.Deobfuscate(dictionary);
            }
        }

        public void SerializeTo(string path, bool overwrite = false, bool indented = false)
        {
            // CreateNew makes the write fail with an IOException when the file exists, unless
            // overwrite is true.
            FileMode mode = overwrite ? FileMode.Create : FileMode.CreateNew;
            using (FileStream stream = File.Open(path, mode, FileAccess.Write))
            {
                // The using block owns the file stream, so the inner writer is allowed to close
                // it.
                SerializeTo(stream, indented, false);
            }
        }

        public void SerializeTo(Stream stream, bool indented = false, bool leaveOpen = false)
        {
            // Output starts with a UTF-8 byte order mark, and invalid UTF-16 in any string throws
            // rather than being replaced.
            UTF8Encoding encoding = new UTF8Encoding(encoderShouldEmitUTF8Identifier: true, throwOnInvalidBytes: true);
            // leaveOpen decides whether disposing the writer also closes the caller's stream.
            using (StreamWriter sw = new StreamWriter(stream, encoding, bufferSize: 1024, leaveOpen))
            using (JsonTextWriter jw = new JsonTextWriter(sw))
            {
                // Null properties are left out of the output.
                JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    Formatting = indented ? Formatting.Indented : Formatting.None,
                    ContractResolver = new ModelAnalysisContractResolver(),
                });

                serializer.Serialize(jw, this);
                // Pushes the JSON writer's buffer into the StreamWriter before both are disposed.
                jw.Flush();
            }
        }

        public static ModelAnalysis DeserializeFrom(string path)
        {
            using (FileStream stream = File.Open(path, FileMode.Open, FileAccess.Read))
            {
                return DeserializeFrom(stream);
            }
        }

        public static ModelAnalysis DeserializeFrom(ZipArchive archive)
        {
            // A null archive, or one without the entry, gives null rather than an exception.
            ZipArchiveEntry entry = archive?.GetEntry("DaxOptimizer.json");
            if (entry is null)
            {
                return null;
            }

            using (Stream entryStream = entry.Open())
            {
                return DeserializeFrom(entryStream);
            }
        }

        public static ModelAnalysis DeserializeFrom(Stream stream, bool leaveOpen = false)
        {
            // Reads UTF-8, or the encoding named by a byte order mark; leaveOpen again controls
            // closing of the caller's stream.
            using (StreamReader sr = new StreamReader(stream, System.Text.Encoding.UTF8, detectEncodingFromByteOrderMarks: true, bufferSize: 1024, leaveOpen))
            using (JsonTextReader jr = new JsonTextReader(sr))
            {
                // MaxDepth null removes the nesting limit, so deeply nested syntax trees can be
                // read; no contract resolver is set, so names come from the JsonProperty
                // attributes.
                JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
                {
                    MaxDepth = null,
                });

                return serializer.Deserialize<ModelAnalysis>(jr);
            }
        }
    }
}
