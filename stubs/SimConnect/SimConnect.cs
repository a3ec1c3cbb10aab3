// Stand-in for Microsoft.FlightSimulator.SimConnect, the managed library of the flight simulator's SDK,
// which no package registry serves. Only the members the program calls. No simulator runs on this
// machine, so opening a session fails with the COMException the real library throws when none runs.
using System.Runtime.InteropServices;

namespace Microsoft.FlightSimulator.SimConnect;

/// <summary>
/// Imitates the SimConnect managed API only far enough to compile. The constructor always throws,
/// so no instance exists and none of the events is raised.
/// </summary>
public enum SIMCONNECT_DATATYPE { INVALID, INT32, INT64, FLOAT32, FLOAT64, STRING8, STRING32, STRING64, STRING128, STRING256, STRING260, STRINGV }

public enum SIMCONNECT_PERIOD { NEVER, ONCE, VISUAL_FRAME, SIM_FRAME, SECOND }

[Flags]
public enum SIMCONNECT_DATA_REQUEST_FLAG { DEFAULT = 0, CHANGED = 1, TAGGED = 2 }

[Flags]
public enum SIMCONNECT_DATA_SET_FLAG { DEFAULT = 0, TAGGED = 1 }

public class SIMCONNECT_RECV
{
    public uint dwSize;
    public uint dwVersion;
    public uint dwID;
}

public class SIMCONNECT_RECV_OPEN : SIMCONNECT_RECV
{
    public string szApplicationName = string.Empty;
}

public class SIMCONNECT_RECV_EXCEPTION : SIMCONNECT_RECV
{
    public uint dwException;
}

public class SIMCONNECT_RECV_SIMOBJECT_DATA : SIMCONNECT_RECV
{
    public uint dwRequestID;
    public object[] dwData = [];
}

public class SimConnect : IDisposable
{
    public const uint SIMCONNECT_UNUSED = uint.MaxValue;
    public const uint SIMCONNECT_OBJECT_ID_USER = 0;

    // HRESULT of a failed connection: no simulator is listening.
    private const int E_FAIL = unchecked((int)0x80004005);

    public delegate void RecvOpenEventHandler(SimConnect sender, SIMCONNECT_RECV_OPEN data);
    public delegate void RecvQuitEventHandler(SimConnect sender, SIMCONNECT_RECV data);
    public delegate void RecvExceptionEventHandler(SimConnect sender, SIMCONNECT_RECV_EXCEPTION data);
    public delegate void RecvSimobjectDataEventHandler(SimConnect sender, SIMCONNECT_RECV_SIMOBJECT_DATA data);

    public event RecvOpenEventHandler? OnRecvOpen;
    public event RecvQuitEventHandler? OnRecvQuit;
    public event RecvExceptionEventHandler? OnRecvException;
    public event RecvSimobjectDataEventHandler? OnRecvSimobjectData;

    public SimConnect(string szName, IntPtr hWnd, uint UserEventWin32, WaitHandle? hEventHandle, uint ConfigIndex)
    {
        throw new COMException("No flight simulator is running.", E_FAIL);
    }

    public void AddToDataDefinition(Enum DefineID, string DatumName, string? UnitsName, SIMCONNECT_DATATYPE DatumType, float fEpsilon, uint DatumID) { }

    public void RegisterDataDefineStruct<T>(Enum dwID) { }

    public void RequestDataOnSimObject(Enum RequestID, Enum DefineID, uint ObjectID, SIMCONNECT_PERIOD Period, SIMCONNECT_DATA_REQUEST_FLAG Flags, uint origin, uint interval, uint limit) { }

    public void SetDataOnSimObject(Enum DefineID, uint ObjectID, SIMCONNECT_DATA_SET_FLAG Flags, object pDataSet) { }

    /// <summary>
    /// Empty here, unlike the real library, whose ReceiveMessage dispatches pending messages to the
    /// OnRecv events.
    /// </summary>
    public void ReceiveMessage() { }

    public void Dispose() { }
}
