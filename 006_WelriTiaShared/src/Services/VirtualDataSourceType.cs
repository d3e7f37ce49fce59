/*
 * Flag values can be combined, for example Provider | Implicit = 1 + 4 = 5.
 */
using System;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Serialization;

namespace WelriTia.Shared.Services;

[Flags]
internal enum VirtualDataSourceType
{
    Provider = 1,
    Structured = 2,
    Implicit = 4,
}
