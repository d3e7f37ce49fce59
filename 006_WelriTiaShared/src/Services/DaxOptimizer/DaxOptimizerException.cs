/*
 * Defines two exception types: one that carries a message and one that carries none.
 */
using System;

namespace WelriTia.Shared.Services.DaxOptimizer;

class DaxOptimizerException : Exception
{
    public DaxOptimizerException(string message) : base(message) { }
}

class DaxOptimizerVersionException : Exception { }
