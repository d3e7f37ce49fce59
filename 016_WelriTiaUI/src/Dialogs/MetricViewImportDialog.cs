/*
 * Collects a YAML file path and two connection fields, then keeps IsValid in step with them. Each
 * field's check comes from Logic, wrapped in a FieldValidationRule and registered with
 * validationProvider. Any edit, including a path chosen through Browse, revalidates every field.
 * IsValid starts false and holds the latest result.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.DXErrorProvider;
using WelriTia.UI.Services;
using WelriTia.UI.Services.MetricViewImportService;

namespace WelriTia.UI.Dialogs;

public sealed partial class MetricViewImportDialog : CustomDialogBase
{
    private static readonly string SelectYamlFileCaption = Resources.Strings.MetricViewImportDialog_SelectYamlFileCaption_Select_MetricView_YAML_File;
    private static readonly string YamlFileFilter = Resources.Strings.MetricViewImportDialog_YamlFileFilter_YAML_Files;

    private readonly IFileDialogService _fileDialogs;

    /// <summary>
    /// Wires a <see cref="Logic"/> validator into the dialog's <see cref="DXValidationProvider"/>.
    /// </summary>
    private sealed class FieldValidationRule : ValidationRule
    {
        private readonly Func<string?, (bool IsValid, string? ErrorText)> _validator;

        public FieldValidationRule(Func<string?, (bool IsValid, string? ErrorText)> validator)
        {
            _validator = validator;
            ErrorType = ErrorType.Default;
        }

        /// <summary>
        /// ErrorText changes only on failure, so the last message stays until the next failed
        /// check. A null value reaches the validator as null, not as an empty string.
        /// </summary>
        public override bool Validate(Control control, object? value)
        {
            var (isValid, errorText) = _validator(value?.ToString());
            if (!isValid)
                ErrorText = errorText;
            return isValid;
        }
    }

    public MetricViewImportDialog()
    {
        InitializeComponent();
        _fileDialogs = Program.DI<IFileDialogService>();

        // Leaving a control does not trigger WinForms focus validation. Checks run only from
        // OnFieldValueChanged.
        btnBrowse.CausesValidation = false;
        txtYamlPath.CausesValidation = false;
        txtDatabricksHostName.CausesValidation = false;
        txtDatabricksHttpPath.CausesValidation = false;

        validationProvider.SetValidationRule(txtYamlPath, new FieldValidationRule(Logic.ValidateYamlPath));
        validationProvider.SetValidationRule(txtDatabricksHostName, new FieldValidationRule(Logic.ValidateHostName));
        validationProvider.SetValidationRule(txtDatabricksHttpPath, new FieldValidationRule(Logic.ValidateHttpPath));

        txtYamlPath.EditValueChanged += OnFieldValueChanged;
        txtDatabricksHostName.EditValueChanged += OnFieldValueChanged;
        txtDatabricksHttpPath.EditValueChanged += OnFieldValueChanged;

        // Starts false so the dialog is invalid until the first edit runs the rules.
        IsValid = false;
    }

    public string YamlPath
    {
        get => txtYamlPath.Text;
        set => txtYamlPath.Text = value;
    }

    public string DatabricksHostName
    {
        get => txtDatabricksHostName.Text;
        set => txtDatabricksHostName.Text = value;
    }

    public string DatabricksHttpPath
    {
        get => txtDatabricksHttpPath.Text;
        set => txtDatabricksHttpPath.Text = value;
    }

    private void btnBrowse_Click(object? sender, EventArgs e)
    {
        var result = _fileDialogs.Open(SelectYamlFileCaption, "yaml", YamlFileFilter);
        // A cancelled dialog leaves the current path unchanged.
        if (result.Cancel) return;

        // Setting Text raises EditValueChanged, so the chosen path is validated at once.
        txtYamlPath.Text = result.Path;
    }

    private void OnFieldValueChanged(object? sender, EventArgs e)
    {
        // Validate runs the rules of all three fields, not just the one edited, and is true only
        // when every rule passes.
        IsValid = validationProvider.Validate();
    }
}
