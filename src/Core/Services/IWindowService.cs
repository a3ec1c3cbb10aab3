/*
 * Window controls for the host UI, plus an async folder picker that may return null.
 */
using System.Threading.Tasks;

namespace IxlaZa.Core.Services;

public interface IWindowService
{
    void Minimize();

    void ToggleMaximize();

    void Close();

    void SetTopMost(bool topMost);

    bool IsMaximized { get; }

    Task<string?> BrowseFolderAsync(string? initialPath = null);
}
