/*
 * Wraps a fixed set of DevExpress and Windows API Code Pack file and folder dialogs behind
 * IFileDialogService, turning each user choice into a FileDialogResult that carries the chosen
 * path or Cancel = true. The constructor builds every dialog once, applying titles, filters and
 * default extensions through the two Apply extension overloads. The methods then reuse those
 * instances, so settings written by Open, SaveAs and SaveAsFolder stay on a dialog until a later
 * call overwrites them. Model saves choose among dialogs by their flags, and only the Code Pack
 * dialogs carry a reuse-settings checkbox, whose state is read back into ReuseSettings.
 */
using DevExpress.XtraEditors;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Dialogs.Controls;
using System.Windows.Forms;

namespace WelriTia.UI.Services
{
    public class FileDialogDxService : IFileDialogService
    {
        /// <summary>
        /// Two separate checkbox instances, one added to the Code Pack save dialog and one to the
        /// Code Pack folder picker, labelled alike and starting checked.
        /// </summary>
        private readonly CommonFileDialogCheckBox saveModelReuseSettingsFileDialogCheckbox;
        private readonly CommonFileDialogCheckBox saveModelReuseSettingsFolderDialogCheckbox;

        private readonly XtraSaveFileDialog saveModelFileDialog;
        /// <summary>
        /// Code Pack variant of the .bim save dialog, used instead of saveModelFileDialog when the
        /// caller asks for the reuse-settings checkbox.
        /// </summary>
        private readonly CommonSaveFileDialog saveModelFileDialogReuseSettings;
        private readonly XtraSaveFileDialog saveModelPbitFileDialog;

        private readonly XtraFolderBrowserDialog saveModelFolderDialog;
        /// <summary>
        /// A Code Pack open dialog in folder-picker mode, used in place of saveModelFolderDialog
        /// when the checkbox is wanted, since this dialog type can host it through Controls.
        /// </summary>
        private readonly CommonOpenFileDialog saveModelFolderDialogReuseSettings;

        private readonly XtraSaveFileDialog saveAnyFileDialog;

        private readonly XtraOpenFileDialog openModelFileDialog;
        private readonly XtraFolderBrowserDialog openModelFolderDialog;
        private readonly XtraOpenFileDialog openAnyFileDialog;

        public FileDialogDxService()
        {
            saveModelReuseSettingsFileDialogCheckbox = new CommonFileDialogCheckBox()
            {
                Text = "Use serialization settings from annotations",
                IsChecked = true
            };
            saveModelReuseSettingsFolderDialogCheckbox = new CommonFileDialogCheckBox()
            {
                Text = "Use serialization settings from annotations",
                IsChecked = true
            };

            saveModelFileDialog = new XtraSaveFileDialog();
            saveModelFileDialog.Apply(WelriTia.UI.Resources.Strings.SaveTabularModel, "Tabular Model files (*.bim)|*.bim|All files (*.*)|*.*", "bim");
            saveModelPbitFileDialog = new XtraSaveFileDialog();
            saveModelPbitFileDialog.Apply(WelriTia.UI.Resources.Strings.SavePbit, "Power BI Template (*.pbit)|*.pbit|Tabular Model files (*.bim)|*.bim|All files (*.*)|*.*", "pbit");
            saveModelFileDialogReuseSettings = new CommonSaveFileDialog();
            saveModelFileDialogReuseSettings.Apply(WelriTia.UI.Resources.Strings.SaveTabularModel, "Tabular Model files (*.bim)|*.bim|All files (*.*)|*.*", "bim");
            // Only this .bim dialog gets the checkbox; the plain .bim and .pbit save dialogs have
            // none, so their results never set ReuseSettings.
            saveModelFileDialogReuseSettings.Controls.Add(saveModelReuseSettingsFileDialogCheckbox);

            saveModelFolderDialog = new XtraFolderBrowserDialog();
            saveModelFolderDialogReuseSettings = new CommonOpenFileDialog()
            {
                IsFolderPicker = true
            };
            // Null filter and extension leave both unset, as the Apply overload skips null
            // arguments.
            saveModelFolderDialogReuseSettings.Apply(WelriTia.UI.Resources.Strings.SaveTabularModelFolder, null, null);
            saveModelFolderDialogReuseSettings.Controls.Add(saveModelReuseSettingsFolderDialogCheckbox);

            openModelFileDialog = new XtraOpenFileDialog();
            openModelFileDialog.Apply(WelriTia.UI.Resources.Strings.OpenTabularModel, "Tabular Model files (*.bim;*.pbit)|*.bim;*.pbit|Tabular Model folder (*.json)|*.json|All files (*.*)|*.*");

            openModelFolderDialog = new XtraFolderBrowserDialog()
            {
                Title = WelriTia.UI.Resources.Strings.OpenTabularModel
            };

            openAnyFileDialog = new XtraOpenFileDialog();
            openAnyFileDialog.Apply(WelriTia.UI.Resources.Strings.OpenFile, "DAX Query (*.dax;*.msdax)|*.dax;*.msdax|C# script (*.cs;*.csx)|*.cs;*.csx|WelriTia 3 DAX Script (*.te3daxs)|*.te3daxs|WelriTia 3 Model Diagram (*.te3diag)|*.te3diag|All files (*.*)|*.*");
            saveAnyFileDialog = new XtraSaveFileDialog();
            // Only the title is set here; SaveAs(string, ...) writes file name, filter and
            // extension on every call.
            saveAnyFileDialog.Apply(WelriTia.UI.Resources.Strings.SaveFile);
        }

