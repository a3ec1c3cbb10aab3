/*
 * Tests filing a flight report after a simulated NWA101 flight. Each test starts its own API
 * server and bUnit context, and clears any recoverable flight before and after. It flies through
 * TestHost.Flight, hands the final state to the simulator service and renders PirepReview. Landing
 * at EDDF files normally into the logbook, while landing at LFPG makes the server offer a
 * continuation to EDDF, which one test accepts and another declines.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Navigation;
using IxlaZa.Core.Services;
using IxlaZa.Features.Logbook;
using IxlaZa.Features.Pirep;

namespace IxlaZa.Tests;

public class PirepTests : IAsyncLifetime
{
    /// <summary>
    /// Pairs are latitude then longitude; the EDDF pair is the booked destination and the LFPG pair
    /// a diversion that brings the continuation offer.
    /// </summary>
    private static readonly (double, double) EddfRunway = (50.0365, 8.53), EddfStandA20 = (50.0495, 8.5710);
    private static readonly (double, double) LfpgRunway = (49.0097, 2.50), LfpgStandE22 = (49.0044, 2.5703);

    private Microsoft.AspNetCore.Builder.WebApplication _server = null!;
    private BunitContext _context = null!;

    public async Task InitializeAsync()
    {
        (_server, var apiUrl) = await TestHost.StartApiServer();
        _context = TestHost.CreateContext(apiUrl);
        // Clearing first keeps a checkpoint left by an earlier test from being offered, since all
        // tests share one settings folder.
        _context.Services.GetRequiredService<IFlightRecoveryService>().Clear();
    }

    public async Task DisposeAsync()
    {
        _context.Services.GetRequiredService<IFlightRecoveryService>().Clear();
        _context.Dispose();
        await _server.DisposeAsync();
    }

    private ApiServer.Store Store => _server.Services.GetRequiredService<ApiServer.Store>();

    /// <summary>Flies NWA101 to the given runway and stand, and opens the flight report with it.</summary>
    private async Task<IRenderedComponent<PirepReview>> FlyAndReview((double, double) runway, (double, double) stand)
    {
        var application = await TestHost.BookNwa101(_context.Services);
        var flight = new TestHost.Flight(_context.Services.GetRequiredService<IFlightDataProcessingService>(), application.Flight!);
        await flight.FlyTo(runway, stand);
        _context.Services.GetRequiredService<ISimulatorDataService>()
            .RestoreFlight(application.Pilot!, application.Flight!, flight.State.ToSnapshot(), DateTime.UtcNow);
        return _context.Render<PirepReview>();
    }

    /// <summary>NWA101 lands at LFPG instead of EDDF; filing it brings the offer to continue.</summary>
    private async Task<IRenderedComponent<PirepReview>> FileDivertedFlight()
    {
        var cut = await FlyAndReview(LfpgRunway, LfpgStandE22);
        Click(cut, "Submit PIREP");
        cut.WaitForAssertion(() => Assert.Contains("Continue to EDDF?", cut.Markup), TimeSpan.FromSeconds(10));
        return cut;
    }

    /// <summary>
    /// First, not Single: buttons match by substring, so the first button whose text contains the
    /// phrase is clicked.
    /// </summary>
    private static void Click(IRenderedComponent<PirepReview> cut, string text) =>
        cut.FindAll("button").First(b => b.TextContent.Contains(text)).Click();

    [Fact]
    public async Task FlownFlightIsFiledWithItsCommentAndShowsInTheLogbookWithItsLog()
    {
        var cut = await FlyAndReview(EddfRunway, EddfStandA20);
        // -180 is the VerticalSpeedTouchdown set on the landing sample in TestHost.Flight.FlyTo.
        Assert.Contains("-180", cut.Markup);

        cut.Find("textarea").Change("Smooth flight");
        Click(cut, "Submit PIREP");

        var navigation = _context.Services.GetRequiredService<NavigationService>();
        cut.WaitForAssertion(() => Assert.Equal(AppPage.Logbook, navigation.CurrentPage), TimeSpan.FromSeconds(10));
        var pirep = Store.Pireps.Single();
        Assert.Equal(("Smooth flight", "EDDF", -180), (pirep.Comment, pirep.Arrival, pirep.LandingRate));
        Assert.Contains(pirep.Log, l => l.Message == "Arrived at stand A20");

        var logbook = _context.Render<Logbook>();
        logbook.WaitForAssertion(() => Assert.Contains("NWA101", logbook.Markup), TimeSpan.FromSeconds(10));
        logbook.Find(".lb-row").Click();
        logbook.WaitForAssertion(() => Assert.Contains("Arrived at stand A20", logbook.Markup));
        // A second report for the same booking is refused by the server with
        // BookingAlreadyHasPirep, even with an empty log and comment.
        var again = await Assert.ThrowsAsync<ApiException>(() => _context.Services.GetRequiredService<IApiClientV1>()
            .PilotReport(new PilotReportRequestDto { AirlineId = 1, BookingId = pirep.Booking.Id, Log = [], Comment = "" }));
        Assert.Equal(ApiRequestError.BookingAlreadyHasPirep, again.RequestError);
    }

    [Fact]
    public async Task DivertedFlightIsOfferedTheContinuationWhichAcceptingBooks()
    {
        var cut = await FileDivertedFlight();

        Click(cut, "Yes, continue");

        var application = _context.Services.GetRequiredService<IApplicationService>();
        cut.WaitForAssertion(() => Assert.Equal(AppPage.Bookings, _context.Services.GetRequiredService<NavigationService>().CurrentPage), TimeSpan.FromSeconds(10));
        // Accepting books a new leg from where the flight ended, LFPG, to the original
        // destination, EDDF, and leaves the application ready to start it.
        Assert.Equal(("LFPG", "EDDF"), (application.Flight!.Departure.Ident, application.Flight.Arrival.Ident));
        Assert.Equal(ApplicationState.ReadyToStart, application.ApplicationState);
        // Answering the same offer again is refused, so a continuation can only be started once.
        var twice = await Assert.ThrowsAsync<ApiException>(() => _context.Services.GetRequiredService<IBookingService>()
            .AnswerContinuation(1, Store.Pireps.Single().Booking.Id, true));
        Assert.Equal(ApiRequestError.ContinuationAlreadyStarted, twice.RequestError);
    }

    [Fact]
    public async Task DecliningTheContinuationClearsTheOffer()
    {
        var cut = await FileDivertedFlight();

        Click(cut, "No, I'm done");

        cut.WaitForAssertion(() => Assert.Equal(AppPage.Logbook, _context.Services.GetRequiredService<NavigationService>().CurrentPage), TimeSpan.FromSeconds(10));
        var state = await _context.Services.GetRequiredService<IBookingService>().GetBookingState(1);
        // After declining, the pilot has neither an open booking nor a pending offer.
        Assert.Null(state!.Booking);
        Assert.Null(state.ContinuationOffer);
    }
}
