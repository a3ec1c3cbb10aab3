// Stand-in for X-Plane's UDP interface (no simulator runs on this machine): it answers RREF
// subscriptions at their frequency with the current value of each dataref and takes DREF writes.
// There is no flight model: the values change only when told to (Set, or a line on standard input).
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace IxlaZa.XPlane;

public sealed partial class XPlaneStandIn : IDisposable
{
    /// <summary>
    /// An A320 of the program's catalogue on X-Plane 12, parked with engines off at stand A10 of
    /// London Heathrow, the seeded departure.
    /// </summary>
    public static readonly IReadOnlyDictionary<string, string> Parked = new Dictionary<string, string>
    {
        ["sim/version/xplane_internal_version"] = "121000",
        ["sim/version/sim_build_string"] = "stand-in",
        ["sim/graphics/misc/outside_light_level_r"] = "0.8",
        ["sim/graphics/misc/outside_light_level_g"] = "0.8",
        ["sim/graphics/misc/outside_light_level_b"] = "0.8",
        ["sim/aircraft/engine/acf_num_engines"] = "2",
        ["sim/aircraft/controls/acf_flap_detents"] = "4",
        ["sim/aircraft/view/acf_descrip"] = "A320 with high fidelity system modelling",
        ["sim/aircraft/view/acf_ICAO"] = "A320",
        ["sim/aircraft/view/acf_ui_name"] = "ToLiSs A320 Hi Def",
        ["sim/aircraft/view/acf_relative_path"] = "ToLissA320/a320.acf",
        ["sim/aircraft/view/acf_livery_path"] = "ToLissA320/liveries/Northwind/",
        ["sim/flightmodel/position/latitude"] = "51.4713",
        ["sim/flightmodel/position/longitude"] = "-0.4493",
        ["sim/flightmodel/position/elevation"] = "25",
        ["sim/flightmodel/position/y_agl"] = "0",
        ["sim/cockpit2/gauges/indicators/altitude_ft_pilot"] = "83",
        ["sim/flightmodel/position/psi"] = "270",
        ["sim/flightmodel/position/magnetic_variation"] = "-1",
        ["sim/flightmodel/failures/onground_any"] = "1",
        ["sim/flightmodel/forces/g_nrml"] = "1",
        ["sim/flightmodel/engine/ENGN_running"] = "0",
        ["sim/cockpit/switches/gear_handle_status"] = "1",
        ["sim/flightmodel/weight/m_fuel_total"] = "3200",
        ["sim/flightmodel/weight/m_total"] = "62000",
        ["sim/time/sim_speed"] = "1",
        ["sim/time/ground_speed"] = "1",
        ["sim/operation/misc/frame_rate_period"] = "0.033",
        ["sim/cockpit2/switches/door_open"] = "1",
        ["sim/weather/aircraft/wind_now_direction_degt"] = "270",
        ["sim/weather/aircraft/wind_now_speed_msc"] = "4",
    };

    private const int PairsPerDatagram = 100;

    private readonly UdpClient _listener;
    private readonly UdpClient _sender = new(new IPEndPoint(IPAddress.Loopback, 0));
    private readonly ConcurrentDictionary<string, string> _values = new(Parked);
    private readonly ConcurrentDictionary<(IPEndPoint Client, int Index), Subscription> _subscriptions = new();
    private readonly CancellationTokenSource _stop = new();

    private sealed record Subscription(string Name, TimeSpan Interval)
    {
        public DateTime NextDue { get; set; } = DateTime.UtcNow;
    }

    public XPlaneStandIn(int port)
    {
        _listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
        Port = ((IPEndPoint)_listener.Client.LocalEndPoint!).Port;
        _ = Task.Run(ReceiveAsync);
        _ = Task.Run(SendAsync);
    }

    public int Port { get; }

    /// <summary>Sets a dataref: a number, or text for a string dataref; a number without an index sets every element of an array.</summary>
    public void Set(string name, string value) => _values[name] = value;

