/*
 * Names the kind of local instance, with None meaning no instance.
 */
using Microsoft.AnalysisServices;

namespace WelriTia.Shared.Services
{
    public enum LocalInstanceType
    {
        None,
        Devenv,
        PowerBI,
        AnalysisServices
    }
}
