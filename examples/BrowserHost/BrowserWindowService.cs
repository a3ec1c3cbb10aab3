using IxlaZa.Core.Services;

namespace IxlaZa.BrowserHost;

/// <summary>
/// The browser owns its window: Close stops the host, the other controls have nothing to act on.
/// </summary>
public class BrowserWindowService(IHostApplicationLifetime lifetime) : IWindowService
{
    public bool IsMaximized => false;

    public void Minimize() { }

    public void ToggleMaximize() { }

    public void Close() => lifetime.StopApplication();

    public void SetTopMost(bool topMost) { }

    public Task<string?> BrowseFolderAsync(string? initialPath = null) => Task.FromResult<string?>(null);
}
