/*
 * Connect returns a bool success flag; presence is set with details and state text, or cleared.
 */
namespace IxlaZa.Core.Services;

public interface IDiscordService
{
    bool Connect();

    void Disconnect();

    void SetPresence(string details, string state);

    void ClearPresence();
}
