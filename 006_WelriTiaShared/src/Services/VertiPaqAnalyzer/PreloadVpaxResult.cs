/*
 * Reads a VPAX file ahead of time so a caller can check it before it becomes the active analysis.
 * The constructor imports the file with its VPA tables and records the dictionary ID stored in the
 * DAX model. When that ID is present and a file named as the VPAX path plus ".dict" exists, it
 * loads that dictionary. Database builds a TOM database lazily, first restoring masked names when
 * the dictionary matches. LoadAll passes the already-parsed content to the callback supplied by
 * the service, so the file is not read again.
 */
using System;
using System.IO;
using Dax.Vpax.Obfuscator;
using Dax.Vpax.Obfuscator.Common;
using Dax.Vpax.Tools;
using Microsoft.AnalysisServices.Tabular;

namespace WelriTia.Shared.Services.VertiPaqAnalyzer
{
    internal class PreloadVpaxResult
    {
        private readonly string originalObfuscationDictionaryId;

        public PreloadVpaxResult(string path, Action<VpaxTools.VpaxContent> performLoad)
        {
            vpax = VpaxTools.ImportVpax(path, importVpaTable: true);
            originalObfuscationDictionaryId = vpax.DaxModel?.ObfuscatorDictionaryId;

            if (originalObfuscationDictionaryId != null)
            {
                var dictPath = VertiPaqAnalyzerService.GetDictionaryPath(path);
                if (File.Exists(dictPath))
                {
                    ObfuscationDictionary = ObfuscationDictionary.ReadFrom(dictPath);
                }
            }

            this.performLoad = performLoad;
            // True when the file carried no TOM database, so Database will be rebuilt from DAX
            // metadata by TomConstructor.
            ReconstructedTom = vpax.TomDatabase?.Model.Database == null;
        }

        public ObfuscationDictionary ObfuscationDictionary { get; set; }
        /// <summary>
        /// True when the held dictionary's ID differs from the file's, including when none was
        /// loaded. It is false for a file with no ID and no dictionary, because null equals null.
        /// </summary>
        public bool NeedsObfuscationDictionary => ObfuscationDictionary?.Id != originalObfuscationDictionaryId;

        private readonly Action<VpaxTools.VpaxContent> performLoad;
        private readonly VpaxTools.VpaxContent vpax;
        private Database _database;

        public Database Database
        {
            get
            {
                if (_database == null)
                {
                    // Restoring names mutates the shared DaxModel before TOM is built from it, so
                    // a later LoadAll also passes the restored names.
                    DeobfuscateIfNeeded();
                    _database = vpax.TomDatabase?.Model.Database ?? TomConstructor.TomFromVpax(vpax.DaxModel);
                }
                return _database;
            }
        }

        /// <summary>
        /// Deobfuscates the model in-place, if required.
        /// </summary>
        public void DeobfuscateIfNeeded()
        {
            // If there is an original dictionary ID and an obfuscation dictionary with the correct ID is provided, we can deobfuscate the model.
            if (originalObfuscationDictionaryId != null && ObfuscationDictionary != null && ObfuscationDictionary.Id == originalObfuscationDictionaryId)
            {
                var obfuscator = new VpaxObfuscator();
                obfuscator.Deobfuscate(vpax.DaxModel, ObfuscationDictionary);
            }
        }

        public bool ReconstructedTom { get; }

        public void LoadAll()
        {
            performLoad(vpax);
        }
    }
}
