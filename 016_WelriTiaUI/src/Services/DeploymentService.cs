namespace WelriTia.UI.Services;

using System;
using WelriTia.Shared.Services;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Resources;

/// <summary>
/// Deploys the open model through the deployment wizard: a cancelled wizard deploys nothing, a
/// finished one deploys with the deployer and reports the outcome (a failure with its message).
/// </summary>
internal class DeploymentService : IDeploymentService
{
    private readonly IConnectionPromptService connectionPromptService;
    private readonly IMessageDialogService messageDialogService;
    private readonly ITabularDeployer deployer;

    public DeploymentService(IConnectionPromptService connectionPromptService, IMessageDialogService messageDialogService, ITabularDeployer deployer)
    {
        this.connectionPromptService = connectionPromptService;
        this.messageDialogService = messageDialogService;
        this.deployer = deployer;
    }

    public void Deploy(IModelManagerService modelManager)
    {
        var database = modelManager.ModelHandler.Database;
        using var wizard = new DeploymentWizard(connectionPromptService, messageDialogService, database.Name);
        if (wizard.ShowDialog(Form.ActiveForm) != DialogResult.OK) return;
        try
        {
            messageDialogService.WaitAction(() => deployer.Deploy(database, wizard.ConnectionString, wizard.DatabaseName, wizard.Options), "Deploy", Strings.DeployingMessage);
        }
        catch (Exception ex)
        {
            // The wait action has passed the exception to telemetry; the user is told here.
            messageDialogService.ShowError(Strings.DeploymentErrorTitle, Strings.DeploymentFailedMessage + Environment.NewLine + Environment.NewLine + ex.Message);
            return;
        }
        messageDialogService.ShowInformation(Strings.ModelDeployment, Strings.DeploymentSucceededMessage);
    }
}
