/*
 * Builds a fixed-size splash window in code, with a title, a status line, a marquee progress bar
 * and a hidden update banner. Program drives it from a manually pumped startup loop. SetStatus
 * changes the status text as the update check moves on, and ShowUpdateBanner reveals the banner
 * once an update is found.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IxlaZa
{
    internal sealed class StartupUpdateForm : Form
    {
        private readonly Label _statusLabel;
        private readonly Panel _updateBanner;
        private readonly Label _updateBannerLabel;

        public StartupUpdateForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // With no control box, the user has no close button, and the window stays until
            // Program disposes it.
            ControlBox = false;
            Width = 460;
            Height = 170;
            Text = "bellaVia Connect";

            var titleLabel = new Label
            {
                AutoSize = false,
                Text = "Starting bellaVia Connect",
                Font = new Font("Segoe UI Semibold", 12F, FontStyle.Bold),
                Left = 24,
                Top = 22,
                Width = 400,
                Height = 28
            };

            _statusLabel = new Label
            {
                AutoSize = false,
                Text = "Preparing...",
                Font = new Font("Segoe UI", 10F, FontStyle.Regular),
                Left = 24,
                Top = 56,
                Width = 400,
                Height = 24
            };

            var spinner = new ProgressBar
            {
                Left = 24,
                Top = 94,
                Width = 400,
                Height = 16,
                Style = ProgressBarStyle.Marquee,
                MarqueeAnimationSpeed = 28
            };

            _updateBannerLabel = new Label
            {
                AutoSize = false,
                Text = string.Empty,
                Font = new Font("Segoe UI", 9F, FontStyle.Regular),
                ForeColor = Color.FromArgb(26, 58, 92),
                Left = 0,
                Top = 0,
                Width = 460,
                Height = 36,
                TextAlign = ContentAlignment.MiddleCenter,
                Padding = new Padding(8, 0, 8, 0)
            };

            // Starts hidden, and its label fills the whole 460 by 36 panel.
            _updateBanner = new Panel
            {
                Left = 0,
                Top = 122,
                Width = 460,
                Height = 36,
                BackColor = Color.FromArgb(208, 232, 255),
                Visible = false
            };

            _updateBanner.Controls.Add(_updateBannerLabel);

            Controls.Add(titleLabel);
            Controls.Add(_statusLabel);
            Controls.Add(spinner);
            Controls.Add(_updateBanner);
        }

        public void SetStatus(string status)
        {
            _statusLabel.Text = status;
            // Refresh repaints the label at once, because the only message pumping during startup
            // is Program's periodic DoEvents calls.
            _statusLabel.Refresh();
        }

        public void ShowUpdateBanner(string version)
        {
            // Grows the form by 36 pixels, from 170 to 206, which matches the banner's height and
            // gives the banner at top 122 room below the progress bar.
            Height = 206;
            _updateBannerLabel.Text = $"bellaVia Connect {version} is available — downloading and restarting…";
            _updateBanner.Visible = true;
            _updateBanner.Refresh();
        }
    }
}
