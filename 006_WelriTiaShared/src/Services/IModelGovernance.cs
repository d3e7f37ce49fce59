/*
 * Extends the Power BI governance interface with a check on adding a typed child.
 */
using System;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    internal interface IModelGovernance : TOMWrapper.PowerBI.IPowerBIGovernance
    {
        bool AllowAdd(Type type, ITabularObject parent);
    }
}
