/*
 * Declares the signed-in user's operations: stored credentials, login and automatic login, logout,
 * loading the user, and switching the active airline.
 */
namespace IxlaZa.Core.Services;

using System.Threading.Tasks;
using Models;

public interface IUserService
{
    (string Email, string Password)? GetCredentials();
    void StoreCredentials(string email, string password);
    void ClearCredentials();
    bool IsLoggedIn();
    Task Login(string username, string password);
    Task AutoLogin();
    void Logout();
    Task<User?> GetUser();
    Task<Pilot> SwitchAirlineAsync(int airlineId);
}
