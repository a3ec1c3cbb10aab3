/*
 * Opens a URL, or opens it in a popup that is 1100 by 820 unless a width and height are given.
 */
namespace IxlaZa.Core.Services;

public interface IBrowserLauncherService
{
    void Open(string url);

    void OpenPopup(string url, int width = 1100, int height = 820);
}
