/*
 * Enumerates AI providers, with None as zero and thus the default.
 */
using System.ComponentModel;

namespace WelriTia.Shared.Services.AI
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum AIProvider
    {
        None,
        OpenAI,
        Anthropic,
        AzureOpenAI,
        Custom,
    }
}
