/*
 * Supplies the current time so callers can substitute their own clock.
 */
using System;

namespace WelriTia.Licensing.Client
{
    public interface IDateService
    {
        DateTime Now { get; }
    }
}
