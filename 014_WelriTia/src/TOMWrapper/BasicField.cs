using System.Collections.Generic;

namespace WelriTia.TOMWrapper
{
    internal sealed record BasicField(string Name, BasicFieldKind Kind, bool MultiSelect, IReadOnlyList<BasicWrite> Writes)
    {
        /// <summary>
        /// Name of the property whose value gates this field. When null, the field is shown
        /// unconditionally.
        /// </summary>
        public string ShownWhenSet { get; init; }

        /// <summary>
        /// Any kind other than Property marks a composite, whose Name is the key of its caption.
        /// </summary>
        public bool IsComposite => Kind != BasicFieldKind.Property;
    }
}
