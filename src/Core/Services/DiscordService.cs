/*
 * Shows the program's state as Discord Rich Presence. Connect creates and initializes one client,
 * SetPresence and ClearPresence act only after Connect has run, and Disconnect or Dispose releases
 * the client so a later Connect starts afresh.
 */
using DiscordRPC;
using log4net;
using IxlaZa.Core.Logging;

namespace IxlaZa.Core.Services;

/// <summary>
/// Discord Rich Presence through the local Discord client. Without a Discord client running the
/// library keeps trying in the background and nothing is shown.
/// </summary>
public sealed class DiscordService : IDiscordService, IDisposable
{
    private static readonly ILog Log = AppLogger.For<DiscordService>();
    private const string ApplicationId = "YOUR_DISCORD_APPLICATION_ID";

    private DiscordRpcClient? _client;
    /// <summary>
    /// Set once when the service is built, so every presence counts elapsed time from that moment
    /// rather than from each SetPresence call.
    /// </summary>
    private readonly DateTime _startedAt = DateTime.UtcNow;

    public bool Connect()
    {
        if (_client is { IsInitialized: true })
        {
            return true;
        }

        // A client that did not initialize is disposed before its replacement is made.
        _client?.Dispose();
        _client = new DiscordRpcClient(ApplicationId);
        return _client.Initialize();
    }

    public void Disconnect()
    {
        _client?.Dispose();
        _client = null;
    }

    public void SetPresence(string details, string state)
    {
        if (_client == null)
        {
            return;
        }

        Log.Debug($"Discord presence: {details} / {state}");
        _client.SetPresence(new RichPresence
        {
            Details = details,
            State = state,
            Timestamps = new Timestamps(_startedAt)
        });
    }

    public void ClearPresence()
    {
        _client?.ClearPresence();
    }

    public void Dispose()
    {
        Disconnect();
    }
}
