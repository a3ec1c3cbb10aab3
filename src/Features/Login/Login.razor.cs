/*
 * Handles the sign-in form and its automatic sign-in from stored credentials. On success it stores
 * or clears the credentials according to the remember-me box and navigates on; on a server error
 * it shows a message for the error kind. The _loading flag keeps one sign-in at a time and is
 * reset whatever the outcome.
 */
using Microsoft.AspNetCore.Components;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Navigation;
using IxlaZa.Core.Services;

namespace IxlaZa.Features.Login;

/// <summary>
/// Sign-in page. Stored credentials sign in by themselves when the page opens; after sign-in the
/// pilot chooses an airline when there is more than one, else goes to the Dashboard.
/// </summary>
public partial class Login : ComponentBase
{
    [Inject] private IApplicationService ApplicationService { get; set; } = null!;
    [Inject] private IUserService UserService { get; set; } = null!;
    [Inject] private NavigationService NavigationService { get; set; } = null!;

    private string _email = string.Empty;
    private string _password = string.Empty;
    private bool _rememberMe;
    private bool _loading;
    private string? _error;

    protected override async Task OnInitializedAsync()
    {
        // Filling the form and ticking remember-me before signing in keeps the stored credentials
        // stored after the automatic sign-in.
        if (UserService.GetCredentials() is { } credentials)
        {
            _email = credentials.Email;
            _password = credentials.Password;
            _rememberMe = true;
            await HandleLogin();
        }
    }

    private async Task HandleLogin()
    {
        // Ignores a second submit while one sign-in is running, for example a click during the
        // automatic sign-in.
        if (_loading) return;

        _error = null;
        _loading = true;
        try
        {
            // The email is trimmed but the password is passed exactly as typed.
            await ApplicationService.Login(_email.Trim(), _password);
            // Credentials are stored or cleared only after a successful sign-in; a failed one
            // leaves what was stored.
            if (_rememberMe)
            {
                UserService.StoreCredentials(_email.Trim(), _password);
            }
            else
            {
                UserService.ClearCredentials();
            }

            // With no signed-in user the count is null, null > 1 is false, and the pilot goes to
            // the Dashboard.
            NavigationService.NavigateTo(ApplicationService.SignedInUser?.Airlines.Count > 1
                ? AppPage.AirlineSelect
                : AppPage.Dashboard);
        }
        catch (ApiException ex)
        {
            // Only ApiException is turned into a message; any other exception leaves this method
            // after the finally resets _loading.
            _error = ErrorMessage(ex);
        }
        finally
        {
            _loading = false;
        }
    }

    /// <summary>
    /// Known error kinds get a fixed text; any other kind shows the exception's own message.
    /// </summary>
    private static string ErrorMessage(ApiException ex) => ex.RequestError switch
    {
        ApiRequestError.InvalidCredentials => "Invalid email or password.",
        ApiRequestError.UnverifiedUser => "Your account is not verified yet. Please confirm your email address first.",
        ApiRequestError.NoAccounts => "Your account is not a pilot at any airline.",
        ApiRequestError.OutdatedVersion => "This version is outdated. Please install the latest update.",
        ApiRequestError.InvalidApplication => "This application is not accepted by the server.",
        ApiRequestError.ConnectionError => "Unable to connect to the server. Please check your connection.",
        ApiRequestError.Timeout => "The server did not answer in time. Please try again.",
        _ => $"Sign-in failed: {ex.Message}"
    };
}
