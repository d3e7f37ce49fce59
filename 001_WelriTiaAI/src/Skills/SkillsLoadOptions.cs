/*
 * Describes the user and organization folders to load skills from, either as a fixed default or
 * built from policies.
 */
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;

namespace WelriTia.AI.Skills
{
    internal sealed record SkillsLoadOptions(string UserFolder, string OrganizationFolder)
    {
        public static SkillsLoadOptions Default { get; } = new(AISkillsHelper.CustomInstructionsPath, null);

        public static SkillsLoadOptions FromPolicies(IPolicies policies)
        {
            if (policies == null) return Default;

            // Disabling user custom instructions leaves the user folder null, while the
            // organization path is passed through as the policies give it.
            return new SkillsLoadOptions(
                policies.DisableUserCustomInstructions
                    ? null
                    : AISkillsHelper.CustomInstructionsPath,
                policies.OrganizationCustomInstructionsPath);
        }
    }
}
