/*
 * Appends timestamped, category-tagged lines to a log file under the application data folder,
 * clearing any previous file on the first write of the process. Exception folds an exception's
 * type, message and stack trace into one multi-line entry sent through Info.
 */
using System;
using System.IO;
using System.Text;

namespace WelriTia.Shared.Services.Logging
{
    internal static class Log
    {
        private const string LogFileName = "applicationlog.txt";
        public static readonly string LogFilePath = Path.Combine(PreferencesService.TE3AppDataPath, LogFileName);

        static bool Initialized;

        static void Init()
        {
            // Creates the folder when the file is missing, so the next line deletes only an
            // existing earlier log.
            if (!File.Exists(LogFilePath)) new FileInfo(LogFilePath).Directory!.Create();
            if (File.Exists(LogFilePath)) File.Delete(LogFilePath);
            Initialized = true;
        }

        /// <summary>
        /// Logs an informational message to the application log file. Note: Avoid using this method for debugging.
        /// </summary>
        public static void Info(string message, Category category = Category.Internal)
        {
            try
            {
                // If Init throws, the empty catch swallows it and Initialized stays false, so the
                // next call retries.
                if (!Initialized) Init();
                var fullMessage = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss") + " >> " + category.ToString() + " >> " + message;
                File.AppendAllText(LogFilePath, fullMessage + "\r\n", Encoding.UTF8);
            }
            catch { }
        }

        public static void Exception(string additionalMessage, Exception ex)
        {
            Info(additionalMessage + "\r\n    Exception type: " + ex.GetType().Name +
                  "\r\n    Exception message: " + ex.Message + "\r\n    Stack trace: " + ex.StackTrace, Category.HandledException);
        }
    }
}
