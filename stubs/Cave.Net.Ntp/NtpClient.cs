// Stand-in for the NTP client of the Cave.Net package, which no package registry serves: the one
// call the program makes, NtpClient.Query(server, port).LocalClockOffset, as a small SNTP client
// (RFC 4330) over UDP.
using System.Buffers.Binary;
using System.Net.Sockets;

namespace Cave.Net.Ntp;

public sealed class NtpAnswer(TimeSpan localClockOffset)
{
    /// <summary>How far the local clock is behind the server's: add it to the local time.</summary>
    public TimeSpan LocalClockOffset { get; } = localClockOffset;
}

public static class NtpClient
{
    private const int DefaultPort = 123;
    private static readonly DateTime Epoch = new(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>Asks the server once; port 0 means NTP's own port. Throws TimeoutException after 5 s.</summary>
    public static NtpAnswer Query(string server, int port)
    {
        using var udp = new UdpClient();
        udp.Client.ReceiveTimeout = 5000;
        udp.Connect(server, port == 0 ? DefaultPort : port);

        var request = new byte[48];
        request[0] = 0x23; // leap 0, version 4, mode 3 (client)
        var t1 = DateTime.UtcNow;
        WriteTimestamp(request.AsSpan(40), t1);
        udp.Send(request, request.Length);

        byte[] answer;
        try
        {
            System.Net.IPEndPoint? from = null;
            answer = udp.Receive(ref from);
        }
        catch (SocketException ex) when (ex.SocketErrorCode == SocketError.TimedOut)
        {
            throw new TimeoutException($"No answer from NTP server {server}.", ex);
        }
        var t4 = DateTime.UtcNow;
        if (answer.Length < 48 || (answer[0] & 0x07) != 4)
            throw new InvalidDataException("The answer is not an NTP server reply.");

        var t2 = ReadTimestamp(answer.AsSpan(32));
        var t3 = ReadTimestamp(answer.AsSpan(40));
        return new NtpAnswer(TimeSpan.FromTicks(((t2 - t1).Ticks + (t3 - t4).Ticks) / 2));
    }

    private static DateTime ReadTimestamp(ReadOnlySpan<byte> bytes)
    {
        ulong seconds = BinaryPrimitives.ReadUInt32BigEndian(bytes);
        ulong fraction = BinaryPrimitives.ReadUInt32BigEndian(bytes[4..]);
        return Epoch.AddTicks((long)(seconds * TimeSpan.TicksPerSecond + (fraction * TimeSpan.TicksPerSecond >> 32)));
    }

    private static void WriteTimestamp(Span<byte> bytes, DateTime time)
    {
        var ticks = (ulong)(time - Epoch).Ticks;
        BinaryPrimitives.WriteUInt32BigEndian(bytes, (uint)(ticks / TimeSpan.TicksPerSecond));
        BinaryPrimitives.WriteUInt32BigEndian(bytes[4..], (uint)((ticks % TimeSpan.TicksPerSecond << 32) / TimeSpan.TicksPerSecond));
    }
}
