/*
 * Sends each typed request as a JSON POST to a path relative to the configured API base URL and
 * returns the typed response, or throws ApiException carrying an ApiRequestError category.
 * DoRequest stamps the application key and, for key-bearing requests, the current session token;
 * it then turns transport failures, unreadable success bodies and server error bodies into
 * categories. Authenticate stores the credentials and token, and every other endpoint method goes
 * through DoRequestWithTokenRenew. On an InvalidToken error that wrapper re-authenticates with the
 * stored credentials and retries once. One HttpClient, built in the constructor with a version
 * header, serves all requests until Dispose releases it.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using log4net;
using IxlaZa.Core.Logging;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Services;

public class ApiClientV1 : IApiClientV1
{
    /// <summary>
    /// Created once in the constructor and released in Dispose(bool); every request shares it, so
    /// the default header set there goes out on each call.
    /// </summary>
    private readonly HttpClient apiHttpClient;
    private readonly ISettingsService settingsService;
    private static readonly ILog Log = AppLogger.For<ApiClientV1>();

    // Shape-tolerant reader for non-JSON / empty / unexpected error bodies.
    // Web defaults (camelCase, case-insensitive); every property is treated
    // as non-required so the binder stays tolerant.
    private static readonly JsonSerializerOptions ErrorJsonOptions = new(JsonSerializerDefaults.Web)
    {
        TypeInfoResolver = new DefaultJsonTypeInfoResolver
        {
            Modifiers = { typeInfo =>
            {
                // Runs once per type contract the resolver builds, so a body that lacks members
                // still binds, with those members null, instead of throwing; the Message null
                // check below then handles it.
                foreach (JsonPropertyInfo p in typeInfo.Properties)
                    p.IsRequired = false;
            } }
        }
    };

    /// <summary>
    /// Null before Authenticate succeeds, after ClearAuthentication or a failed login, and while a
    /// renewal has cleared a refused token.
    /// </summary>
    public string? ApiToken => userToken;

    /// <summary>
    /// ApiUrl is read only here, so a later settings change does not move the base address of this
    /// instance; an invalid or relative URL string makes the Uri constructor throw.
    /// </summary>
    public ApiClientV1(ISettingsService settingsService, IVersionService versionService)
    {
        this.settingsService = settingsService;
        // The 15 second limit covers the whole send; on expiry HttpClient throws
        // TaskCanceledException with an inner TimeoutException, which the second catch below
        // detects.
        apiHttpClient = new HttpClient
        {
            BaseAddress = new Uri(settingsService.ApiUrl),
            Timeout = TimeSpan.FromSeconds(15)
        };
        // Strips one leading v or V, so "v1.4.2" and "V1.4.2" become "1.4.2" while "1.4.2" is sent
        // unchanged.
        var connectVersion = versionService.ConnectVersion.StartsWith("v", StringComparison.OrdinalIgnoreCase)
            ? versionService.ConnectVersion[1..]
            : versionService.ConnectVersion;
        apiHttpClient.DefaultRequestHeaders.Add("X-Connect-Version", connectVersion);
    }

    /// <summary>
    /// Mutates the caller's DTO before sending. A retry that reuses the same object re-enters here
    /// and so picks up a renewed token.
    /// </summary>
    private async Task<TResp> DoRequest<TReq, TResp>(string requestUri, TReq requestDto)
        where TReq : RequestDto
        where TResp : ResponseDto
    {
        requestDto.ApplicationKey = settingsService.ApplicationKey;
        if (requestDto is RequestWithApiKeyDto requestWithApiKeyDto)
        {
            // The token is read at call time. A missing token is reported as Unknown, not
            // InvalidToken, so the renewal wrapper does not try to refresh in that case.
            requestWithApiKeyDto.ApiKey = userToken ?? throw new ApiException(
                "Call to API that requires a key, but no key provided",
                ApiRequestError.Unknown);
        }

        HttpResponseMessage response;
        try
        {
            // Non-success status codes do not throw here; only transport failures and cancellation
            // do, and the handlers below turn each into an ApiException.
            response = await apiHttpClient.PostAsJsonAsync(requestUri, requestDto);
        }
        catch (HttpRequestException e)
        {
            Log.Error("HTTP request failed: " + requestUri, e);
            // Both branches give the ConnectionError category; only the message text differs,
            // marking a refused or unreachable connection apart from other request failures.
            throw new ApiException(
                e.HttpRequestError == HttpRequestError.ConnectionError
                    ? "Connection Error: " + requestUri
                    : "Exception during HTTP request: " + requestUri,
                ApiRequestError.ConnectionError, e);
        }
        catch (TaskCanceledException e) when (e.InnerException is TimeoutException)
        {
            // This clause must stay ahead of the general TaskCanceledException clause, or timeouts
            // would be reported as connection errors.
            throw new ApiException("Timeout during HTTP request at " + requestUri, ApiRequestError.Timeout, e);
        }
        catch (TaskCanceledException e)
        {
            // Cancellation without a TimeoutException inside is treated as a connection failure
            // and is not logged.
            throw new ApiException("Exception during HTTP request at " + requestUri, ApiRequestError.ConnectionError, e);
        }
        catch (Exception e)
        {
            Log.Error("HTTP request failed: " + requestUri, e);
            // Catch-all so that only ApiException leaves the send step, whatever the handler
            // throws.
            throw new ApiException("Exception during HTTP request at " + requestUri, ApiRequestError.ConnectionError, e);
        }

        if (response.IsSuccessStatusCode)
        {
            try
            {
                // Returns null only when the body is the JSON literal null; malformed or
                // mismatched JSON throws and lands in the catch below.
                TResp? result = await response.Content.ReadFromJsonAsync<TResp>();
                if (result is not null)
                    return result;

                Log.Error("No content in response for " + requestUri);
                // This exception is itself caught by the handler below and replaced by an
                // "Unexpected response" exception that carries the body text.
                throw new ApiException("No content in response for " + requestUri, ApiRequestError.ConnectionError);
            }
            catch (Exception e)
            {
                // The body can be read again here because the content was buffered when the
                // response arrived.
                string body = await response.Content.ReadAsStringAsync();
                Log.Error($"Unexpected response for {requestUri} (HTTP {(int)response.StatusCode}): {body}", e);
                // The original exception is logged but not attached as the inner exception; the
                // category is ConnectionError.
                throw new ApiException($"Unexpected response for {requestUri} (HTTP {(int)response.StatusCode}): {body}",
                    ApiRequestError.ConnectionError);
            }
        }

        // Error path: non-JSON / empty / unexpected shape must not escape the
        // typed-exception contract (HttpRequestException / JsonException).
        string responseContent = await response.Content.ReadAsStringAsync();
        FailureResponseDto? failureResponseDto = null;
        try
        {
            // An empty body throws JsonException, which is caught below; a body of literal null
            // returns null. Both cases reach the Message null check.
            failureResponseDto = JsonSerializer.Deserialize<FailureResponseDto>(responseContent, ErrorJsonOptions);
        }
        catch (JsonException jex)
        {
            Log.Warn($"Non-JSON error body for {requestUri} (HTTP {(int)response.StatusCode}): {responseContent}", jex);
        }

        // Any unparsable or message-less error body ends here. For example, a 502 with an empty
        // body gives ServerError, and a 404 HTML page gives ConnectionError.
        if (failureResponseDto?.Message is null)
        {
            Log.Error($"No content or invalid response for {requestUri} (HTTP {(int)response.StatusCode}): {responseContent}");
            throw new ApiException(
                $"Server returned HTTP {(int)response.StatusCode} for {requestUri}",
                (int)response.StatusCode >= 500 ? ApiRequestError.ServerError : ApiRequestError.ConnectionError);
        }

        // Combines the server code with the Status field in parentheses, for example
        // "INVALID_TOKEN (" + Status + ")"; most branches below use this text unchanged.
        var exceptionMessage = $"{failureResponseDto.Message} ({failureResponseDto.Status})";
        // Chosen first by HTTP status and then by the Message code. An unknown code under a listed
        // status becomes Unknown, except under 401, where it becomes NotAuthorized.
        switch (response.StatusCode)
        {
            case HttpStatusCode.Unauthorized:
                switch (failureResponseDto.Message)
                {
                    case "INVALID_CREDENTIALS":
                        throw new ApiException(exceptionMessage, ApiRequestError.InvalidCredentials);
                    case "UNVERIFIED_USER":
                        throw new ApiException(exceptionMessage, ApiRequestError.UnverifiedUser);
                    case "NO_ACCOUNTS":
                        throw new ApiException(exceptionMessage, ApiRequestError.NoAccounts);
                    case "OUTDATED_VERSION":
                        throw new ApiException(exceptionMessage, ApiRequestError.OutdatedVersion);
                    case "INVALID_APPLICATION":
                        throw new ApiException(exceptionMessage, ApiRequestError.InvalidApplication);
                    case "INVALID_TOKEN":
                        // InvalidToken is the only category DoRequestWithTokenRenew reacts to by
                        // refreshing the session and retrying.
                        throw new ApiException(exceptionMessage, ApiRequestError.InvalidToken);
                    default:
                        throw new ApiException(exceptionMessage, ApiRequestError.NotAuthorized);
                }
            case HttpStatusCode.BadRequest:
                switch (failureResponseDto.Message)
                {
                    // The same INVALID_BOOKING code is also accepted under 404 below and maps to
                    // the same category.
                    case "INVALID_BOOKING":
                        throw new ApiException(exceptionMessage, ApiRequestError.InvalidBooking);
                    case "BOOKING_ALREADY_HAS_PIREP":
                        throw new ApiException(exceptionMessage, ApiRequestError.BookingAlreadyHasPirep);
                    default:
                        throw new ApiException(exceptionMessage, ApiRequestError.Unknown);
                }
            case HttpStatusCode.Forbidden:
                switch (failureResponseDto.Message)
                {
                    case "NO_AIRLINE_MEMBERSHIP":
                        throw new ApiException(exceptionMessage, ApiRequestError.NoAirlineMembership);
                    default:
                        throw new ApiException(exceptionMessage, ApiRequestError.Unknown);
                }
            case HttpStatusCode.NotFound:
                switch (failureResponseDto.Message)
                {
                    case "ROUTE_NOT_AVAILABLE":
                        throw new ApiException(exceptionMessage, ApiRequestError.RouteNotAvailable);
                    case "AIRCRAFT_NOT_AVAILABLE":
                        throw new ApiException(exceptionMessage, ApiRequestError.AircraftNotAvailable);
                    case "INVALID_BOOKING":
                        throw new ApiException(exceptionMessage, ApiRequestError.InvalidBooking);
                    case "INVALID_DISPATCH":
                        throw new ApiException(exceptionMessage, ApiRequestError.InvalidDispatch);
                    default:
                        throw new ApiException(exceptionMessage, ApiRequestError.Unknown);
                }
            case HttpStatusCode.Conflict:
                switch (failureResponseDto.Message)
                {
                    case "ACTIVE_BOOKING_EXISTS":
                        throw new ApiException(exceptionMessage, ApiRequestError.ActiveBookingExists);
                    case "CONTINUATION_ALREADY_STARTED":
                        throw new ApiException(exceptionMessage, ApiRequestError.ContinuationAlreadyStarted);
                    default:
                        throw new ApiException(exceptionMessage, ApiRequestError.Unknown);
                }
            case HttpStatusCode.UnprocessableEntity:
                switch (failureResponseDto.Message)
                {
                    case "BOOKING_NOT_ACTIVE":
                        throw new ApiException(exceptionMessage, ApiRequestError.BookingNotActive);
                    case "DISPATCH_FAILED":
                        // Appends the server's Error detail when one is present, giving "Message
                        // (Status): Error"; otherwise the text is the plain exceptionMessage.
                        throw new ApiException($"{exceptionMessage}{(failureResponseDto.Error is not null ? ": " + failureResponseDto.Error : "")}",
                            ApiRequestError.DispatchFailed);
                    case "DISPATCH_ALREADY_RELEASED":
                        throw new ApiException(exceptionMessage, ApiRequestError.DispatchAlreadyReleased);
                    case "DISPATCH_RELEASE_FAILED":
                        throw new ApiException($"{exceptionMessage}{(failureResponseDto.Error is not null ? ": " + failureResponseDto.Error : "")}",
                            ApiRequestError.DispatchReleaseFailed);
                    case "AIRCRAFT_NOT_ALLOWED_FOR_ROUTE":
                        throw new ApiException(exceptionMessage, ApiRequestError.AircraftNotAllowedForRoute);
                    case "NO_CONTINUATION_OFFER":
                        throw new ApiException(exceptionMessage, ApiRequestError.NoContinuationOffer);
                    case "CONTINUATION_EXPIRED":
                        throw new ApiException(exceptionMessage, ApiRequestError.ContinuationExpired);
                    default:
                        throw new ApiException(exceptionMessage, ApiRequestError.Unknown);
                }
            case HttpStatusCode.InternalServerError:
                // A 500 or 503 reaches here only when the body parsed with a Message; without one,
                // the null check above has already thrown ServerError.
                throw ServerFault(requestUri, response.StatusCode, responseContent);
            case HttpStatusCode.ServiceUnavailable:
                throw ServerFault(requestUri, response.StatusCode, responseContent);
            case HttpStatusCode.TooManyRequests:
                // The body is neither logged nor included for 429; the category is ServerError.
                throw new ApiException("Too many requests: " + requestUri, ApiRequestError.ServerError);
            default:
                // Any other status that carries a parsable Message, such as 502, lands here as
                // ConnectionError with the raw body in the message text.
                throw new ApiException($"Unknown HTTP error response {response.StatusCode}: {responseContent}",
                    ApiRequestError.ConnectionError);
        }
    }

    // Shared 5xx fault: never surface raw body to the pilot; server-outage class.
    private static ApiException ServerFault(string requestUri, HttpStatusCode statusCode, string responseContent)
    {
        // The raw body goes only to the log. The method returns the exception rather than throwing
        // it, so callers write throw ServerFault(...).
        Log.Error($"Server error for {requestUri} (HTTP {(int)statusCode}): {responseContent}");
        return new ApiException(
            $"The server could not complete this request (HTTP {(int)statusCode}). Please try again shortly.",
            ApiRequestError.ServerError);
    }

    /// <summary>
    /// Wraps DoRequest for session-bound endpoints; every ApiException whose category is not
    /// InvalidToken passes through unchanged.
    /// </summary>
    private async Task<TResp> DoRequestWithTokenRenew<TReq, TResp>(string requestUri, TReq requestDto)
        where TReq : RequestDto
        where TResp : ResponseDto
    {
        // Snapshot of the token this request will use, so the compare-exchange below clears only
        // that exact token.
        var requestToken = userToken;
        try
        {
            return await DoRequest<TReq, TResp>(requestUri, requestDto);
        }
        catch (ApiException e) when (e.RequestError == ApiRequestError.InvalidToken)
        {
            Log.Info("Token expired for " + requestDto.GetType().Name + ", trying to renew");
            // Clearing the token first lets the loop use a non-null token as its only success
            // signal; a failed renewal leaves IsAuthenticated false. Only the refused token is
            // cleared: a concurrent request may already have renewed it.
            Interlocked.CompareExchange(ref userToken, null, requestToken);
            // Up to five refresh attempts. A 10 second wait follows each attempt that leaves no
            // token, including the fifth, so a total failure waits about 50 seconds before
            // rethrowing.
            int tries = 5;
            do
            {
                try
                {
                    // RefreshToken only logs and returns when no credentials are stored (for
                    // example after ClearAuthentication), so all five attempts and their waits
                    // still run.
                    await RefreshToken();
                }
                catch (Exception exception)
                {
                    Log.Warn("Exception during automatic token refresh", exception);
                }

                // A non-null token may also come from a concurrent request that renewed first;
                // either way, the retry below uses it.
                if (userToken is not null)
                    break;

                await Task.Delay(TimeSpan.FromSeconds(10));
            } while (--tries > 0);

            if (userToken is null)
            {
                Log.Error("Unable to refresh token after several tries");
                // Rethrows the original InvalidToken exception, so the caller sees the server's
                // first refusal.
                throw;
            }

            Log.Info("Token renewed");
            // The retry calls DoRequest directly, so a second InvalidToken propagates without
            // another renewal round.
            return await DoRequest<TReq, TResp>(requestUri, requestDto);
        }
    }

    #region Dispose

    private bool disposedValue;

    /// <summary>
    /// The disposedValue flag makes repeated Dispose calls harmless; the HttpClient is released
    /// only on the disposing path.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                apiHttpClient.Dispose();
            }

            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        // Dispose has already done the cleanup, so this call tells the runtime that finalization
        // is not needed.
        GC.SuppressFinalize(this);
    }

    #endregion

    #region Authentication

    /// <summary>
    /// Written by Authenticate, RefreshToken, ClearAuthentication and the renewal's
    /// compare-exchange; DoRequest reads it for each key-bearing request.
    /// </summary>
    private string? userToken;
    /// <summary>
    /// Kept in memory only so that RefreshToken can re-authenticate when the server refuses the
    /// token.
    /// </summary>
    private string? email, password;

    /// <summary>
    /// Once this runs, a later InvalidToken cannot be renewed: RefreshToken finds no credentials,
    /// and the wrapper rethrows after its retry waits.
    /// </summary>
    public void ClearAuthentication()
    {
        email = null;
        password = null;
        userToken = null;
    }

    public bool IsAuthenticated => userToken is not null;

    public async Task<AuthResponseDto> Authenticate(AuthRequestDto authRequestDto)
    {
        // Stored before the call so that they are in place as soon as a token exists. Any failure
        // clears them again, so a failed login keeps neither credentials nor an old token.
        email = authRequestDto.Email;
        password = authRequestDto.Password;
        try
        {
            // Login goes straight through DoRequest, so an auth refusal is never fed into the
            // token renewal loop.
            AuthResponseDto result = await DoRequest<AuthRequestDto, AuthResponseDto>("auth", authRequestDto);
            userToken = result.Token;
            return result;
        }
        catch
        {
            email = null;
            password = null;
            userToken = null;
            throw;
        }
    }

    private async Task RefreshToken()
    {
        Log.Info("Token expired. Refreshing...");
        // Only credentials from a successful or in-flight Authenticate are used; without both, no
        // request is sent and the token stays null.
        if (email is not null && password is not null)
        {
            AuthResponseDto result = await DoRequest<AuthRequestDto, AuthResponseDto>("auth",
                new AuthRequestDto { Email = email, Password = password });
            // Replacing the token here is what the renewal loop checks for success after each
            // attempt.
            userToken = result.Token;
        }
        else
        {
            Log.Warn("Unknown credentials. Could not refresh token.");
        }
    }

    #endregion

    #region User packages

    /// <summary>
    /// Each endpoint method below posts its DTO to the fixed path it names, relative to the base
    /// address; for example, User posts to "user" with automatic token renewal.
    /// </summary>
    public async Task<UserResponseDto> User(UserRequestDto userRequestDto)
    {
        return await DoRequestWithTokenRenew<UserRequestDto, UserResponseDto>("user", userRequestDto);
    }

    #endregion user packages

    #region Pilot packages

    public async Task<PilotResponseDto> Pilot(PilotRequestDto pilotRequestDto)
    {
        return await DoRequestWithTokenRenew<PilotRequestDto, PilotResponseDto>("pilot", pilotRequestDto);
    }

    #endregion Pilot packages

    #region Booking packages

    public async Task<BookingResponseDto> Booking(BookingRequestDto bookingRequestDto)
    {
        return await DoRequestWithTokenRenew<BookingRequestDto, BookingResponseDto>("booking", bookingRequestDto);
    }

    #endregion Booking packages

    #region Location packages

    public async Task<LocationResponseDto> Location(LocationRequestDto locationRequestDto)
    {
        return await DoRequestWithTokenRenew<LocationRequestDto, LocationResponseDto>("location", locationRequestDto);
    }

    #endregion Location packages

    #region Pilot reports packages

    public async Task<PositionReportResponseDto> PositionReport(PositionReportRequestDto positionReportRequestDto)
    {
        // Position reports go to "posrep", and pilot reports go to "pirep" below; both use the
        // same renewal wrapper as every other endpoint.
        return await DoRequestWithTokenRenew<PositionReportRequestDto, PositionReportResponseDto>("posrep", positionReportRequestDto);
    }

    public async Task<PilotReportResponseDto> PilotReport(PilotReportRequestDto pilotReportRequestDto)
    {
        return await DoRequestWithTokenRenew<PilotReportRequestDto, PilotReportResponseDto>("pirep", pilotReportRequestDto);
    }

    #endregion Pilot reports packages

    #region Timetable packages

    public async Task<TimetableResponseDto> Timetable(TimetableRequestDto timetableRequestDto)
    {
        return await DoRequestWithTokenRenew<TimetableRequestDto, TimetableResponseDto>("timetable", timetableRequestDto);
    }

    #endregion Timetable packages

    #region BELLAVIA Connect

    public async Task<BookFlightResponseDto> BookFlight(BookFlightRequestDto bookFlightRequestDto)
    {
        // Paths may contain segments, such as "booking/create", and are resolved against
        // BaseAddress by HttpClient.
        return await DoRequestWithTokenRenew<BookFlightRequestDto, BookFlightResponseDto>("booking/create", bookFlightRequestDto);
    }

    public async Task<DispatchResponseDto> Dispatch(DispatchRequestDto dispatchRequestDto)
    {
        return await DoRequestWithTokenRenew<DispatchRequestDto, DispatchResponseDto>("dispatch", dispatchRequestDto);
    }

    public async Task<DispatchReleaseResponseDto> DispatchRelease(DispatchReleaseRequestDto dispatchReleaseRequestDto)
    {
        return await DoRequestWithTokenRenew<DispatchReleaseRequestDto, DispatchReleaseResponseDto>("dispatch/release", dispatchReleaseRequestDto);
    }

    public async Task<BookingCancelResponseDto> BookingCancel(BookingCancelRequestDto bookingCancelRequestDto)
    {
        return await DoRequestWithTokenRenew<BookingCancelRequestDto, BookingCancelResponseDto>("booking/cancel", bookingCancelRequestDto);
    }

    public async Task<BookingContinuationResponseDto> BookingContinuation(BookingContinuationRequestDto bookingContinuationRequestDto)
    {
        // Server codes such as NO_CONTINUATION_OFFER, CONTINUATION_EXPIRED and
        // CONTINUATION_ALREADY_STARTED surface here as the matching ApiRequestError categories
        // from DoRequest.
        return await DoRequestWithTokenRenew<BookingContinuationRequestDto, BookingContinuationResponseDto>("booking/continuation", bookingContinuationRequestDto);
    }

    public async Task<ChangeGateResponseDto> ChangeGate(ChangeGateRequestDto changeGateRequestDto)
    {
        return await DoRequestWithTokenRenew<ChangeGateRequestDto, ChangeGateResponseDto>("booking/gate", changeGateRequestDto);
    }

    public async Task<PrefileResponseDto> Prefile(PrefileRequestDto prefileRequestDto)
    {
        return await DoRequestWithTokenRenew<PrefileRequestDto, PrefileResponseDto>("dispatch/prefile", prefileRequestDto);
    }

    public async Task<LiveMapResponseDto> LiveMap(LiveMapRequestDto liveMapRequestDto)
    {
        return await DoRequestWithTokenRenew<LiveMapRequestDto, LiveMapResponseDto>("live-map", liveMapRequestDto);
    }

    public async Task<LogbookResponseDto> Logbook(LogbookRequestDto logbookRequestDto)
    {
        return await DoRequestWithTokenRenew<LogbookRequestDto, LogbookResponseDto>("logbook", logbookRequestDto);
    }

    public async Task<NewsResponseDto> News(NewsRequestDto newsRequestDto)
    {
        return await DoRequestWithTokenRenew<NewsRequestDto, NewsResponseDto>("news", newsRequestDto);
    }

    public async Task<DashboardBannersResponseDto> DashboardBanners(DashboardBannersRequestDto dashboardBannersRequestDto)
    {
        return await DoRequestWithTokenRenew<DashboardBannersRequestDto, DashboardBannersResponseDto>("dashboard/banners", dashboardBannersRequestDto);
    }

    public async Task<SwitchAirlineResponseDto> SwitchAirline(SwitchAirlineRequestDto switchAirlineRequestDto)
    {
        return await DoRequestWithTokenRenew<SwitchAirlineRequestDto, SwitchAirlineResponseDto>("user/switch-airline", switchAirlineRequestDto);
    }

    public async Task<ChatHistoryResponseDto> ChatHistory(ChatHistoryRequestDto chatHistoryRequestDto)
    {
        return await DoRequestWithTokenRenew<ChatHistoryRequestDto, ChatHistoryResponseDto>("chat/history", chatHistoryRequestDto);
    }

    public async Task<SendChatMessageResponseDto> SendChatMessage(SendChatMessageRequestDto sendChatMessageRequestDto)
    {
        // As with every method here, a failure arrives as ApiException, and the caller branches on
        // RequestError rather than on the message text.
        return await DoRequestWithTokenRenew<SendChatMessageRequestDto, SendChatMessageResponseDto>("chat/send", sendChatMessageRequestDto);
    }

    #endregion BELLAVIA Connect
}
