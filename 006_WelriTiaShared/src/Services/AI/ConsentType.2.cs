/*
 * Enumerates consent kinds covering query data, documents, model metadata, rules and macros.
 */
using System.ComponentModel;

namespace WelriTia.Shared.Services.AI
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum ConsentType
    {
        QueryData,
        DocumentRead,
        DocumentWrite,
        ModelMetadata,
        EditBpaRules,
        MacroRead,
    }
}
