/*
 * Booking operations scoped by airline ID: fetching the current booking or its state, dispatching
 * and releasing, cancelling, answering a continuation offer, changing gate and prefiling. Lookups
 * return nullable models, while the other operations pass API request DTOs in and return nullable
 * response DTOs.
 */
using System.Threading.Tasks;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;

namespace IxlaZa.Core.Services;

public interface IBookingService
{
    Task<Booking?> GetBooking(int airlineId);

    Task<BookingState?> GetBookingState(int airlineId);

    Task<DispatchResponseDto?> Dispatch(DispatchRequestDto dispatchRequestDto);

    Task<DispatchReleaseResponseDto?> DispatchRelease(DispatchReleaseRequestDto dispatchReleaseRequestDto);

    Task<BookingCancelResponseDto?> CancelBooking(BookingCancelRequestDto bookingCancelRequestDto);

    Task<Booking?> AnswerContinuation(int airlineId, int bookingId, bool accept);

    Task<ChangeGateResponseDto?> ChangeGate(ChangeGateRequestDto changeGateRequestDto);

    Task<PrefileResponseDto?> Prefile(PrefileRequestDto prefileRequestDto);
}
