/*
 * Files pilot reports through the V1 API and returns any continuation offer for the pilot. The
 * converter builds the request from the Pirep. If the response's offer converts to null, a second
 * call asks the booking endpoint for the report's airline. That offer is used only when the
 * airline has no current booking.
 */
namespace IxlaZa.Core.Services
{
    using Converters;
    using System.Threading.Tasks;
    using log4net;
    using Logging;
    using Models;
    using Models.Api;

    public partial class PirepService : IPirepService
    {
        private static readonly ILog Log = AppLogger.For<PirepService>();
        private IApiClientV1 _apiClientV1;
        private IPilotReportConverter _pilotReportConverter;

        public PirepService(
            IApiClientV1 apiClientV1,
            IPilotReportConverter pilotReportConverter)
        {
            _apiClientV1 = apiClientV1;
            _pilotReportConverter = pilotReportConverter;
        }

        /// <summary>
        /// Files the report; the offer comes with the answer, or else from the airline's booking.
        /// </summary>
        public async Task<ContinuationOffer?> SendPirep(Pirep pirep)
        {
            var response = await _apiClientV1.PilotReport(_pilotReportConverter.ConvertPilotReportRequest(pirep));
            Log.Info($"PIREP {response.PirepId} filed");
            return _pilotReportConverter.ConvertContinuationOffer(response.ContinuationOffer)
                ?? await FetchPendingOfferAsync(pirep.Airline.Id);
        }

        private async Task<ContinuationOffer?> FetchPendingOfferAsync(int airlineId)
        {
            try
            {
                var booking = await _apiClientV1.Booking(new BookingRequestDto { AirlineId = airlineId });

                return booking.Booking == null
                    ? _pilotReportConverter.ConvertContinuationOffer(booking.ContinuationOffer)
                    : null;
            }
            catch (Exception ex)
            {
                Log.Warn("Could not check for a pending continuation offer", ex);
                return null;
            }
        }
    }
}
