namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Pre-configuration for connection configuration prompt : <see cref="EditConnection"/>.
    /// </summary>
    internal class ConnectionPromptConfiguration
    {
        /// <summary>
        /// A prompt built without an explicit reason is treated as a plain connection edit.
        /// </summary>
        public ConnectionPromptConfiguration(PromptReason promptReason = PromptReason.EditConnection)
        {
            PromptReason = promptReason;
        }

        /// <summary>
        /// Gets or sets preset value for server name.
        /// </summary>
        public string PresetServerName { get; set; }

        /// <summary>
        /// if <see cref="PresetServerName"/> is not empty, get or sets  from value of selection
        /// </summary>
        public int PresetServerNameSelectionFrom { get; set; }

        /// <summary>
        /// if <see cref="PresetServerName"/> is not empty, get or sets length value of selection
        /// </summary>
        public int PresetServerNameSelectionLength { get; set; }

        /// <summary>
        /// Gets or sets custom value of form title <see cref="EditConnection"/>.
        /// </summary>
        public string CustomTitle { get; set; }

        /// <summary>
        /// Gets or sets preset value for authentication
        /// </summary>
        public AuthMode? PresetAuthenticationMode { get; set; }

        /// <summary>
        /// Gets or set initial focus on EditConnection form
        /// </summary>
        public ConnectionPromptFocus? InitialFocus { get; set; }

        /// <summary>
        /// Gets  the reason for this connection configuration dialogue
        /// </summary>
        public PromptReason PromptReason { get; }

        public Infrastructure.Fabric.Models.ArtifactType? ArtifactType { get; set; }
    }

    internal static class ConnectionPromptConfigurationExtension
    {
        /// <summary>
        /// A null configuration yields false here and in IsTableImport, because the
        /// null-conditional comparison is false.
        /// </summary>
        public static bool IsSchemaUpdate(this ConnectionPromptConfiguration connectionPromptConfiguration)
        {
            return connectionPromptConfiguration?.PromptReason == PromptReason.UpdateSchema;
        }

        public static bool IsTableImport(this ConnectionPromptConfiguration connectionPromptConfiguration)
        {
            return connectionPromptConfiguration?.PromptReason == PromptReason.TableImport;
        }

        public static bool IsEditConnection(this ConnectionPromptConfiguration connectionPromptConfiguration)
        {
            // A null configuration counts as an edit-connection prompt, matching the constructor's
            // default reason, so callers may pass null for the plain edit case.
            return connectionPromptConfiguration == null ||
                connectionPromptConfiguration.PromptReason == PromptReason.EditConnection;
        }
    }
}
