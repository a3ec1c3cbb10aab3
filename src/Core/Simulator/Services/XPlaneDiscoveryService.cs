/*
 * Listens for X-Plane discovery beacons on a shared UDP socket joined to a multicast group, and
 * records each distinct host and port it hears from. Start binds, subscribes and launches
 * ReceiveLoopAsync in the background. Stop cancels the loop and releases the socket, so Start can
 * run again. XPlaneBeacon decodes each packet, and a repeat from a known host and port only
 * refreshes its LastSeen time.
 */
using log4net;

using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;

using IxlaZa.Core.Logging;
using IxlaZa.Core.Simulator.Interfaces;

namespace IxlaZa.Core.Simulator.Services;

public class XPlaneDiscoveryService : IXPlaneDiscoveryService
{
    private static readonly ILog Log = AppLogger.For<XPlaneDiscoveryService>();
    private readonly ConcurrentBag<XPlaneInstance> xPlaneInstances = [];
    private UdpClient? udpClient;
    private CancellationTokenSource? receiveCancellationTokenSource;

    public void Start()
    {
        // Calling Start again while a socket is held does nothing.
        if (this.udpClient != null)
        {
            return;
        }

        //Listen to all ints
        var any = new IPEndPoint(IPAddress.Any, 49707);
        var udpClient = new UdpClient();
        udpClient.ExclusiveAddressUse = false;
        // Exclusive use is turned off before binding, so other listeners on this machine can bind
        // the same port.
        udpClient.Client.Bind(any);

        //Subscribe
        udpClient.JoinMulticastGroup(IPAddress.Parse("239.255.1.1"));
        // Kept only once bound and subscribed, so a failed Start can be tried again.
        this.udpClient = udpClient;

        //Receive
        this.receiveCancellationTokenSource = new CancellationTokenSource();
        // Each start begins with an empty instance list.
        this.xPlaneInstances.Clear();

        _ = Task.Run(() => this.ReceiveLoopAsync(this.receiveCancellationTokenSource.Token));
    }

    public void Stop()
    {
        // The fields are set to null after release, so a later Start finds no socket and builds
        // everything again.
        this.receiveCancellationTokenSource?.Cancel();
        this.receiveCancellationTokenSource?.Dispose();
        this.receiveCancellationTokenSource = null;

        this.udpClient?.Close();
        this.udpClient?.Dispose();
        this.udpClient = null;
    }

    private async Task ReceiveLoopAsync(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            try
            {
                // The loop also ends if it finds no socket, because Stop sets the client to null.
                if (this.udpClient == null)
                {
                    break;
                }

                var received = await this.udpClient.ReceiveAsync(cancellationToken);
                Log.Debug($"Beacon from {received.RemoteEndPoint.Address}");

                // Packets too short for the fixed fields are skipped here, before the XPlaneBeacon
                // constructor would throw on them.
                if (received.Buffer.Length < XPlaneBeacon.MinimumPacketLength)
                {
                    continue;
                }

                XPlaneBeacon beacon = new(received.RemoteEndPoint.Address, received.Buffer);
                // A known host and port only gets a new LastSeen. Nothing is removed in this loop,
                // so an instance that stops sending keeps its last time.
                if (xPlaneInstances.FirstOrDefault(i => i.Host.Equals(beacon.Host) && i.Port == beacon.Port) is XPlaneInstance instance)
                {
                    instance.LastSeen = DateTime.UtcNow;
                    continue;
                }

                this.xPlaneInstances.Add(new XPlaneInstance
                {
                    Host = beacon.Host,
                    Port = beacon.Port,
                    ComputerName = beacon.ComputerName,
                    LastSeen = DateTime.UtcNow
                });
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (ObjectDisposedException)
            {
                // Disposal of the socket by Stop ends the loop the same way cancellation does.
                break;
            }
            catch (Exception ex)
            {
                // Other errors, such as a malformed beacon, are logged and receiving goes on.
                Log.Warn("Error while processing X-Plane discovery beacon", ex);
            }
        }
    }
}

internal class XPlaneInstance
{
    public required IPAddress Host { get; set; }
    public required ushort Port { get; set; }
    public required string ComputerName { get; set; }
    public required DateTime LastSeen { get; set; }
}

// Based on
// https://developer.x-plane.com/article/x-plane-10-network-system-upgrades/
internal class XPlaneBeacon
{
    /// <summary>
    /// This length covers the fixed fields up to offset 20 plus at least one byte of the computer
    /// name at offset 21.
    /// </summary>
    internal const int MinimumPacketLength = 22;

    public byte BeaconMajorVersion { get; set; }
    public byte BeaconMinorVersion { get; set; }
    public int ApplicationHostId { get; set; }
    public int VersionNumber { get; set; }
    public uint Role { get; set; }
    public IPAddress Host { get; set; }
    public ushort Port { get; set; }
    public string ComputerName { get; set; }
    public ushort? PortNew { get; set; }

    public XPlaneBeacon(IPAddress ipAddress, byte[] data)
    {
        ArgumentNullException.ThrowIfNull(data);

        if (data.Length < MinimumPacketLength)
        {
            throw new ArgumentException("Message too short", nameof(data));
        }

        this.Host = ipAddress;
        // The leading null-terminated header is read and discarded. The fixed fields are read at
        // offsets 5 to 20 in the platform's byte order.
        GetNullTerminatedString(data, 0);     // ignored

        this.BeaconMajorVersion = data[5];
        this.BeaconMinorVersion = data[6];
        this.ApplicationHostId = BitConverter.ToInt32(data, 7);
        this.VersionNumber = BitConverter.ToInt32(data, 11);
        this.Role = BitConverter.ToUInt32(data, 15);
        this.Port = BitConverter.ToUInt16(data, 19);

        this.ComputerName = GetNullTerminatedString(data, 21);

        // The new location begins after the computer name.
        var newOffset = 21 + this.ComputerName.Length + 1;
        // PortNew follows the name's terminating zero: for name "PC1" it sits at 21 + 3 + 1 = 25,
        // so the packet needs at least 27 bytes, otherwise PortNew stays null.
        if (data.Length < newOffset + 2)
        {
            return;
        }

        this.PortNew = BitConverter.ToUInt16(data, newOffset);
    }

    private static string GetNullTerminatedString(byte[] bytes, int index)
    {
        // Reads from index up to the first zero byte at or after it; if there is none, the string
        // runs to the end of the buffer.
        var end = Array.IndexOf(bytes, (byte)0, index);
        var length = end >= 0 ? end : bytes.Length;
        return Encoding.ASCII.GetString(bytes, index, length - index);
    }
}
