using System.Windows.Forms;

namespace IxlaZa
{
    static class ApplicationConfiguration
    {
        /// <summary>
        ///  Performs the initial startup bootstrap for WinForms.
        /// </summary>
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // High-DPI mode must be set before any window is created to take effect.
            Application.SetHighDpiMode(HighDpiMode.SystemAware);

        }    
    }
}
