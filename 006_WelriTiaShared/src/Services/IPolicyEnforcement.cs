using System;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Evaluates enterprise policy/license gates that need richer state than <see cref="IPolicies"/>
    /// exposes.
    /// </summary>
    internal interface IPolicyEnforcement
    {
        /// <summary>AI blocked by policy on an unlicensed build.</summary>
        bool AiBlockedByUnlicensedPolicy { get; }

        /// <summary>C# scripts blocked by policy on an unlicensed build.</summary>
        bool ScriptsBlockedByUnlicensedPolicy { get; }

        /// <summary>A single user-facing sentence explaining why the active policy blocks premium
        /// capabilities on this unlicensed build, or null when nothing is blocked.</summary>
        string BlockedMessage { get; }

        /// <summary>Fires when the computed policy state changes.</summary>
        event EventHandler Changed;
    }
}
