/*
 * Drives the app's session and flight lifecycle: signing in, choosing a pilot, loading the
 * booking, then starting, completing, filing or cancelling a flight. Every change to the user,
 * pilot, booking or flight flags ends in ChangeApplicationState, which derives the single
 * ApplicationState from those fields in a fixed priority order and raises ApplicationStateChanged
 * only when it differs. Simulator data, simulator connection and chat events feed desktop
 * notifications and Discord presence. While a flight is active the simulator's flight state is
 * checkpointed at a bounded rate, and RefreshBooking restores it after a crash when the saved key
 * matches the pilot's airline and booking.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Models.Events;
using IxlaZa.Core.Notifications;
using NotificationService = IxlaZa.Core.Notifications.NotificationService;

namespace IxlaZa.Core.Services;

/// <summary>
/// Its events are raised synchronously on the thread that runs the mutating method or delivers the
/// underlying service event; the delayed presence refresh after a simulator connects runs on a
/// thread-pool thread instead.
/// </summary>
public class ApplicationService : IApplicationService
{
    private static readonly log4net.ILog Log = Logging.AppLogger.For<ApplicationService>();

    private readonly ISentryService sentryService;
    private readonly IUserService userService;
    private readonly IBookingService bookingService;
    private readonly ISimulatorDataService simulatorDataService;
    private readonly ISimulatorConnectionService simulatorConnectionService;
    private readonly IDiscordService discordService;
    private readonly ISettingsService settingsService;
    private readonly NotificationService notificationService;
    private readonly IChatService chatService;
    private readonly IFlightRecoveryService flightRecoveryService;

    public event EventHandler<UserEventArgs> UserChanged;
    public event EventHandler<PilotEventArgs> PilotChanged;
    public event EventHandler<ApiConnectionEventArgs> ApiConnectionChanged;
    public event EventHandler<ApplicationStateEventArgs> ApplicationStateChanged;
    public event EventHandler BookingRefreshed;

    /// <summary>
    /// Assigned only by ChangeApplicationState; callers change the inputs (Pilot, IsPilotAccepted,
    /// Flight and the flight flags) and let it derive this value.
    /// </summary>
    public ApplicationState ApplicationState { get; private set; }
    public User SignedInUser { get; private set; }
    public Pilot Pilot { get; private set; }
    /// <summary>
    /// Reset to false by every SetPilot, and set true by AcceptPilot, by a restored checkpoint, or
    /// when a refresh finds the live flight still belongs to the loaded booking.
    /// </summary>
    public bool IsPilotAccepted { get; private set; }
    public Booking Flight { get; private set; }
    /// <summary>
    /// Set only when the booking lookup returns no booking; it is answered through
    /// AnswerContinuationAsync.
    /// </summary>
    public ContinuationOffer PendingContinuationOffer { get; private set; }

    /// <summary>
    /// At most one of these two flags is true: StartFlight sets the first only from ReadyToStart
    /// (both false), CompleteFlight swaps it for the second, RecoverFlight sets them as opposites,
    /// and EndFlight and CancelFlight clear both.
    /// </summary>
    public bool IsFlightStarted { get; private set; }
    public bool IsFlightEnded { get; private set; }

    /// <summary>
    /// Lets a status without a simulator count as a disconnect only after a connection was seen, so
    /// the lost-connection notification is pushed once per loss.
    /// </summary>
    private bool _simulatorWasConnected;

    // Crash recovery: the flight key (airline, booking) the current in-memory flight state belongs
    // to, and the pieces of state (_checkpointDirty / _lastCheckpointUtc) used to snapshot
    // the flight at a bounded rate rather than on every data update.
    private (int AirlineId, int BookingId)? _activeFlightKey;
    private bool _checkpointDirty;
    /// <summary>
    /// Starts at DateTime's default value, so if no save has set it yet, the elapsed time is huge
    /// and the first qualifying data update saves at once.
    /// </summary>
    private DateTime _lastCheckpointUtc;
    /// <summary>
    /// Changed state (new events or a phase change) is saved at most once every 5 s; unchanged
    /// state is still re-saved once 30 s have passed, as long as data updates keep arriving to
    /// trigger the check.
    /// </summary>
    private static readonly TimeSpan CheckpointMinInterval = TimeSpan.FromSeconds(5);
    private static readonly TimeSpan CheckpointMaxInterval = TimeSpan.FromSeconds(30);

    #region Initialization

    public ApplicationService(
        ISentryService sentryService,
        IUserService userService,
        IBookingService bookingService,
        ISimulatorDataService simulatorDataService,
        ISimulatorConnectionService simulatorConnectionService,
        IDiscordService discordService,
        ISettingsService settingsService,
        NotificationService notificationService,
        IChatService chatService,
        IFlightRecoveryService flightRecoveryService)
    {
        this.sentryService = sentryService;
        this.userService = userService;
        this.bookingService = bookingService;
        this.simulatorDataService = simulatorDataService;
        this.simulatorConnectionService = simulatorConnectionService;
        this.discordService = discordService;
        this.settingsService = settingsService;
        this.notificationService = notificationService;
        this.chatService = chatService;
        this.flightRecoveryService = flightRecoveryService;

        // These subscriptions make the service react to simulator updates, connection changes and
        // chat traffic without polling.
        this.simulatorDataService.DataChanged += SimulatorDataService_DataChanged;
        this.simulatorConnectionService.StatusUpdated += OnSimulatorStatusUpdated;
        this.chatService.MessageReceived += OnChatMessageReceived;
        this.chatService.AlertReceived += OnAlertReceived;
    }

    /// <summary>
    /// Runs on every simulator data update and does three things in order: phase-change presence
    /// and notification, auto-start when ReadyToStart, then throttled checkpointing. Because
    /// StartFlight runs before the checkpoint block, the update that starts a flight already passes
    /// the active-flight gate below.
    /// </summary>
    private void SimulatorDataService_DataChanged(object sender, SimulatorDataEventArgs e)
    {
        if (e.HasChangedFlightPhase)
        {
            UpdateDiscordPresence();

            if (settingsService.FlightPhaseNotification)
            {
                var phase = simulatorDataService.FlightState.FlightPhase;
                notificationService.Push(
                    "Flight Phase Changed",
                    $"Phase transitioned to: {FlightPhaseLabel(phase)}",
                    NotificationType.Info);
            }
        }

        // Start the flight as soon as the booking is ready and the simulator allows it.
        if (ApplicationState == ApplicationState.ReadyToStart &&
            Pilot != null &&
            Flight != null)
        {
            // StartFlight rechecks these conditions and also asks the simulator whether the flight
            // can start, so this may leave the state at ReadyToStart; it is simply tried again on
            // the next data update.
            StartFlight();
        }

        // Checkpoint newly recorded flight-log events and the overall flight-state snapshot so the
        // app can recover a flight after a crash. This is gated on the flight being active.
        if (IsFlightStarted || IsFlightEnded)
        {
            if (e.HasNewEvents || e.HasChangedFlightPhase)
            {
                _checkpointDirty = true;
            }

            // Example: a phase change arrives 3 s after the last save, so it is marked dirty but
            // not saved until an update at 5 s or later; with no new events at all, the snapshot
            // is still re-saved once 30 s have elapsed.
            var elapsed = DateTime.UtcNow - _lastCheckpointUtc;
            if ((_checkpointDirty && elapsed >= CheckpointMinInterval) || elapsed >= CheckpointMaxInterval)
            {
                SaveCheckpoint();
            }
        }
    }

    /// <summary>
    /// Does nothing until a flight key exists, which only StartFlight and RecoverFlight set. On
    /// failure the dirty flag and timestamp stay unchanged, so the next data update tries again;
    /// the exception is logged and not rethrown, so a storage error does not interrupt simulator
    /// data handling.
    /// </summary>
    private void SaveCheckpoint()
    {
        if (_activeFlightKey is not { } key)
        {
            return;
        }

        try
        {
            flightRecoveryService.Save(new FlightCheckpoint
            {
                AirlineId = key.AirlineId,
                BookingId = key.BookingId,
                IsCompleted = IsFlightEnded,
                SavedAtUtc = DateTime.UtcNow,
                State = simulatorDataService.FlightState.ToSnapshot()
            });
            _checkpointDirty = false;
            _lastCheckpointUtc = DateTime.UtcNow;
        }
        catch (Exception ex)
        {
            Log.Warn("Failed to snapshot flight state", ex);
        }
    }

    /// <summary>
    /// Forgets the key first so later SaveCheckpoint calls do nothing, then removes the stored
    /// checkpoint.
    /// </summary>
    private void ClearCheckpoint()
    {
        _activeFlightKey = null;
        flightRecoveryService.Clear();
    }

    // Restores the in-memory flight state from the last-written checkpoint when a booking is
    // (re)loaded for the pilot's active flight. Skips the restore if a flight is already in
    // progress so a live flight is never clobbered by a refresh.
    private void RecoverFlight()
    {
        if (Pilot == null || Flight == null)
        {
            return;
        }

        if (IsFlightStarted || IsFlightEnded)
        {
            // If the in-memory flight already belongs to this booking (a routine refresh), keep the
            // pilot accepted.
            var liveKey = _activeFlightKey;
            if (liveKey.HasValue &&
                liveKey.Value.AirlineId == Pilot.Airline.Id &&
                liveKey.Value.BookingId == Flight.Id)
            {
                IsPilotAccepted = true;
            }

            return;
        }

        var checkpoint = flightRecoveryService.Load();
        // A checkpoint saved for a different airline is left in storage, so switching back to that
        // airline can still recover it.
        if (checkpoint == null || checkpoint.AirlineId != Pilot.Airline.Id)
        {
            return;
        }

        if (checkpoint.BookingId != Flight.Id)
        {
            // A different booking is now active; the old checkpoint is stale and must not be restored.
            Log.Info($"Discarding saved flight for booking {checkpoint.BookingId}; booking {Flight.Id} is now active");
            flightRecoveryService.Clear();
            return;
        }

        Log.Info($"Restoring saved flight for booking {checkpoint.BookingId} (saved {checkpoint.SavedAtUtc:u}, completed={checkpoint.IsCompleted})");
        // The key and timestamp are set after the restore, so the next throttled save counts from
        // now instead of firing on the first update.
        simulatorDataService.RestoreFlight(Pilot, Flight, checkpoint.State, checkpoint.SavedAtUtc);
        _activeFlightKey = (checkpoint.AirlineId, checkpoint.BookingId);
        _lastCheckpointUtc = DateTime.UtcNow;

        IsPilotAccepted = true;
        // An unfinished checkpoint resumes as FlightStarted; a completed one resumes as
        // FlightEnded, waiting for the PIREP.
        IsFlightStarted = !checkpoint.IsCompleted;
        IsFlightEnded = checkpoint.IsCompleted;
        notificationService.Push(
            "Flight Restored",
            checkpoint.IsCompleted
                ? $"Flight {Flight.FlightNumber} is ready for its PIREP."
                : $"Flight {Flight.FlightNumber} picked up where it left off.",
            NotificationType.Success);
    }

    #endregion

    #region Events

    /// <summary>
    /// A status carrying a simulator value counts as connected; each such status notifies again and
    /// schedules another presence refresh. A status without one is treated as a disconnect only if
    /// a connection was seen before.
    /// </summary>
    private void OnSimulatorStatusUpdated(object sender, SimulatorConnectionEventArgs e)
    {
        if (e.FlightSimulator.HasValue)
        {
            _simulatorWasConnected = true;
            if (settingsService.ConnectedNotification)
            {
                notificationService.Push(
                    "Simulator Connected",
                    $"{e.FlightSimulator} connected successfully.",
                    NotificationType.Success);
            }

            // Refresh the Discord presence once connected, with a short delay so the simulator data
            // has time to populate.
            _ = Task.Delay(TimeSpan.FromSeconds(5)).ContinueWith(_ =>
            {
                // Runs after the 5 s delay on a thread-pool thread and reads whatever
                // ApplicationState holds at that moment.
                UpdateDiscordPresence();
            }, TaskScheduler.Default);
        }
        else if (_simulatorWasConnected)
        {
            // Cleared so repeated statuses without a simulator do not repeat the disconnect
            // notification.
            _simulatorWasConnected = false;
            if (settingsService.DisconnectedNotification)
            {
                notificationService.Push(
                    "Simulator Disconnected",
                    "The simulator connection has been lost.",
                    NotificationType.Warning);
            }
        }
    }

    /// <summary>
    /// Titled with the sender's name, with the raw message text as the body.
    /// </summary>
    private void OnChatMessageReceived(ChatMessageDto message)
    {
        if (settingsService.ChatNotification)
        {
            notificationService.Push(
                $"New message from {message.User.Name}",
                message.Message,
                NotificationType.Info);
        }
    }

    /// <summary>
    /// Every alert becomes a notification, with no settings check; event names missing from the
    /// table below become a warning titled Alert.
    /// </summary>
    private void OnAlertReceived(string eventName, string jsonData)
    {
        // Tailor the title to the alert type.
        var (title, type) = eventName switch
        {
            "NotamCreated" => ("New NOTAM", NotificationType.Warning),
            "NewsPublished" => ("News", NotificationType.Info),
            "NoticeCreated" => ("Notice", NotificationType.Info),
            _ => ("Alert", NotificationType.Warning)
        };

        notificationService.Push(title, TryExtractMessage(jsonData), type);
    }

    // Alert payloads vary by event, so pull a human-readable body out of the frame rather than
    // showing raw JSON. Falls back to the raw data if nothing recognisable is found.
    private static string TryExtractMessage(string jsonData)
    {
        try
        {
            // A null, non-JSON or non-object payload throws inside the try, which ends with the
            // input returned unchanged.
            using var document = JsonDocument.Parse(jsonData);
            var root = document.RootElement;

            // Keys are tried in this priority and the first non-empty string wins, so
            // {"title":"T","body":"B"} yields T. A non-string value makes GetString throw, which
            // returns the raw JSON even if a later key would have matched.
            foreach (var key in new[] { "message", "title", "subject", "body" })
            {
                if (root.TryGetProperty(key, out var value))
                {
                    var text = value.GetString();
                    if (!string.IsNullOrEmpty(text))
                    {
                        return text;
                    }
                }
            }
        }
        catch
        {
            // not JSON, or unexpected shape – fall through to the raw payload
        }

        return jsonData;
    }

    /// <summary>
    /// Phases missing from this table fall back to the enum name rather than throwing, unlike
    /// ConvertFlightPhaseForDiscord.
    /// </summary>
    private static string FlightPhaseLabel(FlightPhase phase) => phase switch
    {
        FlightPhase.OnBlocks => "On Blocks",
        FlightPhase.Boarding => "Boarding",
        FlightPhase.Pushback => "Pushback",
        FlightPhase.TaxiOut => "Taxi Out",
        FlightPhase.Takeoff => "Takeoff",
        FlightPhase.Climb => "Climb",
        FlightPhase.Cruise => "Cruise",
        FlightPhase.Descent => "Descent",
        FlightPhase.Approach => "Approach",
        FlightPhase.FinalApproach => "Final Approach",
        FlightPhase.Landing => "Landing",
        FlightPhase.TaxiIn => "Taxi In",
        FlightPhase.ArrivedAtGate => "Arrived at Gate",
        FlightPhase.Deboarding => "Deboarding",
        FlightPhase.Arrived => "Arrived",
        FlightPhase.GoAround => "Go Around",
        FlightPhase.Crashed => "Crashed",
        _ => phase.ToString()
    };

    #endregion

    /// <summary>
    /// The service login is awaited first, so if it throws, the error reporting scope, the
    /// Connected event and the user load are all skipped.
    /// </summary>
    public async Task Login(string email, string password)
    {
        await userService.Login(email, password);
        sentryService.ConfigureScope(email.ToLowerInvariant());
        Log.Info($"Log in successful for {email}");
        ApiConnectionChanged?.Invoke(this, new ApiConnectionEventArgs(ApiConnectionStatus.Connected));

        await RefreshUser();
    }

    public async Task RefreshUser()
    {
        // Clear the pilot before removing the user to the config page to prevent making API calls with an AirlineId and no longer being authenticated for it
        SetPilot(null);

        // With no user returned, the user is cleared and no pilot is chosen, so the state cannot
        // rise above LoggedIn.
        var user = await userService.GetUser();
        if (user == null)
        {
            SetUser(null);
            return;
        }

        SetUser(user);

        // Try setting the pilot to the first airline. The pilot is set even if no booking exists
        // so the user may continue reviewing the other variables if no booking is assigned to this airline.
        var pilot = user.Pilots.FirstOrDefault();
        if (pilot != null)
        {
            SelectPilot(pilot);

            // Get the booking for the new pilot
            await RefreshBooking();
        }
    }

    /// <summary>
    /// Does nothing without a pilot. Flight and the offer are set before RecoverFlight because it
    /// compares the booking id, and the state is recomputed only after recovery so it includes the
    /// restored flight flags.
    /// </summary>
    public async Task RefreshBooking()
    {
        if (Pilot != null)
        {
            var state = await bookingService.GetBookingState(Pilot.Airline.Id);
            // Replaced outright, so a lookup that returns no booking clears Flight.
            Flight = state.Booking;
            PendingContinuationOffer = state.ContinuationOffer;

            // If this booking belongs to a flight that was in progress when the app closed (a crash
            // or force-kill), pick the flight back up before re-evaluating the application state.
            RecoverFlight();

            ChangeApplicationState();
            UpdateDiscordPresence();
            BookingRefreshed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Does nothing without a pilot or a pending offer. After answering, RefreshBooking loads the
    /// booking again, so Flight comes from the server rather than from the returned booking.
    /// </summary>
    public async Task AnswerContinuationAsync(bool accept)
    {
        var offer = PendingContinuationOffer;
        if (Pilot == null || offer == null)
        {
            return;
        }

        var booking = await bookingService.AnswerContinuation(Pilot.Airline.Id, offer.BookingId, accept);

        // An accepted continuation that yields a booking accepts the pilot straight away.
        if (accept && booking != null)
        {
            // Acceptance survives the following refresh because RefreshBooking, unlike SetPilot,
            // does not reset it.
            AcceptPilot();
        }

        await RefreshBooking();
    }

    /// <summary>
    /// Clears the pilot locally, which also drops the booking and offer; no booking call to the
    /// server is made here.
    /// </summary>
    public void CancelBooking()
    {
        ApiConnectionChanged?.Invoke(this, new ApiConnectionEventArgs(ApiConnectionStatus.Connected));
        SetPilot(null);
    }

    public void SelectPilot(Pilot pilot)
    {
        SetPilot(pilot);
    }

    /// <summary>
    /// Returns false and keeps the current pilot when the user service returns no pilot. On success
    /// the booking is cleared by SetPilot, the signed-in user's active airline is updated in place,
    /// and the new airline's booking is loaded.
    /// </summary>
    public async Task<bool> SwitchAirlineAsync(int airlineId)
    {
        var pilot = await userService.SwitchAirlineAsync(airlineId);
        if (pilot == null)
        {
            return false;
        }

        SetPilot(pilot);
        if (SignedInUser != null)
        {
            SignedInUser.ActiveAirlineId = airlineId;
        }

        await RefreshBooking();
        return true;
    }

    /// <summary>
    /// Pilot and flight fields are not cleared here; GetApplicationState checks
    /// userService.IsLoggedIn before any of them, so they cannot keep the state above LoggedOut
    /// once it reports false.
    /// </summary>
    public void Logout()
    {
        userService.Logout();
        userService.ClearCredentials();
        sentryService.ConfigureScope(null, null);
        SetUser(null);
        chatService.DisconnectAsync();
        ApiConnectionChanged?.Invoke(this, new ApiConnectionEventArgs(ApiConnectionStatus.NotConnected));
        ChangeApplicationState();
    }

    private void SetUser(User user)
    {
        SignedInUser = user;
        sentryService.ConfigureScope(user, null);
        UserChanged?.Invoke(this, new UserEventArgs(SignedInUser));
    }

    /// <summary>
    /// Any pilot change, even to the same pilot or to null, drops acceptance, booking and
    /// continuation offer, so RefreshBooking must run again. Flight flags and the checkpoint are
    /// untouched, which is why EndFlight and CancelFlight clear them first.
    /// </summary>
    private void SetPilot(Pilot pilot)
    {
        Pilot = pilot;
        IsPilotAccepted = false;
        sentryService.ConfigureScope(SignedInUser, pilot);
        // PilotChanged listeners run before Flight and the offer are cleared and before the state
        // is recomputed.
        PilotChanged?.Invoke(this, new PilotEventArgs(Pilot));
        
        Flight = null;
        PendingContinuationOffer = null;
        ChangeApplicationState();

        // Open the dispatch chat channel for the pilot's airline (or close it when the pilot is cleared).
        if (pilot != null)
        {
            chatService.ConnectAsync(pilot.Airline.Id);
        }
        else
        {
            chatService.DisconnectAsync();
        }
    }

    /// <summary>
    /// Moves the state from PilotSelected to PilotAccepted, or to ReadyToStart when a booking is
    /// already loaded.
    /// </summary>
    public void AcceptPilot()
    {
        IsPilotAccepted = true;
        ChangeApplicationState();
    }

    /// <summary>
    /// Changes the caller's request: the airline id is overwritten with the current pilot's airline
    /// and Release is forced true. If Dispatch throws, the pilot is not accepted; the returned
    /// response is not inspected.
    /// </summary>
    public async Task DispatchAndAcceptAsync(DispatchRequestDto dispatchRequest)
    {
        if (Pilot == null)
        {
            return;
        }

        dispatchRequest.AirlineId = Pilot.Airline.Id;

        // Set dispatch release to true.
        dispatchRequest.Release = true;

        // Attempt to send the request
        await bookingService.Dispatch(dispatchRequest);

        AcceptPilot();
    }

    /// <summary>
    /// In any other state, or when the simulator refuses, only the state is recomputed. The key is
    /// set before SaveCheckpoint so the opening snapshot is written at once.
    /// </summary>
    public void StartFlight()
    {
        if (ApplicationState == ApplicationState.ReadyToStart &&
            Pilot != null &&
            Flight != null &&
            simulatorDataService.CanStartFlight(Flight))
        {
            IsFlightStarted = true;
            simulatorDataService.StartFlight(Pilot, Flight);
            _activeFlightKey = (Pilot.Airline.Id, Flight.Id);
            SaveCheckpoint();
        }

        ChangeApplicationState();
    }

    /// <summary>
    /// Acts only from FlightStarted; in any other state it just recomputes the state.
    /// </summary>
    public void CompleteFlight()
    {
        if (ApplicationState == ApplicationState.FlightStarted)
        {
            IsFlightStarted = false;
            IsFlightEnded = true;

            // Checkpoint the ended-but-not-filed state so a crash before the pilot files the
            // PIREP still recovers straight to the "ready to file" screen.
            SaveCheckpoint();
        }

        ChangeApplicationState();
    }

    /// <summary>
    /// Acts only from FlightEnded. Flags are cleared and the checkpoint removed before SetPilot, so
    /// its state recomputation sees no flight and settles on LoggedIn or LoggedOut.
    /// </summary>
    public void EndFlight()
    {
        if (ApplicationState == ApplicationState.FlightEnded)
        {
            IsFlightStarted = false;
            IsFlightEnded = false;

            // The PIREP has been filed; nothing left in progress to recover.
            ClearCheckpoint();

            SetPilot(null);
        }

        ChangeApplicationState();
    }

    /// <summary>
    /// Unlike EndFlight this runs in any state, and it also tells the simulator data service to end
    /// its flight.
    /// </summary>
    public void CancelFlight()
    {
        // End any active flight
        simulatorDataService.EndFlight();

        IsFlightStarted = false;
        IsFlightEnded = false;

        // The pilot explicitly abandoned the flight; do not offer to recover it next launch.
        ClearCheckpoint();

        // The SetPilot resets the state on its own
        SetPilot(null);

        ChangeApplicationState();
    }

    /// <summary>
    /// With rich presence enabled, connects and then either publishes the state-based presence or
    /// blanks it; with it disabled, disconnects. Connect and disconnect exceptions are logged and
    /// not rethrown, and a false return from Connect is only logged, with presence still set
    /// afterwards.
    /// </summary>
    public void UpdateDiscordConnection()
    {
        if (settingsService.IsDiscordRichPresenceEnabled)
        {
            try
            {
                var connected = discordService.Connect();
                if (!connected)
                {
                    Log.Warn("Failed to initialize Discord RPC");
                }
            }
            catch (Exception e)
            {
                Log.Error("Error initializing Discord RPC", e);
            }

            if (settingsService.IsDiscordDetailsEnabled)
            {
                UpdateDiscordPresence();
            }
            else
            {
                // Set empty state 
                discordService.SetPresence("", "");
            }
        }
        else
        {
            // The connection needs to be removed
            try
            {
                discordService.Disconnect();
            }
            catch (Exception e)
            {
                Log.Error("Error disconnecting Discord RPC", e);
            }
        }
    }

    /// <summary>
    /// Presence is refreshed here only on a real change; phase changes, booking refreshes and
    /// simulator connects refresh it separately.
    /// </summary>
    private void ChangeApplicationState()
    {
        var oldState = ApplicationState;
        ApplicationState = GetApplicationState();
        
        if (oldState == ApplicationState)
        {
            return;
        }

        Log.Debug($"Changed state: {oldState} -> {ApplicationState}");

        ApplicationStateChanged?.Invoke(this, new ApplicationStateEventArgs(ApplicationState));
        UpdateDiscordPresence();
    }

    /// <summary>
    /// Checks run in priority order, each assuming the earlier ones passed. Example: logged in,
    /// pilot accepted, Flight set and IsFlightEnded true gives FlightEnded. Because the
    /// ReadyToStart check catches both flags false, one of the next two checks always matches and
    /// the throw is never reached.
    /// </summary>
    private ApplicationState GetApplicationState()
    {
        if (!userService.IsLoggedIn()) return ApplicationState.LoggedOut;
        if (Pilot == null) return ApplicationState.LoggedIn;
        if (!IsPilotAccepted) return ApplicationState.PilotSelected;
        if (Flight == null) return ApplicationState.PilotAccepted;
        if (!IsFlightStarted && !IsFlightEnded) return ApplicationState.ReadyToStart;
        if (IsFlightStarted) return ApplicationState.FlightStarted;
        if (IsFlightEnded) return ApplicationState.FlightEnded;

        throw new InvalidOperationException("Unable to determine current application state");
    }

    /// <summary>
    /// Requires both rich presence and details. Before departure and in flight, Flight is preferred
    /// with Pilot.Booking as fallback, giving text such as "Flight AB12 | EGLL → KJFK"; in flight
    /// the second line is the current phase.
    /// </summary>
    private void UpdateDiscordPresence()
    {
        if (!settingsService.IsDiscordRichPresenceEnabled || !settingsService.IsDiscordDetailsEnabled)
        {
            return;
        }

        switch (ApplicationState)
        {
            case ApplicationState.LoggedOut:
            case ApplicationState.LoggedIn:
                discordService.SetPresence("Standby", "Looking for a flight");
                break;

            case ApplicationState.PilotSelected:
            case ApplicationState.PilotAccepted:
            case ApplicationState.ReadyToStart:
                var bookingBefore = Flight ?? Pilot?.Booking;
                if (bookingBefore == null)
                {
                    discordService.SetPresence("Standby", "No active flight");
                    break;
                }
                string before = $"Flight {bookingBefore.FlightNumber} | {bookingBefore.Departure.Ident} → {bookingBefore.Arrival.Ident}";
                discordService.SetPresence(before, "Flight booked");
                break;

            case ApplicationState.FlightStarted:
                var bookingStarted = Flight ?? Pilot?.Booking;
                if (bookingStarted == null)
                {
                    discordService.SetPresence("Idle", "Flight started");
                    break;
                }
                string started = $"Flight {bookingStarted.FlightNumber} | {bookingStarted.Departure.Ident} → {bookingStarted.Arrival.Ident}";
                string currentPhase = ConvertFlightPhaseForDiscord(simulatorDataService.FlightState.FlightPhase);
                discordService.SetPresence(started, currentPhase);
                break;

            case ApplicationState.FlightEnded:
                discordService.SetPresence("Idle", "Flight ended");
                break;

            default:
                // Reached only for states not listed above.
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Unlike FlightPhaseLabel, an unlisted phase throws here; ArrivedAtGate and Deboarding share
    /// the same text.
    /// </summary>
    private static string ConvertFlightPhaseForDiscord(FlightPhase flightPhase)
    {
        return flightPhase switch
        {
            FlightPhase.OnBlocks => "Pre-Flight Preparation",
            FlightPhase.Boarding => "Boarding Passengers",
            FlightPhase.Pushback => "Pushing back from Gate",
            FlightPhase.TaxiOut => "Taxiing to Runway",
            FlightPhase.Takeoff => "Takeoff",
            FlightPhase.Climb => "Climbing",
            FlightPhase.Cruise => "Cruising",
            FlightPhase.Descent => "Descending",
            FlightPhase.Approach => "Approach",
            FlightPhase.FinalApproach => "Final Approach",
            FlightPhase.Landing => "Landing",
            FlightPhase.TaxiIn => "Taxiing to Gate",
            FlightPhase.ArrivedAtGate => "Deboarding Passengers",
            FlightPhase.Deboarding => "Deboarding Passengers",
            FlightPhase.Arrived => "Engines Shutdown",
            FlightPhase.GoAround => "Executing Go-Around",
            FlightPhase.Crashed => "Crashed",
            _ => throw new ArgumentOutOfRangeException(nameof(flightPhase), flightPhase, "Unknown flight phase")
        };
    }
}
