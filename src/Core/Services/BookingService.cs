/*
 * Wraps the injected API client's booking endpoints, logging each request at debug level and
 * converting booking DTOs into the app's models. GetBookingState is the main read: it returns
 * either a converted booking or, when there is none, a converted continuation offer, never both,
 * and GetBooking keeps only the booking part. Dispatch, release, cancel, gate change and prefile
 * pass their request and response DTOs through unchanged.
 */
using System.Threading.Tasks;
using IxlaZa.Core.Converters;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;

namespace IxlaZa.Core.Services;

public class BookingService(IApiClientV1 apiClient, IBookingConverter bookingConverter, IPilotReportConverter pilotReportConverter) : IBookingService
{
    private static readonly log4net.ILog Log = Logging.AppLogger.For<BookingService>();

    public async Task<Booking> GetBooking(int airlineId)
    {
        return (await GetBookingState(airlineId)).Booking;
    }

    /// <summary>
    /// A null response takes the no-booking branch, so the offer converter receives null and the
    /// result has no booking.
    /// </summary>
    public async Task<BookingState> GetBookingState(int airlineId)
    {
        Log.Debug($"Fetching booking for airline {airlineId}...");
        BookingResponseDto response = await apiClient.Booking(new BookingRequestDto { AirlineId = airlineId });
        // No booking means a continuation offer may await an answer; a present booking is the one to fly.
        return response?.Booking == null
            ? new BookingState(null, pilotReportConverter.ConvertContinuationOffer(response?.ContinuationOffer))
            : new BookingState(bookingConverter.ConvertBooking(response.Booking), null);
    }

    public async Task<DispatchResponseDto> Dispatch(DispatchRequestDto dispatchRequestDto)
    {
        Log.Debug($"Submitting dispatch for booking {dispatchRequestDto.BookingId}...");
        return await apiClient.Dispatch(dispatchRequestDto);
    }

    public async Task<DispatchReleaseResponseDto> DispatchRelease(DispatchReleaseRequestDto dispatchReleaseRequestDto)
    {
        Log.Debug($"Releasing dispatch {dispatchReleaseRequestDto.DispatchId}...");
        return await apiClient.DispatchRelease(dispatchReleaseRequestDto);
    }

    public async Task<BookingCancelResponseDto> CancelBooking(BookingCancelRequestDto bookingCancelRequestDto)
    {
        Log.Debug($"Cancelling booking {bookingCancelRequestDto.BookingId} for airline {bookingCancelRequestDto.AirlineId}...");
        return await apiClient.BookingCancel(bookingCancelRequestDto);
    }

    /// <summary>
    /// Returns the converted booking when the response carries one, or null otherwise;
    /// ApplicationService treats a non-null result from an accepted answer as grounds to accept the
    /// pilot.
    /// </summary>
    public async Task<Booking> AnswerContinuation(int airlineId, int bookingId, bool accept)
    {
        Log.Debug($"{(accept ? "Accepting" : "Declining")} continuation after diversion for booking {bookingId}...");
        var response = await apiClient.BookingContinuation(new BookingContinuationRequestDto
        {
            AirlineId = airlineId,
            BookingId = bookingId,
            Accept = accept
        });

        return response.Booking == null ? null : bookingConverter.ConvertBooking(response.Booking);
    }

    public async Task<ChangeGateResponseDto> ChangeGate(ChangeGateRequestDto changeGateRequestDto)
    {
        // The log shows "list" when no stand id is set on the request.
        Log.Debug($"Requesting gate change for booking {changeGateRequestDto.BookingId} (stand {changeGateRequestDto.StandId?.ToString() ?? "list"})...");
        return await apiClient.ChangeGate(changeGateRequestDto);
    }

    public async Task<PrefileResponseDto> Prefile(PrefileRequestDto prefileRequestDto)
    {
        Log.Debug($"Requesting network prefile for dispatch {prefileRequestDto.DispatchId}...");
        return await apiClient.Prefile(prefileRequestDto);
    }
}
