/*
 * SimConnect connector with a settable nullable window handle, a message notification hook, and
 * Connect and Close.
 */
using IxlaZa.Core.Models;
using IxlaZa.Core.Simulator;

namespace IxlaZa.Core.Simulator.Interfaces;

public interface ISimConnectService : ISimulatorInterface
{
    IntPtr? WindowHandle { get; set; }

    void NotifyMessage();

    void Connect();

    void Close();
}
