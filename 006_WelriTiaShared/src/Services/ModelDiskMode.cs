/*
 * Lists how a model is stored on disk, with Unsaved meaning not stored.
 */
namespace WelriTia.Shared.Services
{
    public enum ModelDiskMode
    {
        BimFile,
        Folder,
        Pbit,
        TmdlFolder,
        Unsaved
    }
}
