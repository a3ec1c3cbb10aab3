/*
 * Values of the AnnouncementMode setting in ISettingsService; Disabled is first, so it is the zero
 * default.
 */
namespace IxlaZa.Core.Models.Enums;

public enum AnnouncementMode
{
    Disabled,
    Airline,
    Custom,
    AirlineFirst,
    CustomFirst
}
