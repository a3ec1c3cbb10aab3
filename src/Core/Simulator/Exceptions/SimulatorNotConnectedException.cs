/*
 * SimulatorException subtype that callers can catch on its own; it adds nothing beyond a message
 * and an optional inner exception.
 */
using System;

namespace IxlaZa.Core.Simulator.Exceptions;

public class SimulatorNotConnectedException : SimulatorException
{
    public SimulatorNotConnectedException(string message) : base(message)
    {
    }

    public SimulatorNotConnectedException(
        string            message,
        Exception innerException) : base(message, innerException)
    {
    }
}