        #region OpenModelFile
        public FileDialogResult OpenModelFile()
        {
            // Any result other than OK, such as closing the dialog, is reported as Cancel.
            if (openModelFileDialog.ShowDialog() == DialogResult.OK)
            {
                return new FileDialogResult
                {
                    Path = openModelFileDialog.FileName
                };
            } else return new FileDialogResult { Cancel = true };
        }
        #endregion

        public FileDialogResult OpenModelFolder()
        {
            if (openModelFolderDialog.ShowDialog() == DialogResult.OK)
            {
                return new FileDialogResult
                {
                    Path = openModelFolderDialog.SelectedPath
                };
            }
            else return new FileDialogResult { Cancel = true };
        }

        /// <summary>
        /// Overwrites the shared openAnyFileDialog's title, extension and filter on each call,
        /// replacing the constructor's filter for all later calls too; FilterIndex is returned so
        /// the caller can tell which filter entry was active.
        /// </summary>
        public FileDialogResult Open(string caption, string defaultExt, string filter)
        {
            openAnyFileDialog.Title = caption;
            openAnyFileDialog.DefaultExt = defaultExt;
            openAnyFileDialog.Filter = filter;

            if (openAnyFileDialog.ShowDialog() == DialogResult.OK)
            {
                return new FileDialogResult
                {
                    Path = openAnyFileDialog.FileName,
                    FilterIndex = openAnyFileDialog.FilterIndex
                };
            }
            else return new FileDialogResult { Cancel = true };
        }

        public FileDialogResult SaveAsFolder(bool showReuseSettingsCheckbox)
        {
            // Reset to checked before showing, so an untick from an earlier call does not carry
            // over.
            saveModelReuseSettingsFolderDialogCheckbox.IsChecked = true;
            if(showReuseSettingsCheckbox)
            {
                if (saveModelFolderDialogReuseSettings.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    return new FileDialogResult
                    {
                        Path = saveModelFolderDialogReuseSettings.FileName,
                        ReuseSettings = saveModelReuseSettingsFolderDialogCheckbox.IsChecked
                    };
                }
            } else
            {
                // Without the checkbox the DevExpress folder browser is used under the standard
                // folder caption, and ReuseSettings is left unset.
                return SaveAsFolder(WelriTia.UI.Resources.Strings.SaveTabularModelFolder);
            }
            // Reached only when the Code Pack picker returns something other than Ok.
            return new FileDialogResult { Cancel = true };
        }
        public FileDialogResult SaveAsFolder(string caption)
        {
            // The caption stays on the shared dialog until the next call sets it.
            saveModelFolderDialog.Title = caption;

            if (saveModelFolderDialog.ShowDialog() == DialogResult.OK)
            {
                return new FileDialogResult
                {
                    Path = saveModelFolderDialog.SelectedPath
                };
            }
            else return new FileDialogResult { Cancel = true };
        }

