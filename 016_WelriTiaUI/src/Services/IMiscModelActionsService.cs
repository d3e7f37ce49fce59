/*
 * Declares model commands for date tables, translation import and export, role members and table
 * permissions; only AddTablePermission returns a result, a bool.
 */
namespace WelriTia.UI.Services;

using System.Collections.Generic;
using WelriTia.TOMWrapper;

/// <summary>
/// Provides various model action commands.
/// </summary>
internal interface IMiscModelActionsService
{
    void ShowMarkAsDateTableDialog(Table table);

    void ShowImportTranslationsDialog();

    void ShowExportTranslationsDialog(IEnumerable<WelriTia.TOMWrapper.Culture> cultures);

    void EditRoleMembers(ModelRole role);

    bool AddTablePermission(IList<ModelRole> roles);
}
