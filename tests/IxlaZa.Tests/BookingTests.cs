/*
 * Runs the booking workflow against an API server that each test starts for itself, because xUnit
 * builds a new instance per test and calls InitializeAsync before it and DisposeAsync after it.
 * Tests book through TestHost.BookNwa101 and then either call the timetable, booking and
 * application services or render Timetable and EditDispatch and wait on their markup.
 */
using System.Globalization;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Navigation;
using IxlaZa.Core.Services;
using IxlaZa.Features.Dispatch;
using IxlaZa.Features.Timetable;

namespace IxlaZa.Tests;

public class BookingTests : IAsyncLifetime
{
    private Microsoft.AspNetCore.Builder.WebApplication _server = null!;
    private string _apiUrl = null!;

    public async Task InitializeAsync() => (_server, _apiUrl) = await TestHost.StartApiServer();

    public async Task DisposeAsync() => await _server.DisposeAsync();

    [Fact]
    public async Task PilotBooksAFlightFromTheTimetableAndCannotBookASecond()
    {
        using var services = TestHost.CreateServices(_apiUrl);
        var timetable = services.GetRequiredService<ITimetableService>();

        var application = await TestHost.BookNwa101(services);

        Assert.Equal(ApplicationState.ReadyToStart, application.ApplicationState);
        Assert.Equal("EGLL", application.Flight!.Departure.Ident);
        Assert.Equal(DispatchNetwork.Vatsim, application.Flight.Network);
        Assert.Equal("A10", application.Flight.DepartureGate);
        Assert.NotNull(application.Flight.DispatchId);
        // While the first booking is active, the API refuses any further booking. The same call
        // succeeds in the cancel test once that booking is gone.
        var second = await Assert.ThrowsAsync<ApiException>(() => timetable.BookFlightAsync(1, 3, 2));
        Assert.Equal(ApiRequestError.ActiveBookingExists, second.RequestError);
    }

    [Fact]
    public async Task TimetableShowsAFailedLoadWithTryAgainAndReloadsForTheNextSignIn()
    {
        using var context = TestHost.CreateContext(_apiUrl);
        var application = context.Services.GetRequiredService<IApplicationService>();
        await application.Login("pilot@example.org", "pilot123");
        // Signing in happens while the server is up, and disposing it before Timetable renders
        // makes the first timetable load fail.
        await _server.DisposeAsync();

        var cut = context.Render<Timetable>();
        cut.WaitForAssertion(() => Assert.Contains("Could not connect to the server.", cut.Markup), TimeSpan.FromSeconds(10));
        // The failure must appear as an error with a retry, not as an empty list of airline
        // memberships.
        Assert.DoesNotContain("No airline memberships", cut.Markup);

        (_server, _) = await TestHost.StartApiServer(new Uri(_apiUrl).Port);
        // The restarted server is held in _server again, so DisposeAsync stops it. It listens on
        // the old port, so the URL the services were built with still reaches it.
        cut.FindAll("button").Single(b => b.TextContent.Trim() == "Try Again").Click();
        cut.WaitForAssertion(() => Assert.Contains("Frankfurt am Main", cut.Markup), TimeSpan.FromSeconds(10));

        // After a new sign-in the page must load its timetable again and, once loading ends, show
        // Frankfurt am Main.
        await cut.InvokeAsync(() => application.Login("copilot@example.org", "copilot123"));
        cut.WaitForAssertion(() => Assert.DoesNotContain("Loading timetable", cut.Markup), TimeSpan.FromSeconds(10));
        Assert.Contains("Frankfurt am Main", cut.Markup);
    }

