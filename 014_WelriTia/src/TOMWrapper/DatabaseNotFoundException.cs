/*
 * Exception with no message or inner exception, created through the parameterless base
 * constructor.
 */
using System;

namespace WelriTia.TOMWrapper
{
    public class DatabaseNotFoundException : Exception
    {
        public DatabaseNotFoundException() : base() { }
    }
}
