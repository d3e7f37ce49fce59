/*
 * Describes a named set of best-practice rules with an internal flag.
 */
using System.Collections.Generic;

namespace WelriTia.Shared.BPA;

internal interface IRuleCollection
{
    string Name { get; }
    IEnumerable<BestPracticeRule> Rules { get; }
    bool Internal { get; }
}
