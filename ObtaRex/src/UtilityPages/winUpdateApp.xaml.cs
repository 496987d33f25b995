/*
 * Downloads an update archive from UrlDownload into UpdateFile.zip in the application folder,
 * showing progress in a bar and a percent label. UrlDownload starts empty and must be set before
 * the update button is pressed. On failure the window shows the error and re-enables the button.
 * On success it starts Updater.exe from the same folder and shuts the application down.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Diagnostics;

namespace ObtaRex.UtilityPages
{
    /// <summary>
    /// Interaction logic for winUpdateApp.xaml
    /// </summary>
    public partial class winUpdateApp : Window
    {
        public string UrlDownload = "";
        public winUpdateApp()
        {
            InitializeComponent();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        private void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
             prgbarDownload.Value = e.ProgressPercentage;
        }

        private void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            prgbarDownload.Value = 100;
        }

        /// <summary>
        /// The button stays disabled while the download runs, so a second click cannot start
        /// another download into the same file.
        /// </summary>
        private async void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            btnUpdate.IsEnabled = false;
            using (WebClient client = new WebClient())
            {
                prgbarDownload.Value = 0;
                client.DownloadProgressChanged += (s, arg) =>
                {
                    // TotalBytesToReceive is -1 when the server sends no length; then the division
                    // is skipped.
                    if (arg.TotalBytesToReceive <= 0)
                        return;
                    double percent = ((double)arg.BytesReceived / arg.TotalBytesToReceive) * 100;
                    prgbarDownload.Value = percent;
                    // The "#.##" format drops trailing zeros and shows zero as an empty string:
                    // 37.5 shows "% 37.5", one third shows "% 33.33" and 0 shows "% ".
                    lblPercent.Text = "% " + percent.ToString("#.##");
                };

                string appPath = AppDomain.CurrentDomain.BaseDirectory;

                string targetFile = System.IO.Path.Combine(appPath, "UpdateFile.zip");
                try
                {
                    await client.DownloadFileTaskAsync(UrlDownload, targetFile);
                }
                catch (Exception ex)
                {
                    btnUpdate.IsEnabled = true;
                    winMessageDialog win = new winMessageDialog(false, "خطا", "دانلود بروزرسانی با خطا مواجه شد" + Environment.NewLine + ex.Message, "error");
                    win.ShowDialog();
                    return;
                }
                btnUpdate.IsEnabled = true;
                // Reached only when the download finished without an exception; the application
                // shuts down right after Updater.exe is started.
                Process.Start(System.IO.Path.Combine(appPath, "Updater.exe"));
                Application.Current.Shutdown();
            }
        }
    }
}
