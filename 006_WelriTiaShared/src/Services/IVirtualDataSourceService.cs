/*
 * Resolves import settings for virtual data sources, lists the existing ones, validates
 * credentials, persists settings, and raises CredentialsPrompt for credential requests.
 */
using System;
using System.Collections.Generic;
using WelriTia.Shared.Services.Connectivity;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Utils;

namespace WelriTia.Shared.Services
{
    internal interface IVirtualDataSourceService
    {
        TableImportSettings GetTableImportSettings(VirtualDataSource dataSource);

        IList<VirtualDataSource> GetExistingDataSources();

        bool ValidateCredentials(TableImportSettings tableImportSettings);

        event EventHandler<CredentialsPromptEventArgs> CredentialsPrompt;

        void PersistSettings(TableImportSettings settings);
    }
}
