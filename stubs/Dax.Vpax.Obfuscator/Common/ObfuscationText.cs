// Stand-in for Dax.Vpax.Obfuscator.Common.ObfuscationText (VertiPaq obfuscator library): one
// original name and the obfuscated text that replaced it.
namespace Dax.Vpax.Obfuscator.Common
{
    public sealed class ObfuscationText
    {
        public ObfuscationText(string value, string obfuscated)
        {
            Value = value;
            Obfuscated = obfuscated;
        }

        /// <summary>The original (clear) text.</summary>
        public string Value { get; }

        /// <summary>The text that stands for <see cref="Value"/> in an obfuscated model.</summary>
        public string Obfuscated { get; }
    }
}
