using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Scripting;
using WelriTia.Shared.Services;
using WelriTia.UI.Dialogs;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// The user's C# macros: kept in MacroActions.json, compiled together into the macro module, and
    /// offered as menu and context-menu items through the macro action creator. A script document
    /// saves into a macro, or is saved as a new one (name, tooltip, contexts and enabled condition
    /// asked for in the save macro dialog).
    /// </summary>
    internal interface IMacrosService
    {
        MacrosServiceStatus Status { get; }
        /// <summary>False while the macros are not loaded, or when a policy disables them.</summary>
        bool MacrosEnabled { get; }
        IReadOnlyList<MacroJson> Macros { get; }
        MacroJson GetMacro(int id);
        /// <summary>Loads and compiles the macros and creates their items.</summary>
        Task LoadAsync(IMacroActionCreator creator);
        /// <summary>Asks for the new macro's properties; returns its id, or -1 when cancelled.</summary>
        int SaveAsNewMacro(string code);
        /// <summary>
        /// Saves the code into the macro with the id. With <paramref name="codeOnly"/> its properties
        /// stay; otherwise they are asked for (the id may change when the macro no longer exists).
        /// </summary>
        bool SaveMacro(string code, ref int id, bool codeOnly);
    }

    internal class MacrosService : IMacrosService
    {
        private readonly IMacroJsonLoader loader;
        private readonly IScriptEngine scriptEngine;
        private readonly IPolicies policies;
        private List<MacroJson> macros = new List<MacroJson>();
        private IMacroActionCreator creator;

        public MacrosService(IMacroJsonLoader loader, IScriptEngine scriptEngine, IPolicies policies)
        {
            this.loader = loader;
            this.scriptEngine = scriptEngine;
            this.policies = policies;
        }

        public MacrosServiceStatus Status { get; private set; } = MacrosServiceStatus.Initializing;
        public bool MacrosEnabled => Status == MacrosServiceStatus.Ready && !policies.DisableMacros;
        public IReadOnlyList<MacroJson> Macros => macros;
        public MacroJson GetMacro(int id) => macros.FirstOrDefault(m => m.Id == id);

        /// <summary>Shows the macro's properties for editing; false when cancelled.</summary>
        internal Func<MacroJson, bool> EditProperties { get; set; } = ShowSaveMacroDialog;

        public async Task LoadAsync(IMacroActionCreator creator)
        {
            this.creator = creator;
            try
            {
                macros = await loader.LoadFromJsonAsync();
                await CompileAsync();
                Status = MacrosServiceStatus.Ready;
            }
            catch (Exception)
            {
                Status = MacrosServiceStatus.Failed;
                throw;
            }
        }

        public int SaveAsNewMacro(string code)
        {
            var macro = new MacroJson { Id = macros.Count == 0 ? 1 : macros.Max(m => m.Id) + 1, Name = Resources.Strings.NewMacroName, Execute = code, Enabled = "", ValidContexts = Context.Model };
            if (!EditProperties(macro)) return -1;
            macros.Add(macro);
            Save();
            return macro.Id;
        }

        public bool SaveMacro(string code, ref int id, bool codeOnly)
        {
            var existing = GetMacro(id);
            if (existing == null)
            {
                id = SaveAsNewMacro(code);
                return id != -1;
            }
            var edited = new MacroJson { Id = existing.Id, Name = existing.Name, Tooltip = existing.Tooltip, Enabled = existing.Enabled, ValidContexts = existing.ValidContexts, Execute = code };
            if (!codeOnly && !EditProperties(edited)) return false;
            macros[macros.IndexOf(existing)] = edited;
            Save();
            return true;
        }

        private void Save()
        {
            loader.SaveToJson(macros);
            // The macro items are built again from the saved macros.
            _ = CompileAsync();
        }

        private async Task CompileAsync()
        {
            if (creator == null) return;
            await scriptEngine.CompileMacroActionsAsync(macros);
            scriptEngine.AddMacroActions?.Invoke(creator);
            creator.RemoveUnassignedMacroItems();
        }

        private static bool ShowSaveMacroDialog(MacroJson macro)
        {
            using var dialog = new SaveMacroDialog { ActionName = macro.Name, ActionTooltip = macro.Tooltip, ActionEnabled = macro.Enabled, ActionContext = macro.ValidContexts, Dock = DockStyle.Fill };
            using var form = new XtraBaseForm { Text = Resources.Strings.SaveMacroTitle, StartPosition = FormStartPosition.CenterParent, Size = new System.Drawing.Size(520, 420) };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel });
            buttons.Controls.Add(ok);
            form.Controls.Add(dialog);
            form.Controls.Add(buttons);
            form.AcceptButton = ok;
            dialog.ValidationChanged += (s, e) => ok.Enabled = dialog.IsValid;
            form.Shown += (s, e) => dialog.Shown(form);
            if (form.ShowDialog() != DialogResult.OK) return false;
            macro.Name = dialog.ActionName;
            macro.Tooltip = dialog.ActionTooltip;
            macro.Enabled = dialog.ActionEnabled;
            macro.ValidContexts = dialog.ActionContext;
            return true;
        }
    }
}
