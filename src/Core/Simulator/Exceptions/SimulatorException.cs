/*
 * Base exception for simulator errors, carrying a message and, optionally, the exception that
 * caused it.
 */
using System;

namespace IxlaZa.Core.Simulator.Exceptions;

public class SimulatorException : Exception
{
    public SimulatorException(string message) : base(message)
    {
    }

    public SimulatorException(
        string            message,
        Exception innerException) : base(message, innerException)
    {
    }
}
