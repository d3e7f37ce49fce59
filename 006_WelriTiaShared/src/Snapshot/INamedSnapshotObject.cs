/*
 * A named snapshot entry that can find its object in a Tabular model and compare itself with
 * another entry.
 */
using Microsoft.AnalysisServices.Tabular;

namespace WelriTia.Shared.Snapshot;

internal interface INamedSnapshotObject
{
    string Name { get; }

    NamedMetadataObject Resolve(Microsoft.AnalysisServices.Tabular.Model model);

    bool Matches(INamedSnapshotObject other);
}
