using WelriTia.TOMWrapper;

namespace WelriTia.UI.Views;

/// <summary>
/// The server's error for a relationship, as the wrapper gives it for its other TOM objects
/// (TabularModelHandler.Messages.cs); the diagram colours a connector by it.
/// </summary>
internal static class RelationshipErrorMessage
{
    extension(SingleColumnRelationship relationship)
    {
        public string ErrorMessage => relationship.MetadataObject.ErrorMessage;
    }
}
