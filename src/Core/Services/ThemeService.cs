/*
 * Holds a light or dark flag and notifies OnThemeChanged subscribers when it flips. Toggle always
 * raises the event, while SetDark skips it when the value is unchanged.
 */
namespace IxlaZa.Core.Services;

public class ThemeService
{
    private bool _isDark;

    public bool IsDark => _isDark;
    public string ThemeAttribute => _isDark ? "dark" : "light";

    public event Action? OnThemeChanged;

    public void Toggle()
    {
        _isDark = !_isDark;
        OnThemeChanged?.Invoke();
    }

    public void SetDark(bool isDark)
    {
        if (_isDark == isDark)
        {
            return;
        }
        _isDark = isDark;
        OnThemeChanged?.Invoke();
    }
}
