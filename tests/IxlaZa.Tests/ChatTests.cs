/*
 * Has two signed-in instances of the program use chat over one API server that the test starts and
 * later stops. One instance sends a message, and the other must show it, raise a notification and
 * find it in the channel history. A NOTAM posted to the server's publish endpoint must reach the
 * second instance as a notification. Losing the server must end in a failed chat connection that
 * carries an error.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using IxlaZa.Core.Models.Api;
using IxlaZa.Core.Notifications;
using IxlaZa.Core.Services;
using IxlaZa.Features.Chat;

namespace IxlaZa.Tests;

public class ChatTests
{
    /// <summary>An instance of the program signed in for Northwind Airways, its chat connected.</summary>
    private static async Task<BunitContext> SignIn(string apiUrl, string email, string password)
    {
        // The caller owns and disposes the returned context, which is handed back only once its
        // chat reports Connected.
        var context = TestHost.CreateContext(apiUrl);
        var application = context.Services.GetRequiredService<IApplicationService>();
        await application.Login(email, password);
        await application.SwitchAirlineAsync(1);
        var chat = context.Services.GetRequiredService<IChatService>();
        await TestHost.Until(() => chat.ConnectionState == ChatConnectionState.Connected);
        return context;
    }

    [Fact]
    public async Task PilotsSeeEachOtherOnlineAndTheirMessagesAndAlertsArrive()
    {
        var (server, apiUrl) = await TestHost.StartApiServer();
        using var alex = await SignIn(apiUrl, "pilot@example.org", "pilot123");
        using var sam = await SignIn(apiUrl, "copilot@example.org", "copilot123");
        var alexChat = alex.Render<Chat>();
        var samChat = sam.Render<Chat>();
        alexChat.WaitForAssertion(() => Assert.Contains("NWA002", alexChat.Markup), TimeSpan.FromSeconds(10));

        // Typing and pressing Enter run inside InvokeAsync, on the renderer's dispatcher.
        await alexChat.InvokeAsync(() => alexChat.Find("input").Input("Hello from Alex"));
        await alexChat.InvokeAsync(() => alexChat.Find("input").KeyDown("Enter"));

        samChat.WaitForAssertion(() => Assert.Contains("Hello from Alex", samChat.Markup), TimeSpan.FromSeconds(10));
        var samNotifications = sam.Services.GetRequiredService<NotificationService>();
        Assert.Contains(samNotifications.All, n => n.Title == "New message from Alex Pilot");
        var history = await sam.Services.GetRequiredService<IChatService>().LoadHistoryAsync("general", 1);
        Assert.Equal("Hello from Alex", history.Single().Message);
        // The message went only to the general channel, so support stays empty.
        Assert.Empty(await sam.Services.GetRequiredService<IChatService>().LoadHistoryAsync("support", 1));

        using var http = new HttpClient();
        await http.PostAsync(new Uri(new Uri(apiUrl), "/publish/1/NotamCreated"), new StringContent("{\"title\":\"EDDF runway 07L closed\"}"));
        await TestHost.Until(() => samNotifications.All.Any(n => n is { Title: "New NOTAM", Message: "EDDF runway 07L closed" }));

        // The server is disposed here rather than by using, because its loss is what the last step
        // checks.
        await server.DisposeAsync();
        var chat = sam.Services.GetRequiredService<IChatService>();
        await TestHost.Until(() => chat.ConnectionState == ChatConnectionState.Failed);
        Assert.NotNull(chat.LastConnectionError);
    }
}
