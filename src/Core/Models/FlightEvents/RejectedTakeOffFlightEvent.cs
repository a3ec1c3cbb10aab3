/*
 * Rejected take-off marker event that holds only the base timestamp and flight time.
 */
namespace IxlaZa.Core.Models.FlightEvents;

public class RejectedTakeOffFlightEvent : FlightEvent;
