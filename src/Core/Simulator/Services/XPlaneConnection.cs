/*
 * Talks to X-Plane over UDP: a sender socket connected to the simulator sends commands, dataref
 * writes and RREF subscription requests, and a receiver socket bound to the sender's own local
 * endpoint takes the replies. ConnectAsync must run first. It probes the port and then starts a
 * background loop that hands every received packet to ParseMessage. Each subscription gets ids
 * from a running counter, and the shared subscribedDataRefs map routes each incoming id/value pair
 * to its XPlaneDataRef, or to the XPlaneDataRefString that owns one id per character.
 */
namespace IxlaZa.Core.Simulator.Services;

using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;

using log4net;

using IxlaZa.Core.Logging;
using IxlaZa.Core.Simulator.Exceptions;
using IxlaZa.Core.Simulator.Interfaces;

/// <remarks>
/// X-Plane Data Types https://developer.x-plane.com/sdk/XPLMDataAccess/
/// </remarks>
internal class XPlaneConnection : IDisposable
{
    private static readonly ILog Log = AppLogger.For<XPlaneConnection>();
    private bool disposedValue;
    private readonly CancellationTokenSource receiveCancellationTokenSource;
    private readonly UdpClient udpSender;
    private readonly UdpClient udpReceiver;
    /// <summary>
    /// Next sender id to hand out. It starts at 1, grows by one per number subscription and by the
    /// length per string, and goes back to 1 only when all datarefs are deregistered. These ids
    /// come back in each record, so they must stay unique while subscribed.
    /// </summary>
    private int dataRefIndex;

    /// <summary>
    /// Keyed by sender index. A string dataref is stored once per character, so several keys can
    /// point to the same object. Concurrent, because the receive task reads it while callers
    /// register and deregister.
    /// </summary>
    private readonly IDictionary<int, IXPlaneDataRef> subscribedDataRefs;

    /// <summary>
    /// Set in UTC after each RREF packet that passes the length and header check, even when none of
    /// its ids match. It stays null until then.
    /// </summary>
    public DateTime? LastMessageTime { get; private set; }

    public XPlaneConnection()
    {
        this.receiveCancellationTokenSource = new CancellationTokenSource();
        this.udpSender = new UdpClient();
        // Both sockets turn off exclusive address use so the receiver can later bind to the very
        // endpoint the sender already holds.
        this.udpSender.ExclusiveAddressUse = false;
        this.udpReceiver = new UdpClient();
        this.udpReceiver.ExclusiveAddressUse = false;
        this.dataRefIndex = 1;

        this.subscribedDataRefs = new ConcurrentDictionary<int, IXPlaneDataRef>();
    }

