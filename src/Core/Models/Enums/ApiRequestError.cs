/*
 * Categorizes failed API requests: transport failures such as connection errors and timeouts,
 * authentication and account problems, version and token checks, and booking, dispatch and
 * continuation outcomes. Unknown is first, so an unset value reads as Unknown.
 */
namespace IxlaZa.Core.Models.Enums;

public enum ApiRequestError
{
    Unknown,
    ConnectionError,
    Timeout,
    ServerError,
    NotAuthorized,
    InvalidCredentials,
    UnverifiedUser,
    NoAccounts,
    OutdatedVersion,
    InvalidApplication,
    InvalidToken,
    InvalidBooking,
    BookingAlreadyHasPirep,
    NoAirlineMembership,
    RouteNotAvailable,
    AircraftNotAvailable,
    ActiveBookingExists,
    InvalidDispatch,
    BookingNotActive,
    DispatchFailed,
    DispatchAlreadyReleased,
    DispatchReleaseFailed,
    AircraftNotAllowedForRoute,
    NoContinuationOffer,
    ContinuationExpired,
    ContinuationAlreadyStarted
}
