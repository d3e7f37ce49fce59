/*
 * Enumerates twelve kinds of item, a folder plus file formats, ending with OtherFile.
 */
namespace WelriTia.Shared.Services
{
    internal enum GitType
    {
        Folder,
        Bim,
        Json,
        Vpax,
        Pbix,
        Pbit,
        Dax,
        Csharp,
        UserOptions,
        Diagram,
        PivotGrid,
        OtherFile
    }
}
