/*
 * Renders the app shell by placing the page component chosen from NavigationService.CurrentPage
 * inside MainLayout. Pages switch by changing that value and re-rendering, not by URL routing.
 * OnInitializedAsync connects StateHasChanged to the service's OnNavigated event and opens the
 * Login page. The Dispose in the other part of this class removes that connection.
 */
#pragma warning disable 1591

namespace IxlaZa
{
    public partial class AppRoot : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::IxlaZa.Shared.Layout.MainLayout>(0);
            // The page goes in as MainLayout's ChildContent fragment, so the layout decides where
            // it appears.
            __builder.AddAttribute(1, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                // Each case uses its own sequence number, from 2 to 13, so each page is a separate
                // frame. Moving from Login to Dashboard removes the Login component and creates a
                // new Dashboard instead of reusing anything.
                switch (NavigationService.CurrentPage)
                {
                    case Core.Navigation.AppPage.Login:
                        __builder2.OpenComponent<global::IxlaZa.Features.Login.Login>(2);
                        __builder2.CloseComponent();
                        break;
                    case Core.Navigation.AppPage.AirlineSelect:
                        __builder2.OpenComponent<global::IxlaZa.Features.AirlineSelect.AirlineSelect>(3);
                        __builder2.CloseComponent();
                        break;
                    case Core.Navigation.AppPage.Dashboard:
                        __builder2.OpenComponent<global::IxlaZa.Features.Dashboard.Dashboard>(4);
                        __builder2.CloseComponent();
                        break;
                    case Core.Navigation.AppPage.Timetable:
                        __builder2.OpenComponent<global::IxlaZa.Features.Timetable.Timetable>(5);
                        __builder2.CloseComponent();
                        break;
                    case Core.Navigation.AppPage.Bookings:
                        __builder2.OpenComponent<global::IxlaZa.Features.Bookings.Bookings>(6);
                        __builder2.CloseComponent();
                        break;
                    case Core.Navigation.AppPage.EditDispatch:
                        __builder2.OpenComponent<global::IxlaZa.Features.Dispatch.EditDispatch>(7);
                        __builder2.CloseComponent();
                        break;
                    case Core.Navigation.AppPage.Logbook:
                        __builder2.OpenComponent<global::IxlaZa.Features.Logbook.Logbook>(8);
                        __builder2.CloseComponent();
                        break;
                    case Core.Navigation.AppPage.Chat:
                        __builder2.OpenComponent<global::IxlaZa.Features.Chat.Chat>(9);
                        __builder2.CloseComponent();
                        break;
                    case Core.Navigation.AppPage.Livemap:
                        __builder2.OpenComponent<global::IxlaZa.Features.LiveMap.LiveMap>(10);
                        __builder2.CloseComponent();
                        break;
                    case Core.Navigation.AppPage.Settings:
                        __builder2.OpenComponent<global::IxlaZa.Features.Settings.Settings>(11);
                        __builder2.CloseComponent();
                        break;
                    case Core.Navigation.AppPage.PirepReview:
                        __builder2.OpenComponent<global::IxlaZa.Features.Pirep.PirepReview>(12);
                        __builder2.CloseComponent();
                        break;
                    case Core.Navigation.AppPage.Debug:
                        break;
                    // Any AppPage value not listed above falls back to Dashboard, under its own
                    // sequence number 13.
                    default:
                        __builder2.OpenComponent<global::IxlaZa.Features.Dashboard.Dashboard>(13);
                        __builder2.CloseComponent();
                        break;
                }
            }
            ));
            __builder.CloseComponent();
        }
        #pragma warning restore 1998
        protected override async System.Threading.Tasks.Task OnInitializedAsync()
        {
            // The handler is attached before the first NavigateTo, so if that call raises
            // OnNavigated, the shell re-renders with the Login page. The matching removal is in
            // Dispose.
            NavigationService.OnNavigated += StateHasChanged;
            NavigationService.NavigateTo(Core.Navigation.AppPage.Login);
        }
    }
}
#pragma warning restore 1591
