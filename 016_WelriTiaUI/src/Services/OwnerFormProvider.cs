using System.Windows.Forms;

namespace WelriTia.UI.Services;

/// <summary>The form that dialogs opened by services are owned by: the main form.</summary>
internal class OwnerFormProvider : IOwnerFormProvider
{
    public Form OwnerForm => Main.Singleton;
}
