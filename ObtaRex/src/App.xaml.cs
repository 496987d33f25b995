using System;
using System.Windows;
using ObtaRex.MainPages;
using ObtaRex.Models;

namespace ObtaRex
{
    /// <summary>
    /// The start: the licence gate, then the main window. Until the main window is shown the program
    /// shuts down only explicitly, so closing the activation dialog does not end it by itself.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var license = LicenseApplication.LoadLicenseFromFile(LicenseApplication.LicenseFile);
            if (license == null || license.EndDate < DateTime.Now)
            {
                var activation = new winActivation() { InApp = false };
                license = activation.ShowDialog() == true ? LicenseApplication.LoadLicenseFromFile(LicenseApplication.LicenseFile) : null;
                if (license == null || license.EndDate < DateTime.Now)
                {
                    Shutdown();
                    return;
                }
            }
            AppSetting.Demo = license.SerialNumber == "Demo";

            MainWindow = new MainWindow();
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow.Show();
        }
    }
}
