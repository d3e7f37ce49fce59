/*
 * Declares building a system prompt string from skills content and an instructions index.
 */
namespace WelriTia.AI
{
    internal interface IPolicyRenderer
    {
        string RenderSystemPrompt(string coreSkillsContent, string instructionsIndex);
    }
}
