/*
 * Dispatch network options; Offline is first, so it is the zero default.
 */
namespace IxlaZa.Core.Models.Enums;

public enum DispatchNetwork
{
    Offline,
    Vatsim,
    Ivao
}
