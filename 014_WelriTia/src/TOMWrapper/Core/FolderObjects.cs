namespace WelriTia.TOMWrapper
{
    // The objects of a table that its display folders hold (the explorer shows them in their folders).
    public abstract partial class Column : IFolderObject
    {
        ITabularObjectContainer ITabularObjectContainerObject.Container => Table;
    }

    public sealed partial class Measure : IFolderObject
    {
        ITabularObjectContainer ITabularObjectContainerObject.Container => Table;
    }

    public sealed partial class Hierarchy : IFolderObject
    {
        ITabularObjectContainer ITabularObjectContainerObject.Container => Table;
    }
}