    [Fact]
    public async Task PilotChangesTheGatePrefilesAndCancelsThenBooksAgain()
    {
        using var services = TestHost.CreateServices(_apiUrl);
        var application = await TestHost.BookNwa101(services);
        var bookings = services.GetRequiredService<IBookingService>();
        var flight = application.Flight!;

        // ChangeGate without a StandId only lists the stands with their Occupied flags. With a
        // StandId, it moves the booking to that stand.
        var stands = (await bookings.ChangeGate(new ChangeGateRequestDto { AirlineId = 1, BookingId = flight.Id }))!.AvailableStands!;
        Assert.True(stands.Single(s => s.Name == "B34").Occupied);
        Assert.False(stands.Single(s => s.Name == "A12").Occupied);
        var occupied = await Assert.ThrowsAsync<ApiException>(() =>
            bookings.ChangeGate(new ChangeGateRequestDto { AirlineId = 1, BookingId = flight.Id, StandId = stands.Single(s => s.Name == "B34").Id }));
        Assert.Contains("STAND_OCCUPIED", occupied.Message);
        await bookings.ChangeGate(new ChangeGateRequestDto { AirlineId = 1, BookingId = flight.Id, StandId = stands.Single(s => s.Name == "A12").Id });
        // The gate is checked only after RefreshBooking reloads the booking from the server.
        await application.RefreshBooking();
        Assert.Equal("A12", application.Flight!.DepartureGate);

        var prefile = await bookings.Prefile(new PrefileRequestDto { AirlineId = 1, DispatchId = flight.DispatchId! });
        Assert.StartsWith("https://my.vatsim.net/", prefile!.VatsimPrefileUrl);
        Assert.Contains("callsign=NWA101", prefile.VatsimPrefileUrl);

        await bookings.CancelBooking(new BookingCancelRequestDto { AirlineId = 1, BookingId = flight.Id });
        // The booking is cancelled on the server and then in the application service, before the
        // test checks that none remains.
        application.CancelBooking();
        Assert.Null(await bookings.GetBooking(1));
        var again = await services.GetRequiredService<ITimetableService>().BookFlightAsync(1, 3, 2);
        Assert.Equal("EDDF", again!.Booking!.DepartureAirport.Identifier);
    }

    [Fact]
    public async Task EditDispatchRefusesAnOverweightPayloadAndSendsTheChangedDepartureTime()
    {
        // A pilot whose calendar is not the Gregorian one.
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        using var context = TestHost.CreateContext(_apiUrl);
        var application = await TestHost.BookNwa101(context.Services);
        var cut = context.Render<EditDispatch>();

        // Numeric input 1 is the passenger count and input 3 is the cargo, as the later asserts
        // show. With 300 passengers, the API refuses the dispatch.
        cut.FindAll("input[type=number]")[1].Change("300");
        cut.FindAll("button").Single(b => b.TextContent.Trim() == "Update Dispatch").Click();
        cut.WaitForAssertion(() => Assert.Contains("DISPATCH_FAILED", cut.Markup), TimeSpan.FromSeconds(10));
        // A refused update leaves the page at AppPage.Login, while a successful one below ends on
        // AppPage.Bookings.
        Assert.Equal(AppPage.Login, context.Services.GetRequiredService<NavigationService>().CurrentPage);

        cut.FindAll("input[type=number]")[1].Change("150");
        cut.FindAll("input[type=number]")[3].Change("4200");
        var booked = application.Flight!.DepartureTime;
        cut.FindAll("button").Single(b => b.TextContent.Trim() == "Update Dispatch").Click();

        cut.WaitForAssertion(() => Assert.Equal(AppPage.Bookings, context.Services.GetRequiredService<NavigationService>().CurrentPage), TimeSpan.FromSeconds(10));
        Assert.Equal(150, application.Flight!.Passengers);
        Assert.Equal(4200, application.Flight.Cargo);
        Assert.Equal(booked, application.Flight.DepartureTime);

        // The typed wall-clock time, in ISO Gregorian form under the Thai culture, must come back
        // as the same time in UTC.
        cut.Find("input[type=datetime-local]").Change("2026-12-15T09:05:00");
        cut.FindAll("button").Single(b => b.TextContent.Trim() == "Update Dispatch").Click();
        cut.WaitForAssertion(() => Assert.Equal(new DateTime(2026, 12, 15, 9, 5, 0, DateTimeKind.Utc), application.Flight!.DepartureTime), TimeSpan.FromSeconds(10));
    }
}
