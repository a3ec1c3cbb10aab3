/*
 * Separate SimulatorException subtype with no added state, built from a message and an optional
 * inner exception.
 */
using System;

namespace IxlaZa.Core.Simulator.Exceptions;

public class SimulatorNotReadyException : SimulatorException
{
    public SimulatorNotReadyException(string message) : base(message)
    {
    }

    public SimulatorNotReadyException(
        string            message,
        Exception innerException) : base(message, innerException)
    {
    }
}
