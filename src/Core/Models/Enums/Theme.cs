/*
 * UI themes read and written through ISettingsService GetTheme and SetTheme; Light is the default.
 */
namespace IxlaZa.Core.Models.Enums;

public enum Theme
{
    Light,
    Dark
}
