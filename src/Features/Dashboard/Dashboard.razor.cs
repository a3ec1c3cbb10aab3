/*
 * Code-behind for a Blazor dashboard component. On initialization it subscribes to
 * application-state and simulator-data events, loads one dashboard payload, copies its parts into
 * fields, and writes its debug JSON lines to the browser console. Both event handlers only
 * schedule a re-render. Static helpers map flight phases to progress steps and labels and format
 * durations. Dispose removes the two subscriptions.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Enums;
using IxlaZa.Core.Navigation;
using IxlaZa.Core.Services;

namespace IxlaZa.Features.Dashboard
{
    public partial class Dashboard : ComponentBase, IDisposable
    {
        [Inject] private IJSRuntime JS { get; set; } = default!;
        [Inject] private NavigationService NavigationService { get; set; } = default!;
        [Inject] private ISimulatorDataService SimulatorDataService { get; set; } = default!;
        [Inject] private IApplicationService ApplicationService { get; set; } = default!;
        [Inject] private DashboardService DashboardService { get; set; } = null!;

        private User? _user;
        private Pilot? _pilot;
        private List<NewsItem> _news = [];
        private List<Notam> _notams = [];
        private List<DashboardBanner> _banners = [];
        private string? _dashboardError;

        /// <summary>
        /// Eight steps indexed 0 to 7; these indices match the values PhaseIndex returns.
        /// </summary>
        private static readonly List<(string Label, int Index)> FlightPhaseSteps =
        [
            ("Taxi Out",   0),
            ("Take Off",   1),
            ("Climb",      2),
            ("Cruise",     3),
            ("Descent",    4),
            ("Approach",   5),
            ("Land",       6),
            ("Taxi In",    7),
        ];

        protected override async Task OnInitializedAsync()
        {
            // Each subscription here is paired with an unsubscribe in Dispose.
            ApplicationService.ApplicationStateChanged += OnStateChanged;
            SimulatorDataService.DataChanged += OnSimulatorDataChanged;
            var payload = await DashboardService.GetDashboardPayloadAsync();

            _user = payload.User;
            _pilot = payload.Pilot;
            _news = payload.News;
            _notams = payload.Notams;
            _banners = payload.Banners;
            _dashboardError = payload.Error;

            // Each line goes out as its own console.log call, awaited in order.
            foreach (var line in payload.DebugJson)
                await JS.InvokeVoidAsync("console.log", line);
        }

        /// <summary>
        /// InvokeAsync runs StateHasChanged on the component's dispatcher, which StateHasChanged
        /// requires; the returned task is not awaited.
        /// </summary>
        private void OnStateChanged(object? sender, IxlaZa.Core.Models.Events.ApplicationStateEventArgs e)
            => InvokeAsync(StateHasChanged);

        private void OnSimulatorDataChanged(object? sender, IxlaZa.Core.Models.Events.SimulatorDataEventArgs e)
            => InvokeAsync(StateHasChanged);

        private void HandleResumeFlight() => SimulatorDataService.ResumeFlight();

        /// <summary>
        /// Several phases share a step: Approach and FinalApproach give 5, Landing and GoAround
        /// give 6, and TaxiIn, ArrivedAtGate and Arrived give 7. OnBlocks, Boarding, Pushback,
        /// Crashed and any other value give -1, which matches no step.
        /// </summary>
        private static int PhaseIndex(FlightPhase phase) => phase switch
        {
            FlightPhase.TaxiOut => 0,
            FlightPhase.Takeoff => 1,
            FlightPhase.Climb => 2,
            FlightPhase.Cruise => 3,
            FlightPhase.Descent => 4,
            FlightPhase.FinalApproach or FlightPhase.Approach => 5,
            FlightPhase.Landing or FlightPhase.GoAround => 6,
            FlightPhase.TaxiIn or FlightPhase.ArrivedAtGate or FlightPhase.Arrived => 7,
            _ => -1
        };

        /// <summary>
        /// Any phase not listed yields an em dash.
        /// </summary>
        private static string GetPhaseLabel(FlightPhase phase) => phase switch
        {
            FlightPhase.OnBlocks => "On Blocks",
            FlightPhase.Boarding => "Boarding",
            FlightPhase.Pushback => "Pushback",
            FlightPhase.TaxiOut => "Taxi Out",
            FlightPhase.Takeoff => "Take Off",
            FlightPhase.Climb => "Climb",
            FlightPhase.Cruise => "Cruise",
            FlightPhase.Descent => "Descent",
            FlightPhase.Approach => "Approach",
            FlightPhase.FinalApproach => "Final",
            FlightPhase.Landing => "Landing",
            FlightPhase.TaxiIn => "Taxi In",
            FlightPhase.ArrivedAtGate => "At Gate",
            FlightPhase.Arrived => "Arrived",
            FlightPhase.GoAround => "Go Around",
            FlightPhase.Crashed => "Crashed",
            _ => "—"
        };

        /// <summary>
        /// Hours come from truncated TotalHours, so 26h 5m 30s gives "26h 05m" with seconds
        /// dropped, while 4m 7s gives "4m 07s".
        /// </summary>
        private static string FormatDuration(TimeSpan t)
            => t.TotalHours >= 1
                ? $"{(int)t.TotalHours}h {t.Minutes:D2}m"
                : $"{t.Minutes}m {t.Seconds:D2}s";

        /// <summary>
        /// Without these unsubscribes, the services would keep references to this component and
        /// keep invoking its handlers.
        /// </summary>
        public void Dispose()
        {
            ApplicationService.ApplicationStateChanged -= OnStateChanged;
            SimulatorDataService.DataChanged -= OnSimulatorDataChanged;
        }
    }
}
