/*
 * Event payload that carries a User, fixed at construction.
 */
namespace IxlaZa.Core.Models.Events;

public class UserEventArgs(User user) : EventArgs
{
    public User User { get; } = user;
}
