/*
 * Checks the live map end to end against a test API server: it books NWA101 for the seeded pilot,
 * reports the pilot's own position, then renders the map and expects exactly one aircraft, the
 * server's seeded flight, drawn through the mapInterop JavaScript calls. Clicking that marker
 * shows its pilot and altitude, and Follow pans the map to it.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Services;
using IxlaZa.Features.LiveMap;

namespace IxlaZa.Tests;

public class LiveMapTests
{
    [Fact]
    public async Task LiveMapShowsTheAirlinesOtherFlightsAndTheDetailsOfTheSelectedOne()
    {
        var (server, apiUrl) = await TestHost.StartApiServer();
        await using var _ = server;
        using var context = TestHost.CreateContext(apiUrl);
        var application = await TestHost.BookNwa101(context.Services);
        // The pilot's own position report: the own aircraft is drawn from the simulator, not from the list.
        await context.Services.GetRequiredService<IApiClientV1>().PositionReport(new PositionReportRequestDto
        {
            AirlineId = 1, BookingId = application.Flight!.Id, Timestamp = DateTime.UtcNow, Altitude = 83, MagneticHeading = 270,
            TrueHeading = 270, Latitude = 51.4713, Longitude = -0.4493, GroundSpeed = 0, DistanceRemaining = 706, Phase = 0, TimeRemaining = "01:35"
        });
        // The expected marker values are read from the test server's own store rather than written
        // out, so they follow whatever that store seeds.
        var seeded = server.Services.GetRequiredService<ApiServer.Store>().SeededFlight;

        var cut = context.Render<LiveMap>();

        cut.WaitForAssertion(() => Assert.Contains("1 aircraft", cut.Markup), TimeSpan.FromSeconds(10));
        // Single fails if the own aircraft was also sent as a marker; argument 1 is the marker
        // key, argument 2 the latitude and argument 5 the type shown.
        var marker = context.JSInterop.Invocations["mapInterop.setMarker"].Single();
        Assert.Equal($"pilot-{seeded.Id}", marker.Arguments[1]);
        Assert.Equal(seeded.LastPosition!.Latitude, (double)marker.Arguments[2]!, 4);
        Assert.Equal("A320", marker.Arguments[5]);

        await cut.InvokeAsync(() => cut.Instance.OnMarkerClicked($"pilot-{seeded.Id}"));
        Assert.Contains("Jordan Captain", cut.Markup);
        Assert.Contains("34,000 ft", cut.Markup);

        cut.FindAll("button").Single(b => b.TextContent.Contains("Follow")).Click();
        Assert.Contains(context.JSInterop.Invocations["mapInterop.panTo"], i => (double)i.Arguments[1]! == seeded.LastPosition.Latitude);
    }
}
