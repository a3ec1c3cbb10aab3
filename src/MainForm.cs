/*
 * Builds the desktop window, its service container and the web view that shows the program. The
 * constructor fills the container, adds this window's IWindowService, restores the saved top-most
 * flag and position, and starts the background work. Once the window handle exists it is handed to
 * SimConnect, and WndProc passes SimConnect's messages on to it. Closing saves the window's
 * position and top-most flag; after closing the container is disposed, and with it the singletons
 * it created.
 */
using System.Drawing;
using System.Windows.Forms;
using log4net;
using Microsoft.AspNetCore.Components.WebView.WindowsForms;
using Microsoft.Extensions.DependencyInjection;
using IxlaZa.Core.Logging;
using IxlaZa.Core.Services;
using IxlaZa.Core.Simulator.Exceptions;
using IxlaZa.Core.Simulator.Interfaces;

namespace IxlaZa
{
    /// <summary>
    /// The main window: the web view hosting AppRoot fills it. It hands SimConnect its window and
    /// messages, and keeps the window's position and top-most setting between runs.
    /// </summary>
    public class MainForm : Form
    {
        private static readonly ILog Log = AppLogger.For<MainForm>();

        /// <summary>The window message SimConnectService asks SimConnect to post.</summary>
        private const int SimConnectMessageId = 1026;

        /// <summary>
        /// Owned by the form: built in the constructor and disposed in OnFormClosed.
        /// </summary>
        private readonly ServiceProvider services;
        private readonly ISettingsService settings;
        private readonly ISimConnectService simConnect;

        public MainForm()
        {
            Text = "IxlaZa";
            ClientSize = new Size(1280, 800);
            MinimumSize = new Size(960, 640);

            // The WindowService gets this form, so its window controls act on this window.
            var collection = new ServiceCollection().AddIxlaZa();
            collection.AddWindowsFormsBlazorWebView();
            collection.AddSingleton<IWindowService>(new WindowService(this));
            services = collection.BuildServiceProvider();
            settings = services.GetRequiredService<ISettingsService>();
            simConnect = services.GetRequiredService<ISimConnectService>();

            // The web view shares the same container, so its components get the same singletons as
            // the background work.
            var webView = new EmbeddedBlazorWebView
            {
                Dock = DockStyle.Fill,
                HostPage = "wwwroot/index.html",
                Services = services
            };
            webView.RootComponents.Add<AppRoot>("#app");
            Controls.Add(webView);

            TopMost = settings.TopMost;
            // The saved position is used only when both coordinates are stored; otherwise Windows
            // places the window.
            if (settings.WindowPositionLeft is int left && settings.WindowPositionTop is int top)
            {
                StartPosition = FormStartPosition.Manual;
                Location = new Point(left, top);
            }

            // Starts only after the container is complete and the settings are read.
            services.StartIxlaZa();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Runs again whenever the handle is re-created, so SimConnect always has the current
            // one.
            simConnect.WindowHandle = Handle;
        }

        protected override void WndProc(ref Message m)
        {
            // A SimulatorException is logged rather than thrown, so message handling carries on;
            // every message, this one included, still goes to base.WndProc.
            if (m.Msg == SimConnectMessageId)
            {
                try
                {
                    simConnect.NotifyMessage();
                }
                catch (SimulatorException ex)
                {
                    Log.Warn("SimConnect message failed", ex);
                }
            }

            base.WndProc(ref m);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Left and Top are saved only in the normal state, since a minimised or maximised
            // window's coordinates are not the position to restore.
            if (WindowState == FormWindowState.Normal)
            {
                settings.WindowPositionLeft = Left;
                settings.WindowPositionTop = Top;
            }
            settings.TopMost = TopMost;
            settings.SaveSettings();
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Disposal comes after the base handler, when the window is closed; the container then
            // disposes its disposable singletons, which for ChatService cancels its connection.
            services.Dispose();
        }
    }
}
