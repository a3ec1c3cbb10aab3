/*
 * Pages the app can navigate to; Login is first, so it is the zero default.
 */
namespace IxlaZa.Core.Navigation;

public enum AppPage
{
    Login,
    AirlineSelect,
    Dashboard,
    Bookings,
    EditDispatch,
    Timetable,
    Livemap,
    Logbook,
    Chat,
    Settings,
    Debug,
    PirepReview
}
