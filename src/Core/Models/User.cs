/*
 * Holds a user's name and email, their pilots and airlines, and an optional active airline id.
 */
namespace IxlaZa.Core.Models;

public class User
{
    public required string FirstName { get; set; }
    public required string LastName { get; set; }
    public required string Email { get; set; }
    public List<Pilot> Pilots { get; set; } = [];
    public List<Airline> Airlines { get; set; } = [];
    public int? ActiveAirlineId { get; set; }
}
