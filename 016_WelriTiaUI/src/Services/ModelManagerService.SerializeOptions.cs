using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraLayout;
using WelriTia.Shared.Services;
using WelriTia.UI.Dialogs;
using WelriTia.UI.DxExtensions;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Services
{
    internal partial class ModelManagerService
    {
        /// <summary>
        /// Shows the serialization settings of a model saved as a folder (the TMDL options and, with
        /// per-object files, the serialization depth; or the JSON folder's levels); with OK, changed
        /// settings become the model's and are used by the next save. True when they changed.
        /// </summary>
        public bool ShowSerializeOptions()
        {
            if (!CanShowSerializeOptions()) return false;
            var perObjectFiles = Program.DI<IFeatureSwitchService>()?.TmdlPerObjectFiles == true;
            var edit = ModelSerializeOptionsEdit.Begin(handler, ModelDiskMode, perObjectFiles, preferencesProvider.Current, null);

            var content = new CustomDialogBase { Size = new Size(640, edit.IsTmdl ? 300 + (edit.ShowsDepthToggle ? 240 : 0) : 420) };
            var layout = new LayoutControl { Dock = DockStyle.Fill, AllowCustomization = false, Name = "serializeOptions" };
            content.Controls.Add(layout);
            var fluent = FluentCreatorInstance.Start(layout, edit.Options);
            if (edit.IsTmdl)
            {
                fluent.AddTmdlSettingsSection(() => edit.TmdlOptions, v => edit.TmdlOptions = v,
                    extraRows: edit.ShowsDepthToggle ? SerializeOptionsSections.TmdlDepthSectionRows : 0);
                if (edit.ShowsDepthToggle)
                    fluent.AddTmdlDepthSection(() => edit.Levels, v => edit.Levels = v, () => edit.ApplyDepth, v => edit.ApplyDepth = v,
                        SerializeOptionsSections.TmdlSettingsRows);
            }
            else fluent.AddJsonFolderSection(edit.Options);
            fluent.Arrange();

            if (messageDialogService.ShowCustomDialog(Strings.SerializationSettingsTitle, content) != DialogResult.OK) return false;
            fluent.Apply();
            if (!edit.Apply()) return false;
            SetDirty(true);
            return true;
        }
    }
}
