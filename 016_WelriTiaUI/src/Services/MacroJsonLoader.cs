/*
 * Loads the macro list from one JSON file and writes the whole list back to it, indented; the path
 * is fixed when the loader is built, so one instance always reads and writes the same file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WelriTia.Shared.Scripting;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Reads and writes the user's macros in MacroActions.json (<see cref="ScriptEngine.MacroActionsJsonPath"/>):
    /// a JSON array of <see cref="MacroJson"/>. A missing file means no macros.
    /// </summary>
    internal class MacroJsonLoader : IMacroJsonLoader
    {
        private readonly string path;

        public MacroJsonLoader() : this(ScriptEngine.MacroActionsJsonPath) { }
        internal MacroJsonLoader(string path) => this.path = path;

        public async Task<List<MacroJson>> LoadFromJsonAsync()
        {
            if (!File.Exists(path)) return new List<MacroJson>();
            string json;
            using (var reader = new StreamReader(path))
                json = await reader.ReadToEndAsync().ConfigureAwait(false);
            // A file holding just null gives a null list, so an empty list is returned then too.
            return JsonConvert.DeserializeObject<List<MacroJson>>(json) ?? new List<MacroJson>();
        }

        public void SaveToJson(IEnumerable<MacroJson> macros)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The file is overwritten in full, so the caller must pass every macro, not only
            // changed ones.
            File.WriteAllText(path, JsonConvert.SerializeObject(macros.ToList(), Formatting.Indented));
        }
    }
}
