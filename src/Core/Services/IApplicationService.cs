/*
 * Central holder of application state. It exposes the signed-in user, the selected pilot, the
 * current booking and any pending continuation offer, and raises events when the user, pilot, API
 * connection, application state or booking change. Its methods move the app through
 * ApplicationState, from login and pilot selection through dispatch to flight start and end. Some
 * of these methods are async, while others return void.
 */
using System;
using System.Threading.Tasks;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.Events;

namespace IxlaZa.Core.Services;

public interface IApplicationService
{
    event EventHandler<UserEventArgs> UserChanged;

    event EventHandler<PilotEventArgs> PilotChanged;

    event EventHandler<ApiConnectionEventArgs> ApiConnectionChanged;

    event EventHandler<ApplicationStateEventArgs> ApplicationStateChanged;

    event EventHandler BookingRefreshed;

    ApplicationState ApplicationState { get; }

    User? SignedInUser { get; }

    Pilot? Pilot { get; }

    Booking? Flight { get; }

    ContinuationOffer? PendingContinuationOffer { get; }

    bool IsPilotAccepted { get; }

    Task Login(string email, string password);

    Task RefreshUser();

    Task RefreshBooking();

    Task AnswerContinuationAsync(bool accept);

    void CancelBooking();

    void SelectPilot(Pilot pilot);

    Task<bool> SwitchAirlineAsync(int airlineId);

    void Logout();

    void AcceptPilot();

    Task DispatchAndAcceptAsync(DispatchRequestDto dispatchRequest);

    void StartFlight();

    void CompleteFlight();

    void EndFlight();

    void CancelFlight();

    void UpdateDiscordConnection();
}
