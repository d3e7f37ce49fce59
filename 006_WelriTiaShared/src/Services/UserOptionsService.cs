/*
 * Loads and saves per-user UserOptions files, either beside a model on disk or, for server
 * databases, in a UserOptions folder under the app data path. Loads and saves share the filename
 * helpers, which return null when no options file applies; loads then fall back to new options and
 * saves do nothing. A failed read shows a warning and returns new options instead of propagating
 * the error. A save is skipped when the CreateUserOptionsForNewModels preference is off or the
 * options serialize to null or "{}"; otherwise the file is written to a temp file and moved over
 * the target.
 */
using System;
using System.IO;
using System.Linq;
using WelriTia.Shared.Localization;
using WelriTia.Shared.Models;
using WelriTia.Utils;

namespace WelriTia.Shared.Services;

internal class UserOptionsService(IPreferencesProvider preferencesProvider, ISimpleMessageDialogService messageDialogService) : IUserOptionsService
{
    private static readonly string UserOptionsDirectory = Path.Combine(PreferencesService.TE3AppDataPath, "UserOptions");

    private readonly IPreferencesProvider _preferences = preferencesProvider;
    private readonly ISimpleMessageDialogService _messageDialogService = messageDialogService;

    public UserOptions LoadForModelFile(string modelFileName)
    {
        var filename = GetTabularModelUserOptionsFileName(modelFileName);

        // Models without a user options file name, and .pbit files, don't use a workspace database:

        if (filename == null || modelFileName.EndsWith(".pbit", StringComparison.OrdinalIgnoreCase))
            return new UserOptions { UseWorkspace = false };

        // A missing file is not an error, so new default options are returned.
        if (!File.Exists(filename)) return new UserOptions();

        try
        {
            return UserOptions.Deserialize(File.ReadAllText(filename));
        }
        catch(Exception ex)
        {
            // A failure while reading or deserializing, such as malformed content, is shown as a
            // warning and replaced by new options.
            _messageDialogService.ShowWarning(Strings.ErrorLoadingUserOptionsTitle, string.Format(Strings.ErrorLoadingUserOptionsDetails, ex.Message));
            return new UserOptions();
        }
    }

    public void SaveForModel(string modelFileName, UserOptions options)
    {
        // With the preference off, nothing is written, and an existing file is left as it is.
        if (!_preferences.Current.CreateUserOptionsForNewModels)
            return;

        var filename = GetTabularModelUserOptionsFileName(modelFileName);
        if (filename == null) return;

        var serialized = options.Serialize();
        // Options that serialize to null or "{}" are not written, so no file is created for them.
        if (serialized == null || serialized == "{}") return;

        WriteAllTextAtomic(filename, serialized);
    }

    /// <summary>
    /// Writes to a temp file, and then performs an atomic file operation (move) to ensure that the file is either fully written or not written at all.
    /// </summary>
    private static void WriteAllTextAtomic(string path, string contents)
    {
        // The temp file sits beside the target, so the move stays within one directory.
        var tempPath = path + ".tmp";
        try
        {
            // This will overwrite any file saved at the same time:
            File.WriteAllText(tempPath, contents);
            // overwrite: true replaces an existing options file in a single move.
            File.Move(tempPath, path, overwrite: true);
        }
        catch
        {
            // maybe a temp /traversal permission issue - fall back (without atomicity)
            try { File.Delete(tempPath); } catch { }
            // If this fallback write also fails, the exception reaches the caller.
            File.WriteAllText(path, contents);
        }
    }

    public UserOptions LoadForServerModel(string serverName, string databaseName)
    {
        // A null file name (missing server or database name) and a missing file both yield new
        // options.
        var fileName = GetServerModelUserOptionsFileName(serverName, databaseName);
        if (fileName == null || !File.Exists(fileName)) return new UserOptions();

        try
        {
            return UserOptions.Deserialize(File.ReadAllText(fileName));
        }
        catch (Exception ex)
        {
            _messageDialogService.ShowWarning(Strings.ErrorLoadingUserOptionsTitle, string.Format(Strings.ErrorLoadingUserOptionsDetails, ex.Message));
            return new UserOptions();
        }
    }

    public void SaveForServerModel(string serverName, string databaseName, UserOptions options)
    {
        if (!_preferences.Current.CreateUserOptionsForNewModels)
            return;

        var filename = GetServerModelUserOptionsFileName(serverName, databaseName);
        if (filename == null) return;

        var serialized = options.Serialize();
        if (serialized == null || serialized == "{}") return;

        // Model-file options sit beside an existing model, but the shared UserOptions folder may
        // not exist yet.
        var directoryToEnsure = Path.GetDirectoryName(filename);
        if (!Directory.Exists(directoryToEnsure)) Directory.CreateDirectory(directoryToEnsure);

        WriteAllTextAtomic(filename, serialized);
    }

    public static string GetServerModelUserOptionsFileName(string serverName, string databaseName)
    {
        if (string.IsNullOrEmpty(serverName) || string.IsNullOrEmpty(databaseName))
            return null;

        var sanitizedServer = FileHelper.Sanitize(serverName, includeFolders: false);
        var sanitizedDatabase = FileHelper.Sanitize(databaseName, includeFolders: false);
        var userName = Environment.UserName;

        // For example, server srv, database Sales and user u1 give srv.Sales.u1.tmuo inside
        // UserOptionsDirectory, provided Sanitize leaves those names unchanged.
        var filename = $"{sanitizedServer}.{sanitizedDatabase}.{userName}.tmuo";
        return Path.Combine(UserOptionsDirectory, filename);
    }

    public static string GetTabularModelUserOptionsFileName(string modelFileName)
    {
        // modelFileName may be a file or a folder; a file is matched by its extension or name, and
        // a folder by the model files it holds. For example, model.tmdl maps to model.u1.tmuo
        // beside it.
        var fileInfo = new FileInfo(modelFileName);

        if(fileInfo.Exists)
        {
            // For example, Sales.bim for user u1 becomes Sales.u1.tmuo in the same folder, and
            // database.json becomes database.u1.tmuo.
            if (fileInfo.Extension.IsOneOf(".bim", ".pbit") || fileInfo.Name.EqualsI("database.json"))
            {
                // Append the user options filename with .<username>.tmuo
                return Path.Combine(fileInfo.DirectoryName, fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length) + "." + Environment.UserName + ".tmuo");
            }
            else if (fileInfo.Name.IsOneOf("model.tmd", "model.tmdl", "database.tmd", "database.tmdl"))
            {
                // Replace the filename:
                return Path.Combine(fileInfo.DirectoryName, "model." + Environment.UserName + ".tmuo");
            }
        } 
        else if (!fileInfo.Exists && Directory.Exists(modelFileName)) 
        {
            // Check if the model folder contains database.json, or model.tmdl, model.tmd, database.tmd or database.tmdl:
            if (File.Exists(Path.Combine(modelFileName, "database.json")))
            {
                // When a folder holds both, database.json takes precedence over the TMDL names.
                return Path.Combine(modelFileName, "database." + Environment.UserName + ".tmuo");
            }
            else if (new[] { "model.tmd", "model.tmdl", "database.tmd", "database.tmdl" }.Select(f => Path.Combine(modelFileName, f)).Any(File.Exists))
            {
                return Path.Combine(modelFileName, "model." + Environment.UserName + ".tmuo");
            }
        }

        // Any other file, or a path that exists as neither file nor folder, has no options file.
        return null;
    }
}
