/*
 * Loads a file's text by path, and saves text with a bool result.
 */
namespace WelriTia.Shared.Services
{
    internal interface IFileIOService 
    {
        string Load(string filePath);
        bool Save(string filePath, string content);
    }
}
