/*
 * Finds the nearest airport stand for a booking from its position and heading, optionally for a
 * named event; the result may be null.
 */
using System.Threading.Tasks;
using IxlaZa.Core.Models;

namespace IxlaZa.Core.Services;

public interface ILocationService
{
    Task<NearestAirportStand?> GetNearestAirportStand(int bookingId, double latitude, double longitude, int heading, string? eventName = null);
}
