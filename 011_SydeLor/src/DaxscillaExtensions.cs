/*
 * Reanalyzes a Daxscilla control on its UI thread, using Invoke when called from another thread,
 * and clears the dependency resolver's cache, if one is set, before reanalyzing.
 */
using Dax.Analyzer;
using SydeLor.Contracts;
using System;

namespace SydeLor
{
    public static class DaxscillaExtensions
    {
        public static void SafeReanalyze(this Daxscilla daxscilla)
        {
            if (daxscilla.InvokeRequired)
            {
                daxscilla.Invoke(new Action<Daxscilla>(Reanalyze), daxscilla);
            }
            else
            {
                Reanalyze(daxscilla);
            }
        }

        private static void Reanalyze(Daxscilla daxscilla)
        {
            daxscilla.DependencyResolver?.ClearCache();
            daxscilla.Reanalyze();
        }
    }

}
