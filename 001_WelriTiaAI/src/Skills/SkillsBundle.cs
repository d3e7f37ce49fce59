using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace WelriTia.AI.Skills
{
    /// <summary>
    /// Immutable collection of parsed skills, ready to be injected into the system prompt.
    /// </summary>
    internal sealed class SkillsBundle
    {
        /// <summary>
        /// Filled on first read from AllSkills and reused afterwards.
        /// </summary>
        private IReadOnlyList<Skill> _alwaysInjectedSkills;
        private IReadOnlyList<Skill> _conditionalSkills;

        /// <summary>
        /// All skills in this bundle, regardless of injection mode.
        /// </summary>
        public required IReadOnlyList<Skill> AllSkills { get; init; }

        /// <summary>
        /// Skills that should be rendered inline in the system prompt.
        /// </summary>
        public IReadOnlyList<Skill> AlwaysInjectedSkills => _alwaysInjectedSkills ??= AllSkills.Where(s => s.AlwaysInject).ToList();

        /// <summary>
        /// Skills that should be advertised in the index section of the system prompt.
        /// </summary>
        public IReadOnlyList<Skill> ConditionalSkills => _conditionalSkills ??= AllSkills.Where(s => !s.AlwaysInject).ToList();

        /// <summary>
        /// Matches ids case-insensitively; returns null when none match, and the first wins among
        /// ids differing only in case.
        /// </summary>
        public Skill GetById(string id) => AllSkills.FirstOrDefault(s => s.Id.Equals(id, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// True if at least one skill came from a user/organization overlay.
        /// </summary>
        public bool HasUserOverlays => AllSkills.Any(s => s.IsUserOverlay);

        /// <summary>
        /// Hash of the bundle's content.
        /// </summary>
        public required string ContentHash { get; init; }

        public string ComposeAlwaysInjectedContent()
        {
            var sb = new StringBuilder();
            foreach (var skill in AlwaysInjectedSkills)
            {
                // The rule goes only between skills, so output never starts with one; no skills
                // gives an empty string.
                if (sb.Length > 0)
                {
                    sb.AppendLine();
                    sb.AppendLine("---");
                    sb.AppendLine();
                }

                sb.AppendLine(skill.Content);
            }

            return sb.ToString().TrimEnd();
        }

        public string RenderIndex()
        {
            var sb = new StringBuilder();
            foreach (var skill in ConditionalSkills)
            {
                // Whitespace runs, including newlines, collapse to one space so each skill stays
                // on one index line: "Edit\n   measures" becomes "Edit measures".
                var label = string.IsNullOrWhiteSpace(skill.Description) ? skill.Name : skill.Description;
                sb.Append("- ").Append(skill.Id).Append(": ").AppendLine(Regex.Replace(label.Trim(), @"\s+", " "));
            }

            return sb.ToString().TrimEnd();
        }
    }
}
