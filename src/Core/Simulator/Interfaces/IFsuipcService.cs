/*
 * FSUIPC connector with Open and Close; the outdated-version check returns a minimum version
 * string, which may be null.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Simulator;

namespace IxlaZa.Core.Simulator.Interfaces;

public interface IFsuipcService : ISimulatorInterface
{
    void Open();

    void Close();

    string? GetMinimumVersionIfOutdated();
}