    /// <summary>A line "dataref value"; returns false when it is not one.</summary>
    public bool SetFromLine(string line)
    {
        var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length != 2 || parts[0].StartsWith('#')) return false;
        Set(parts[0], parts[1].Trim());
        return true;
    }

    public float Value(string name)
    {
        if (_values.TryGetValue(name, out var text) && TryParse(text, out var number)) return number;
        var element = ElementPattern().Match(name);
        if (!element.Success || !_values.TryGetValue(element.Groups[1].Value, out var whole)) return 0;
        if (TryParse(whole, out var all)) return all;
        var index = int.Parse(element.Groups[2].Value, CultureInfo.InvariantCulture);
        return index < whole.Length ? whole[index] : 0;
    }

    private static bool TryParse(string text, out float value) =>
        float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    [GeneratedRegex(@"^(.*)\[(\d+)\]$")]
    private static partial Regex ElementPattern();

    private async Task ReceiveAsync()
    {
        while (!_stop.IsCancellationRequested)
        {
            UdpReceiveResult message;
            try
            {
                message = await _listener.ReceiveAsync(_stop.Token);
            }
            catch (Exception) when (_stop.IsCancellationRequested)
            {
                return;
            }
            catch (SocketException)
            {
                continue;
            }

            var data = message.Buffer;
            if (data.Length < 5) continue;
            switch (Encoding.ASCII.GetString(data, 0, 4))
            {
                // RREF\0, int32 frequency, int32 index, name: frequency 0 ends the subscription.
                case "RREF" when data.Length >= 14:
                    var frequency = BitConverter.ToInt32(data, 5);
                    var key = (message.RemoteEndPoint, BitConverter.ToInt32(data, 9));
                    if (frequency <= 0)
                        _subscriptions.TryRemove(key, out _);
                    else
                        _subscriptions[key] = new Subscription(Text(data, 13), TimeSpan.FromSeconds(1.0 / frequency));
                    break;
                // DREF\0, float32 value, name.
                case "DREF" when data.Length >= 10:
                    Set(Text(data, 9), BitConverter.ToSingle(data, 5).ToString(CultureInfo.InvariantCulture));
                    break;
            }
        }
    }

    private static string Text(byte[] data, int offset)
    {
        var end = Array.IndexOf(data, (byte)0, offset);
        return Encoding.ASCII.GetString(data, offset, (end < 0 ? data.Length : end) - offset);
    }

    /// <summary>
    /// Answers from another port than the one the client sends to: on Linux a reply from that
    /// very port would go to the client's sending socket, which nobody reads.
    /// </summary>
    private async Task SendAsync()
    {
        using var timer = new PeriodicTimer(TimeSpan.FromMilliseconds(20));
        while (await Tick(timer))
        {
            var now = DateTime.UtcNow;
            var due = _subscriptions.Where(s => s.Value.NextDue <= now).ToList();
            foreach (var subscription in due)
            {
                subscription.Value.NextDue = now + subscription.Value.Interval;
            }

            // In index order, as X-Plane does: a string dataref is complete when its last element arrives.
            foreach (var client in due.OrderBy(s => s.Key.Index).GroupBy(s => s.Key.Client))
            {
                foreach (var chunk in client.Chunk(PairsPerDatagram))
                {
                    var datagram = new List<byte>(5 + chunk.Length * 8);
                    datagram.AddRange("RREF,"u8.ToArray());
                    foreach (var subscription in chunk)
                    {
                        datagram.AddRange(BitConverter.GetBytes(subscription.Key.Index));
                        datagram.AddRange(BitConverter.GetBytes(Value(subscription.Value.Name)));
                    }

                    try
                    {
                        await _sender.SendAsync(datagram.ToArray(), client.Key);
                    }
                    catch (SocketException)
                    {
                        // The client is gone: its subscriptions end.
                        foreach (var subscription in client) _subscriptions.TryRemove(subscription.Key, out _);
                    }
                }
            }
        }
    }

    private async Task<bool> Tick(PeriodicTimer timer)
    {
        try
        {
            return await timer.WaitForNextTickAsync(_stop.Token);
        }
        catch (OperationCanceledException)
        {
            return false;
        }
    }

    public void Dispose()
    {
        _stop.Cancel();
        _listener.Dispose();
        _sender.Dispose();
    }
}
