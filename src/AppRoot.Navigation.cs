/*
 * Gives AppRoot the injected NavigationService and a Dispose that detaches StateHasChanged from
 * the service's OnNavigated event.
 */
using System;
using Microsoft.AspNetCore.Components;
using IxlaZa.Core.Navigation;
using IxlaZa.Features.Dashboard;
using IxlaZa.Features.AirlineSelect;
using IxlaZa.Features.Login;
using IxlaZa.Features.Timetable;
using IxlaZa.Shared.Layout;
using IxlaZa.Features.Dispatch;
using IxlaZa.Features.Logbook;
using IxlaZa.Features.Chat;
using IxlaZa.Features.LiveMap;
using IxlaZa.Features.Settings;
using IxlaZa.Features.Debug;
using IxlaZa.Features.Bookings;
using IxlaZa.Features.Pirep;

namespace IxlaZa
{
    public partial class AppRoot : IDisposable
    {
        [Inject]
        private NavigationService NavigationService { get; set; } = null!;

        public void Dispose()
        {
            // Without this removal, the service would keep a delegate to this component and keep
            // calling StateHasChanged after it is disposed.
            NavigationService.OnNavigated -= StateHasChanged;
        }
    }
}
