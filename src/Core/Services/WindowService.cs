/*
 * Controls one WinForms form from any thread by running each change through Form.Invoke, which
 * runs the delegate on the form's UI thread and waits for it. The folder picker likewise runs on
 * that thread and returns an already completed task.
 */
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IxlaZa.Core.Services
{
    public class WindowService : IWindowService
    {
        readonly Form form;

        public WindowService(Form form)
        {
            this.form = form;
        }

        /// <summary>
        /// Read directly rather than through Invoke, unlike the other members.
        /// </summary>
        public bool IsMaximized => form.WindowState == FormWindowState.Maximized;

        public void Minimize()
        {
            form.Invoke(() => form.WindowState = FormWindowState.Minimized);
        }

        public void ToggleMaximize()
        {
            form.Invoke(() => form.WindowState = form.WindowState == FormWindowState.Maximized
                ? FormWindowState.Normal
                : FormWindowState.Maximized);
        }

        public void Close()
        {
            form.Invoke(() => form.Close());
        }

        public void SetTopMost(bool topMost)
        {
            form.Invoke(() => form.TopMost = topMost);
        }

        public Task<string?> BrowseFolderAsync(string? initialPath = null)
        {
            // The dialog is modal, so this blocks the calling thread until the user closes it; the
            // task is already completed when it is returned.
            return Task.FromResult(form.Invoke(() =>
            {
                using FolderBrowserDialog dlg = new FolderBrowserDialog
                {
                    Description = "Select Custom Sound Pack Folder",
                    UseDescriptionForTitle = true,
                    SelectedPath = initialPath ?? string.Empty,
                    ShowNewFolderButton = true
                };

                // Cancel, or any result other than OK, yields null.
                return dlg.ShowDialog(form) == DialogResult.OK ? dlg.SelectedPath : null;
            }));
        }
    }
}