    public async Task ConnectAsync(string ip, int port)
    {
        this.ThrowIfDisposed();
        // UDP Connect only fixes the default remote end and lets the OS pick a local port; no
        // packet is exchanged here. IPAddress.Parse throws on a malformed address string.
        this.udpSender.Connect(IPAddress.Parse(ip), port);

        if (this.udpSender.Client.LocalEndPoint is not IPEndPoint localHost)
        {
            throw new Exception("No local end point");
        }

        // Binding the receiver to the sender's local endpoint makes replies sent to the sender's
        // port arrive on this socket.
        this.udpReceiver.Client.Bind(localHost);

        try
        {
            // The probe sends a harmless command and waits 50 ms for any answer.
            await this.SendCommandAsync("sim/none/none");
            using CancellationTokenSource source = new();
            source.CancelAfter(50);
            _ = await this.udpReceiver.ReceiveAsync(source.Token);
            // A response means the wrong port: another program is using it.
            throw new SimulatorNotConnectedException("Another program answered on the X-Plane port");
        }
        catch (OperationCanceledException)
        {
            // Token expired after no response => successfully connected to port
        }
        catch (SocketException ex) when (ex.SocketErrorCode == SocketError.ConnectionReset)
        {
            // A reset error on the socket after the probe is taken to mean nothing is listening on
            // that port.
            throw new SimulatorNotConnectedException("No listening UDP connection", ex);
        }

        var token = this.receiveCancellationTokenSource.Token;
        // The receive loop starts only once the probe passes and is not awaited. It runs until
        // Dispose cancels the token.
        _ = Task.Run(async () =>
        {
            while (true)
            {
                try
                {
                    var data = await this.udpReceiver.ReceiveAsync(token);
                    this.ParseMessage(data);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (ObjectDisposedException e)
                {
                    Log.Warn($"X-Plane UDP client was disposed when trying to access it", e);
                    break;
                }
                catch (SocketException ex) when (ex.SocketErrorCode == SocketError.ConnectionReset)
                {
                    // A reset does not end the loop; receiving goes on with the next packet.
                    Log.Warn("X-Plane UDP connection reset", ex);
                }
                catch (Exception ex)
                {
                    // Any other failure, including one thrown inside ParseMessage, ends the loop
                    // and stops all further updates from this connection.
                    Log.Error("Unknown exception when receiving data from X-Plane UDP connection", ex);
                    break;
                }
            }
        }, token);

    }

    public void SendCommand(string command)
    {
        XPlaneMessage message = new XPlaneMessage();
        message.Add("CMND");
        message.Add(command);
        var messageBuffer = message.GetBytes();
        this.udpSender.Send(messageBuffer, messageBuffer.Length);
    }

    public async Task SendCommandAsync(string command)
    {
        XPlaneMessage message = new XPlaneMessage();
        message.Add("CMND");
        message.Add(command);
        var messageBuffer = message.GetBytes();
        _ = await this.udpSender.SendAsync(messageBuffer, messageBuffer.Length);
    }

    public void SetDataRef(string dataRefName, float value)
    {
        XPlaneMessage message = new XPlaneMessage();
        message.Add("DREF");
        message.Add(value);
        // A DREF packet is the header, the float value, and then the dataref name padded with
        // zeros to 500 bytes.
        message.Add(dataRefName, 500);
        var messageBuffer = message.GetBytes();
        _ = this.udpSender.Send(messageBuffer, messageBuffer.Length);
    }

    private void ParseMessage(UdpReceiveResult data)
    {
        // Packets shorter than 13 bytes (5 header bytes plus one 8-byte record) or not headed RREF
        // are dropped without updating LastMessageTime.
        if (data.Buffer.Length < 13 || Encoding.ASCII.GetString(data.Buffer, 0, 4) != "RREF")
        {
            return;
        }

        // Records start after the 4-byte header and its terminating byte, and each is a 4-byte id
        // followed by a 4-byte float in the platform's byte order. A 21-byte packet yields records
        // at offsets 5 and 13. Any trailing bytes shorter than a record are ignored.
        var offset = 5;
        while (offset <= data.Buffer.Length - 8)
        {
            int id = BitConverter.ToInt32([
                data.Buffer[offset],
                data.Buffer[offset + 1],
                data.Buffer[offset + 2],
                data.Buffer[offset + 3],
            ]);
            var valueOffset = offset + 4;
            float value = BitConverter.ToSingle([
                data.Buffer[valueOffset],
                data.Buffer[valueOffset + 1],
                data.Buffer[valueOffset + 2],
                data.Buffer[valueOffset + 3],
            ]);
            offset = valueOffset + 4;

            // Unknown ids are skipped. A string dataref receives each of its ids and works out for
            // itself which character slot to fill.
            if (this.subscribedDataRefs.TryGetValue(id, out var dataRef))
            {
                dataRef.SetValue(id, value);
            }
        }
        this.LastMessageTime = DateTime.UtcNow;
    }

    private byte[] CreateDataRefMessage(XPlaneDataRef dataRef, int frequency)
    {
        XPlaneMessage message = new XPlaneMessage();
        message.Add("RREF");
        // An RREF request is the header, the frequency, the sender id, and the name padded to 400
        // bytes. The id is what ParseMessage later uses to route each value.
        message.Add(frequency);
        message.Add(dataRef.SenderIndex);
        message.Add(dataRef.Name, 400);
        return message.GetBytes();
    }

    private byte[] CreateDataRefMessage(XPlaneDataRefString dataRef, int offset, int frequency)
    {
        XPlaneMessage message = new XPlaneMessage();
        message.Add("RREF");
        message.Add(frequency);
        // Each character is subscribed on its own: with SenderIndexStart 10 and offset 2, the
        // request asks for name[2] under id 12.
        message.Add(dataRef.SenderIndexStart + offset);
        message.Add($"{dataRef.Name}[{offset}]", 400);
        return message.GetBytes();
    }

    public XPlaneDataRef RegisterDataRef(string dataRefName, int frequency)
    {
        // The map entry is added before the request is sent, so the first reply can already be
        // routed. IDictionary.Add throws on a key that is already present.
        XPlaneDataRef dataRef = new XPlaneDataRef(dataRefName, this.dataRefIndex++);
        this.subscribedDataRefs.Add(dataRef.SenderIndex, dataRef);
        var messageBuffer = this.CreateDataRefMessage(dataRef, frequency);
        _ = this.udpSender.Send(messageBuffer, messageBuffer.Length);
        return dataRef;
    }

    public async Task<XPlaneDataRef> RegisterDataRefAsync(string dataRefName, int frequency)
    {
        XPlaneDataRef dataRef = new(dataRefName, this.dataRefIndex++);
        this.subscribedDataRefs.Add(dataRef.SenderIndex, dataRef);
        var messageBuffer = this.CreateDataRefMessage(dataRef, frequency);
        _ = await this.udpSender.SendAsync(messageBuffer, messageBuffer.Length);
        return dataRef;
    }

    public XPlaneDataRef RegisterDataRef(string dataRefName, int index, int frequency)
    {
        return this.RegisterDataRef($"{dataRefName}[{index}]", frequency);
    }

    public async Task<XPlaneDataRef> RegisterDataRefAsync(string dataRefName, int index, int frequency)
    {
        return await this.RegisterDataRefAsync($"{dataRefName}[{index}]", frequency);
    }

    public XPlaneDataRefString RegisterDataRefString(string dataRefName, int length, int frequency)
    {
        // Arguments are evaluated left to right, so the start is the current counter and the end
        // is the counter after adding length - 1; the next line steps past the end. With the
        // counter at 5 and length 3, the string owns ids 5 to 7 and the counter becomes 8.
        XPlaneDataRefString dataRef = new XPlaneDataRefString(dataRefName, length, this.dataRefIndex, this.dataRefIndex += length - 1);
        this.dataRefIndex++;
        for (int i = 0; i < length; i++)
        {
            // The same object is stored under each of its ids, and one request is sent per
            // character.
            this.subscribedDataRefs.Add(dataRef.SenderIndexStart + i, dataRef);
            var messageBuffer = this.CreateDataRefMessage(dataRef, i, frequency);
            _ = this.udpSender.Send(messageBuffer, messageBuffer.Length);
            // There is one 100 ms pause, after the 102nd request; later requests follow without
            // further pauses.
            if (i == 101)
            {
                Thread.Sleep(100);
            }
        }
        return dataRef;
    }

    public async Task<XPlaneDataRefString> RegisterDataRefStringAsync(string dataRefName, int length, int frequency)
    {
        XPlaneDataRefString dataRef = new(dataRefName, length, this.dataRefIndex, this.dataRefIndex += length - 1);
        this.dataRefIndex++;
        for (var i = 0; i < length; i++)
        {
            this.subscribedDataRefs.Add(dataRef.SenderIndexStart + i, dataRef);
            var messageBuffer = this.CreateDataRefMessage(dataRef, i, frequency);
            _ = await this.udpSender.SendAsync(messageBuffer, messageBuffer.Length);
            // Throttle if we send to many in one packet
            if (i == 101)
            {
                await Task.Delay(100);
            }
        }
        return dataRef;
    }

    public void DeRegisterAllDataRefs()
    {
        var deregistered = 0;
        // Ordering by key walks the subscriptions in id order. Distinct folds the many entries of
        // one string dataref into one object, compared by reference because these classes do not
        // override Equals.
        foreach (var dataRef in this.subscribedDataRefs.OrderBy(s => s.Key).Select(s => s.Value).Distinct())
        {
            // deregistered counts requests sent since the last pause. A number dataref adds one,
            // and the 100 ms pause comes only once that count has already passed 140.
            if (dataRef is XPlaneDataRef floatDataRef)
            {
                // Throttle if it might become too much
                if (deregistered > 140)
                {
                    Thread.Sleep(100);
                    deregistered = 0;
                }
                this.DeRegisterDataRef(floatDataRef);
                deregistered++;
            }
            else if (dataRef is XPlaneDataRefString stringDataRef)
            {
                // A string sends one request per id, so its whole count is checked in advance.
                // With 130 already sent and 20 due, 150 exceeds 140, so the method pauses, resets
                // the count, and ends at 20.
                var toDeregister = stringDataRef.SenderIndexEnd - stringDataRef.SenderIndexStart + 1;
                // Throttle if it might become too much
                if (deregistered + toDeregister > 140)
                {
                    Thread.Sleep(100);
                    deregistered = 0;
                }
                this.DeRegisterDataRef(stringDataRef);
                deregistered += toDeregister;

            }
        }
        // Only here are map entries removed and the counter reset. The single DeRegisterDataRef
        // methods send requests but leave the map as it is.
        this.subscribedDataRefs.Clear();
        this.dataRefIndex = 1;
    }

    public async Task DeRegisterAllDataRefsAsync()
    {
        var deregistered = 0;
        // Uses the same ordering, throttling and reset as DeRegisterAllDataRefs, with awaited
        // delays instead of blocking sleeps.
        foreach (var dataRef in this.subscribedDataRefs.OrderBy(s => s.Key).Select(s => s.Value).Distinct())
        {
            if (dataRef is XPlaneDataRef floatDataRef)
            {
                // Throttle if it might become too much
                if (deregistered > 140)
                {
                    await Task.Delay(100);
                    deregistered = 0;
                }
                await this.DeRegisterDataRefAsync(floatDataRef);
                deregistered++;
            }
            else if (dataRef is XPlaneDataRefString stringDataRef)
            {
                var toDeregister = stringDataRef.SenderIndexEnd - stringDataRef.SenderIndexStart + 1;
                // Throttle if it might become too much
                if (deregistered + toDeregister > 140)
                {
                    await Task.Delay(100);
                    deregistered = 0;
                }
                await this.DeRegisterDataRefAsync(stringDataRef);
                deregistered += toDeregister;

            }
        }
        this.subscribedDataRefs.Clear();
        this.dataRefIndex = 1;
    }

    /// <summary>
    /// Dispatches on the runtime type; any other IXPlaneDataRef implementation is ignored without
    /// sending anything.
    /// </summary>
    public void DeRegisterDataRef(IXPlaneDataRef dataRef)
    {
        if (dataRef is XPlaneDataRef floatDataRef)
        {
            this.DeRegisterDataRef(floatDataRef);
        }
        else if (dataRef is XPlaneDataRefString stringDataRef)
        {
            this.DeRegisterDataRef(stringDataRef);
        }
    }

    public void DeRegisterDataRef(XPlaneDataRef dataRef)
    {
        // Every deregister method here ends a subscription by resending the same request with
        // frequency 0.
        var messageBuffer = this.CreateDataRefMessage(dataRef, 0);
        _ = this.udpSender.Send(messageBuffer, messageBuffer.Length);
    }

    public async Task DeRegisterDataRefAsync(XPlaneDataRef dataRef)
    {
        var messageBuffer = this.CreateDataRefMessage(dataRef, 0);
        _ = await this.udpSender.SendAsync(messageBuffer, messageBuffer.Length);
    }

    public void DeRegisterDataRef(XPlaneDataRefString dataRef)
    {
        // The character position is rebuilt as id - SenderIndexStart, so name[0] through
        // name[length - 1] are cancelled with no pause between sends.
        for (int i = dataRef.SenderIndexStart; i <= dataRef.SenderIndexEnd; i++)
        {
            XPlaneMessage message = new XPlaneMessage();
            message.Add("RREF");
            message.Add(0);
            message.Add(i);
            message.Add($"{dataRef.Name}[{i - dataRef.SenderIndexStart}]", 400);
            var messageBuffer = message.GetBytes();
            _ = this.udpSender.Send(messageBuffer, messageBuffer.Length);
        }
    }

    public async Task DeRegisterDataRefAsync(XPlaneDataRefString dataRef)
    {
        for (int i = dataRef.SenderIndexStart; i <= dataRef.SenderIndexEnd; i++)
        {
            XPlaneMessage message = new XPlaneMessage();
            message.Add("RREF");
            message.Add(0);
            message.Add(i);
            message.Add($"{dataRef.Name}[{i - dataRef.SenderIndexStart}]", 400);
            var messageBuffer = message.GetBytes();
            _ = await this.udpSender.SendAsync(messageBuffer, messageBuffer.Length);
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!this.disposedValue)
        {
            if (disposing)
            {
                // The token is cancelled before the sockets are disposed, so the loop normally
                // ends on cancellation. Calls after disposedValue is set do nothing.
                this.receiveCancellationTokenSource.Cancel();
                this.receiveCancellationTokenSource.Dispose();
                this.udpReceiver.Dispose();
                this.udpSender.Dispose();
            }

            this.disposedValue = true;
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void ThrowIfDisposed()
    {
        ObjectDisposedException.ThrowIf(this.disposedValue, this);
    }
}

/// <summary>
/// One numeric subscription that keeps the last value received under its sender id.
/// </summary>
internal class XPlaneDataRef : IXPlaneDataRef
{
    private bool isValid;
    public string Name { get; }

    public int SenderIndex { get; }

    public float Value { get; private set; }

    public bool IsValid => this.isValid;

    public XPlaneDataRef(string name, int senderIndex)
    {
        this.Name = name;
        this.SenderIndex = senderIndex;
        this.isValid = false;
    }

    /// <summary>
    /// Values for any other id are ignored. IsValid turns true with the first matching value and
    /// stays true.
    /// </summary>
    public void SetValue(int index, float value)
    {
        if (index != this.SenderIndex)
        {
            return;
        }
        this.Value = value;
        this.isValid = true;
    }
}

/// <summary>
/// One string subscription spread over consecutive ids, one per character, and rebuilt in a byte
/// buffer of the given length.
/// </summary>
internal class XPlaneDataRefString : IXPlaneDataRef
{
    private readonly int length;
    private byte[] newValue;
    private bool isValid;

    public string Name { get; }

    public int SenderIndexStart { get; }
    public int SenderIndexEnd { get; }

    public string Value { get; private set; }

    public XPlaneDataRefString(string name, int length, int senderIndexStart, int senderIndexEnd)
    {
        this.Name = name;
        this.SenderIndexStart = senderIndexStart;
        this.SenderIndexEnd = senderIndexEnd;
        this.length = length;
        this.newValue = new byte[length];
        this.isValid = false;
    }

    public bool IsValid => this.isValid;

    public void SetValue(int index, float value)
    {
        if (index < this.SenderIndexStart || index > this.SenderIndexEnd)
        {
            return;
        }

        // Each value is a character code for slot index - SenderIndexStart. Arrival of slot 0
        // clears the buffer and starts a new string.
        var offset = index - this.SenderIndexStart;

        if (index == this.SenderIndexStart)
        {
            this.newValue = new byte[this.length];
        }
        this.newValue[offset] = (byte)value;

        // The string is published only when the last slot arrives, as ASCII up to the first zero
        // byte. Until then Value keeps the previous string, or null.
        if (index == this.SenderIndexEnd)
        {
            string tempValue = Encoding.ASCII.GetString(this.newValue.TakeWhile(b => b != 0x00).ToArray());
            // If the last seven characters are one repeated character, every trailing copy of it
            // is trimmed: "ABCxxxxxxx" becomes "ABC", while "ABCxx" stays as it is.
            if (tempValue.Length >= 7)
            {
                var last7 = tempValue.Substring(tempValue.Length - 7);
                List<char> chars = last7.Distinct().ToList();
                if (chars.Count == 1)
                {
                    tempValue = tempValue.TrimEnd(chars[0]);
                }
            }
            this.Value = tempValue;
            this.isValid = true;
        }
    }
}
