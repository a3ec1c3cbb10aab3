/*
 * Event payload that carries the Pilot the event refers to, fixed at construction.
 */
namespace IxlaZa.Core.Models.Events;

public class PilotEventArgs(Pilot pilot) : EventArgs
{
    public Pilot Pilot { get; } = pilot;
}