        public FileDialogResult SaveAs(bool allowPbit, bool showReuseSettingsCheckbox)
        {
            saveModelReuseSettingsFileDialogCheckbox.IsChecked = true;
            // No .pbit dialog with the checkbox exists here, so both flags true is rejected before
            // any dialog opens.
            if(allowPbit & showReuseSettingsCheckbox)
            {
                throw new System.NotSupportedException();
            }
            if (allowPbit)
            {
                if (saveModelPbitFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // SaveAsPbit is true only when FilterIndex is 1, which this code takes as the
                    // Power BI Template entry listed first in the dialog's filter; choosing the
                    // .bim or All files entry gives false.
                    return new FileDialogResult
                    {
                        Path = saveModelPbitFileDialog.FileName,
                        SaveAsPbit = saveModelPbitFileDialog.FilterIndex == 1
                    };
                }
            }
            else
            {
                if (showReuseSettingsCheckbox)
                {
                    if (saveModelFileDialogReuseSettings.ShowDialog() == CommonFileDialogResult.Ok)
                    {
                        return new FileDialogResult
                        {
                            Path = saveModelFileDialogReuseSettings.FileName,
                            ReuseSettings = saveModelReuseSettingsFileDialogCheckbox.IsChecked
                        };
                    }
                }
                else
                {
                    if (saveModelFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        return new FileDialogResult
                        {
                            Path = saveModelFileDialog.FileName
                        };
                    }
                }
            }
            // Every branch whose dialog was dismissed falls through to here.
            return new FileDialogResult { Cancel = true };
        }


        /// <summary>
        /// initialFileName is written on each call, so a name from the previous save does not
        /// linger unless passed again.
        /// </summary>
        public FileDialogResult SaveAs(string caption, string initialFileName, string defaultExt, string filter)
        {
            saveAnyFileDialog.Title = caption;
            saveAnyFileDialog.FileName = initialFileName;
            saveAnyFileDialog.Filter = filter;
            saveAnyFileDialog.DefaultExt = defaultExt;

            if (saveAnyFileDialog.ShowDialog() == DialogResult.OK)
            {
                return new FileDialogResult { Path = saveAnyFileDialog.FileName };
            }
            else return new FileDialogResult { Cancel = true };
        }
    }
    public static class XtraFileDialogExtensions
    {
        /// <summary>
        /// Sets the title and, only when given, the filter and default extension, then turns on
        /// path checking, name validation and automatic extension adding for the DevExpress dialog
        /// passed in.
        /// </summary>
        public static void Apply(this FileDialogBase dialog, string title, string filter = null, string defaultExt = null)
        {
            dialog.Title = title;
            if (filter != null) dialog.Filter = filter;
            if (defaultExt != null) dialog.DefaultExt = defaultExt;
            dialog.CheckPathExists = true;
            dialog.ValidateNames = true;
            dialog.AddExtension = true;
        }

        /// <summary>The same for the Code Pack dialogs: the "Name|pattern|Name|pattern" filter becomes their filter list.</summary>
        public static void Apply(this CommonFileDialog dialog, string title, string filter = null, string defaultExt = null)
        {
            dialog.Title = title;
            if (filter != null)
            {
                var parts = filter.Split('|');
                // Walks the parts in pairs as display name and pattern; the i + 1 bound drops an
                // unpaired trailing part. For "Tabular Model files (*.bim)|*.bim|All files
                // (*.*)|*.*" that is four parts and two filters.
                for (var i = 0; i + 1 < parts.Length; i += 2) dialog.Filters.Add(new CommonFileDialogFilter(parts[i], parts[i + 1]));
            }
            // Unlike the DevExpress overload, this sets no path, name or extension-adding options.
            if (defaultExt != null) dialog.DefaultExtension = defaultExt;
        }
    }
}
