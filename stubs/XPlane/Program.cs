// Stand-in for X-Plane's UDP interface on 127.0.0.1. Start: dotnet run --project stubs/XPlane [-- --port 49000]
// Each line on standard input, "dataref value", sets a value (see the README for a whole flight).
using IxlaZa.XPlane;

var port = args.Length == 2 && args[0] == "--port" ? int.Parse(args[1]) : 49000;
using var xplane = new XPlaneStandIn(port);
Console.WriteLine($"X-Plane stand-in on 127.0.0.1:{xplane.Port}; type \"dataref value\" lines.");

while (Console.ReadLine() is { } line)
{
    if (line.Trim().Length > 0 && !xplane.SetFromLine(line))
    {
        Console.WriteLine("Expected: dataref value");
    }
}

// Standard input closed: keep answering until stopped.
await Task.Delay(Timeout.Infinite);
