/*
 * Announcement cues by flight stage, each switched on or off in settings and looked up per sound
 * pack.
 */
namespace IxlaZa.Core.Models.Enums;

public enum AnnouncementSound
{
    Boarding,
    Pushback,
    Taxi,
    Climb,
    Cruise,
    Descent,
    Approach,
    Landing,
    Unloading
}
