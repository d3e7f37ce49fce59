/*
 * Holds the custom instructions folder path, built once during static initialization by combining
 * PreferencesService.TE3AppDataPath with the AI and CustomInstructions subfolders.
 */
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Text.Json.Nodes;
using WelriTia.TOMWrapper.Utils;

namespace WelriTia.Shared.Services.AI
{
    class AISkillsHelper
    {
        // Base path for custom instructions files
        [Localizable(false)]
        public static readonly string CustomInstructionsPath = Path.Combine(PreferencesService.TE3AppDataPath, "AI", "CustomInstructions");
    }
}
