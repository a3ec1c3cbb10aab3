/*
 * Tests signing in against a fresh API server. One test follows the full UI path from the login
 * form through the airline choice to the dashboard and sign-out. Another checks that stored
 * credentials are reused by a second program instance, a third that a wrong password or a wrong
 * application key is refused, and the last that an access token the server no longer knows is
 * renewed on the next call.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Navigation;
using IxlaZa.Core.Services;

namespace IxlaZa.Tests;

public class SignInTests
{
    [Fact]
    public async Task PilotSignsInChoosesAnAirlineSeesItsDashboardAndSignsOut()
    {
        var (server, apiUrl) = await TestHost.StartApiServer();
        await using var _ = server;
        using var context = TestHost.CreateContext(apiUrl);
        var cut = context.Render<AppRoot>();

        cut.Find("#login-email").Change("pilot@example.org");
        cut.Find("#login-password").Change("pilot123");
        // The form's checkbox is checked before submitting; GetCredentials is then expected to
        // return stored credentials, and null again after sign-out.
        cut.Find("input[type=checkbox]").Change(true);
        cut.Find("form").Submit();
        // The seeded pilot belongs to two airlines, so the wait ends once both choice cards are
        // rendered.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".airline-select-card").Count), TimeSpan.FromSeconds(10));

        cut.FindAll(".airline-select-card").Single(c => c.TextContent.Contains("Alpine Connect")).Click();

        cut.WaitForAssertion(() =>
        {
            Assert.Contains("ALC017", cut.Markup);
            Assert.Contains("Winter operations in Zurich", cut.Markup);
            Assert.Contains("New rank structure", cut.Markup);
        }, TimeSpan.FromSeconds(10));
        var application = context.Services.GetRequiredService<IApplicationService>();
        Assert.Equal("Alpine Connect", application.Pilot!.Airline.Name);
        Assert.NotNull(context.Services.GetRequiredService<IUserService>().GetCredentials());
        var chat = context.Services.GetRequiredService<IChatService>();
        // The chat connection opens in the background, so it is polled with TestHost.Until: up to
        // 300 checks 100 ms apart, about 30 seconds.
        await TestHost.Until(() => chat.ConnectionState == ChatConnectionState.Connected);

        cut.Find("button[title='Sign out']").Click();
        Assert.Equal(AppPage.Login, context.Services.GetRequiredService<NavigationService>().CurrentPage);
        Assert.Equal(ApplicationState.LoggedOut, application.ApplicationState);
        Assert.Null(context.Services.GetRequiredService<IUserService>().GetCredentials());
        await TestHost.Until(() => chat.ConnectionState == ChatConnectionState.Disconnected);
    }

    [Fact]
    public async Task RememberedPilotIsSignedInAtTheNextStart()
    {
        var (server, apiUrl) = await TestHost.StartApiServer();
        await using var _ = server;
        // The first instance only stores credentials and is disposed before the second is made,
        // which stands for a restart; both read the same settings folder.
        using (var first = TestHost.CreateContext(apiUrl))
        {
            first.Services.GetRequiredService<IUserService>().StoreCredentials("copilot@example.org", "copilot123");
        }

        using var context = TestHost.CreateContext(apiUrl);
        var cut = context.Render<AppRoot>();

        // NWA002 appears with no form input, so the stored copilot credentials were used at
        // startup.
        cut.WaitForAssertion(() => Assert.Contains("NWA002", cut.Markup), TimeSpan.FromSeconds(10));
        Assert.Equal(AppPage.Dashboard, context.Services.GetRequiredService<NavigationService>().CurrentPage);
        // Clearing the stored credentials keeps later tests, which share the settings folder, from
        // starting signed in.
        context.Services.GetRequiredService<IUserService>().ClearCredentials();
    }

    [Fact]
    public async Task WrongPasswordAndWrongApplicationKeyAreRefused()
    {
        var (server, apiUrl) = await TestHost.StartApiServer();
        await using var _ = server;
        using var services = TestHost.CreateServices(apiUrl);
        var api = services.GetRequiredService<IApiClientV1>();

        var wrongPassword = await Assert.ThrowsAsync<ApiException>(() =>
            api.Authenticate(new AuthRequestDto { Email = "pilot@example.org", Password = "wrong" }));
        Assert.Equal(ApiRequestError.InvalidCredentials, wrongPassword.RequestError);
        // A refused sign-in leaves the client without a session.
        Assert.False(api.IsAuthenticated);

        // A second server with a different application key rejects the program's key even with the
        // correct password.
        var (otherServer, otherUrl) = await TestHost.StartApiServer(applicationKey: "ANOTHER_KEY");
        await using var __ = otherServer;
        using var otherServices = TestHost.CreateServices(otherUrl);
        var wrongKey = await Assert.ThrowsAsync<ApiException>(() => otherServices.GetRequiredService<IApiClientV1>()
            .Authenticate(new AuthRequestDto { Email = "pilot@example.org", Password = "pilot123" }));
        Assert.Equal(ApiRequestError.InvalidApplication, wrongKey.RequestError);
    }

    [Fact]
    public async Task ExpiredTokenIsRenewedWithTheStoredCredentials()
    {
        var (server, apiUrl) = await TestHost.StartApiServer();
        using var services = TestHost.CreateServices(apiUrl);
        var api = services.GetRequiredService<IApiClientV1>();
        await api.Authenticate(new AuthRequestDto { Email = "pilot@example.org", Password = "pilot123" });
        var firstToken = api.ApiToken;

        // A restarted server knows no session: the next call meets INVALID_TOKEN.
        var port = new Uri(apiUrl).Port;
        await server.DisposeAsync();
        var (restarted, _) = await TestHost.StartApiServer(port);
        await using var _ = restarted;

        // This call meets the unknown token yet succeeds, and the changed ApiToken asserted below
        // shows a new session was opened.
        var user = await api.User(new UserRequestDto());

        Assert.Equal("pilot@example.org", user.User.Email);
        Assert.NotEqual(firstToken, api.ApiToken);
    }
}
