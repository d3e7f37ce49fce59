/*
 * Names three kinds of modification: data type, description or source column.
 */
using Dax.Metadata.DirectLake;
using Microsoft.AnalysisServices.Tabular;
using Microsoft.Fabric.Api.Core.Models;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Extensions;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Services
{
    internal enum ModificationType
    {
        DataType,
        Description,
        SourceColumn
    }
}
