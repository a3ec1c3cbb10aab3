using System.Diagnostics;

namespace IxlaZa.Core.Services;

/// <summary>
/// Opens links in the user's default browser.
/// </summary>
public class BrowserLauncherService : IBrowserLauncherService
{
    public void Open(string url)
    {
        Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
    }

    /// <summary>
    /// The default browser decides the size of the window it opens.
    /// </summary>
    public void OpenPopup(string url, int width = 1100, int height = 820)
    {
        Open(url);
    }
}
