/*
 * Event payload that carries one application state, fixed at construction.
 */
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Models.Events;

public class ApplicationStateEventArgs(ApplicationState state) : EventArgs
{
    public ApplicationState State { get; } = state;
}
