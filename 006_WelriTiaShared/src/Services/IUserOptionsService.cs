/*
 * Loads and saves UserOptions per model, keyed by file name for file models or by server and
 * database name otherwise.
 */
using WelriTia.Shared.Models;

namespace WelriTia.Shared.Services
{
    internal interface IUserOptionsService
    {
        UserOptions LoadForModelFile(string modelFileName);
        void SaveForModel(string modelFileName, UserOptions options);
        UserOptions LoadForServerModel(string serverName, string databaseName);
        void SaveForServerModel(string serverName, string databaseName, UserOptions options);
    }
}
