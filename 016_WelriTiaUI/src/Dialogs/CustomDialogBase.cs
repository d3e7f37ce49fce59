using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;

namespace WelriTia.UI.Dialogs
{
    /// <summary>
    /// The content of a dialog: a user control that a dialog form hosts with its OK and Cancel
    /// buttons. The content says whether its input is valid (IsValid, from its validation rules
    /// unless it sets the value itself) and raises ValidationChanged through OnValidation, also after
    /// each check its validation provider runs, so the form can enable OK.
    /// </summary>
    public class CustomDialogBase : XtraUserControl
    {
        protected DXValidationProvider validationProvider = new DXValidationProvider();
        private bool? isValid;
        private bool passingValidation;

        public CustomDialogBase()
        {
            validationProvider.ValidationSucceeded += OnProviderValidation;
            validationProvider.ValidationFailed += OnProviderValidation;
        }

        private void OnProviderValidation(object sender, EventArgs e)
        {
            // the form reads IsValid, which runs the provider's checks again: those are not passed on
            if (passingValidation) return;
            passingValidation = true;
            try { OnValidation(); }
            finally { passingValidation = false; }
        }

        /// <summary>Raised by OnValidation: IsValid may have changed.</summary>
        public event EventHandler ValidationChanged;

        /// <summary>The form that shows the dialog, once it is shown.</summary>
        public XtraBaseForm Form { get; private set; }

        public virtual bool IsValid
        {
            get => isValid ?? validationProvider.Validate();
            protected set
            {
                // a dialog that sets its validity itself tells the form too, so OK follows it
                isValid = value;
                ValidationChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected virtual void OnValidation() => ValidationChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>Called by the form once it shows the dialog.</summary>
        public virtual void Shown(XtraBaseForm form)
        {
            Form = form;
            OnValidation();
        }
    }
}
