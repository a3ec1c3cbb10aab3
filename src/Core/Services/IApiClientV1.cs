/*
 * Version-one API client contract. Every endpoint takes a request DTO and returns a Task of a
 * nullable response DTO, so each caller must handle a null result. Authentication state lives on
 * the client: Authenticate sets it up, IsAuthenticated and ApiToken expose it, and
 * ClearAuthentication resets it, so the endpoints share that state rather than each taking its own
 * credentials.
 */
using System.Threading.Tasks;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Services;

public interface IApiClientV1
{
    void ClearAuthentication();

    bool IsAuthenticated { get; }

    /// <summary>
    /// Nullable, so callers must check for null before using the token.
    /// </summary>
    string? ApiToken { get; }

    Task<AuthResponseDto?> Authenticate(AuthRequestDto authRequestDto);

    Task<UserResponseDto?> User(UserRequestDto userRequestDto);

    Task<PilotResponseDto?> Pilot(PilotRequestDto pilotRequestDto);

    Task<BookingResponseDto?> Booking(BookingRequestDto bookingRequestDto);

    Task<LocationResponseDto?> Location(LocationRequestDto locationRequestDto);

    /// <summary>
    /// Takes the DTO produced by IPositionReportConverter.ConvertPositionReportRequest.
    /// </summary>
    Task<PositionReportResponseDto?> PositionReport(PositionReportRequestDto positionReportRequestDto);

    /// <summary>
    /// Takes the DTO produced by IPilotReportConverter.ConvertPilotReportRequest; a continuation
    /// offer read back from its response goes through ConvertContinuationOffer.
    /// </summary>
    Task<PilotReportResponseDto?> PilotReport(PilotReportRequestDto pilotReportRequestDto);

    Task<TimetableResponseDto?> Timetable(TimetableRequestDto timetableRequestDto);

    Task<BookFlightResponseDto?> BookFlight(BookFlightRequestDto bookFlightRequestDto);

    Task<DispatchResponseDto?> Dispatch(DispatchRequestDto dispatchRequestDto);

    Task<DispatchReleaseResponseDto?> DispatchRelease(DispatchReleaseRequestDto dispatchReleaseRequestDto);

    Task<BookingCancelResponseDto?> BookingCancel(BookingCancelRequestDto bookingCancelRequestDto);

    Task<BookingContinuationResponseDto?> BookingContinuation(BookingContinuationRequestDto bookingContinuationRequestDto);

    Task<ChangeGateResponseDto?> ChangeGate(ChangeGateRequestDto changeGateRequestDto);

    Task<PrefileResponseDto?> Prefile(PrefileRequestDto prefileRequestDto);

    Task<LiveMapResponseDto?> LiveMap(LiveMapRequestDto liveMapRequestDto);

    Task<LogbookResponseDto?> Logbook(LogbookRequestDto logbookRequestDto);

    Task<NewsResponseDto?> News(NewsRequestDto newsRequestDto);

    Task<DashboardBannersResponseDto?> DashboardBanners(DashboardBannersRequestDto dashboardBannersRequestDto);

    Task<SwitchAirlineResponseDto?> SwitchAirline(SwitchAirlineRequestDto switchAirlineRequestDto);

    Task<ChatHistoryResponseDto?> ChatHistory(ChatHistoryRequestDto chatHistoryRequestDto);

    Task<SendChatMessageResponseDto?> SendChatMessage(SendChatMessageRequestDto sendChatMessageRequestDto);
}
