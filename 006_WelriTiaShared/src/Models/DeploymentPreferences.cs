namespace WelriTia.Shared.Models
{
    /// <summary>
    /// What a deployment writes to the target database: the choices of the deployment wizard.
    /// </summary>
    internal class DeploymentPreferences
    {
        public bool DeployModel { get; set; } = true;
        public bool DeployDataSources { get; set; }
        public bool DeployPartitions { get; set; }
        public bool DeployRefreshPolicyPartitions { get; set; }
        public bool DeploySharedExpressions { get; set; }
        public bool DeployRoles { get; set; } = true;
        public bool DeployRoleMembers { get; set; }
        public bool DeployLinguisticMetadata { get; set; }
    }

    /// <summary>
    /// The paths of a save that exceed the Windows path limit: how many, and the longest one.
    /// </summary>
    internal sealed record LongPathReport(int Count, string Longest);
}
