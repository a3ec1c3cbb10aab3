using IxlaZa;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using IxlaZa.Core.Navigation;
using static Microsoft.AspNetCore.Components.Web.RenderMode;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Forms;
#if WINDOWS
using Microsoft.AspNetCore.Components.WebView;
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using Microsoft.Web.WebView2.Core;
#endif
using IxlaZa.Shared.Layout;
using IxlaZa.Shared.Components;
using IxlaZa.Features.Dashboard;
using IxlaZa.Features.AirlineSelect;
using IxlaZa.Features.Login;
using IxlaZa.Features.Timetable;
using IxlaZa.Features.Dispatch;
using IxlaZa.Features.Logbook;
using IxlaZa.Features.Chat;
using IxlaZa.Features.LiveMap;
using IxlaZa.Features.Settings;
using IxlaZa.Features.Pirep;
using IxlaZa.Features.Debug;
using IxlaZa.Features.Bookings;

#pragma warning disable 1591

namespace IxlaZa
{
    public partial class _Imports
    {
        /// <summary>
        /// Empty body; this type only carries the shared using directives that the components in
        /// this project compile with.
        /// </summary>
        protected void Execute()
        {
        }
    }
}
#pragma warning restore 1591
