// Stand-in for the FSUIPC client library, which no package registry serves. Only the members the
// program calls. No simulator or FSUIPC runs on this machine, so Open fails with FSUIPC_ERR_NOFS,
// as the real library does then.
namespace FSUIPC;

public enum FSUIPCError
{
    FSUIPC_ERR_OK,
    FSUIPC_ERR_OPEN,
    FSUIPC_ERR_NOFS,
    FSUIPC_ERR_REGMSG,
    FSUIPC_ERR_ATOM,
    FSUIPC_ERR_MAP,
    FSUIPC_ERR_VIEW,
    FSUIPC_ERR_VERSION,
    FSUIPC_ERR_WRONGFS,
    FSUIPC_ERR_NOTOPEN,
    FSUIPC_ERR_NODATA,
    FSUIPC_ERR_TIMEOUT,
    FSUIPC_ERR_SENDMSG,
    FSUIPC_ERR_DATA,
    FSUIPC_ERR_RUNNING,
    FSUIPC_ERR_SIZE,
    FSUIPC_ERR_NOTREADY,
}

public class FSUIPCException(FSUIPCError errorCode, string message) : Exception(message)
{
    public FSUIPCError FSUIPCErrorCode { get; } = errorCode;
}

/// <summary>One value at an FSUIPC offset; read by Process once a connection is open.</summary>
public class Offset<T>
{
    public Offset(int address) { }

    public Offset(int address, int length) { }

    public T Value { get; set; } = default!;
}

public static class FSUIPCConnection
{
    public static bool IsOpen { get; private set; }

    public static Version FSUIPCVersion { get; } = new(0, 0);

    public static void Open()
    {
        throw new FSUIPCException(FSUIPCError.FSUIPC_ERR_NOFS, "Cannot find FSUIPC or WideFS running on this machine.");
    }

    public static void Process()
    {
        if (!IsOpen)
            throw new FSUIPCException(FSUIPCError.FSUIPC_ERR_NOTOPEN, "The connection to FSUIPC is not open.");
    }

    public static void Close()
    {
        IsOpen = false;
    }
}
