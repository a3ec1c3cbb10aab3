/*
 * SimulatorException subtype that callers can catch separately; it carries only a message and an
 * optional inner exception.
 */
using System;

namespace IxlaZa.Core.Simulator.Exceptions;

public class SimulatorTimeoutException : SimulatorException
{
    public SimulatorTimeoutException(string message) : base(message)
    {
    }

    public SimulatorTimeoutException(
        string            message,
        Exception innerException) : base(message, innerException)
    {
    }
}
