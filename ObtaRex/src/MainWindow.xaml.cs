/*
 * Hosts the application's main shell: a frame (frmMain) whose page is swapped by the menu buttons
 * and by Ctrl plus 1 to 5, a company selector that sets AppSetting.DbName, and status areas for
 * the tax-system connection, support and updates. On load it restores the saved maximize state
 * from the Maindb settings, shows the dashboard, starts the tax connection and a version check
 * against a remote endpoint, and prepares the blink timers. The tax connection and update checks
 * use short-lived background threads that hand their work or results back to the UI thread through
 * Dispatcher.Invoke. Window size state, the selected company and the connection status are shared
 * through IsMaximized and the static AppSetting members. A backup command zips each company
 * database and Maindb into a timestamped folder.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using MahApps.Metro.IconPacks;
using ObtaRex.AddPages;
using ObtaRex.MainPages;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using System.Net.Http.Headers;
using ObtaRex.Models;
using System.IO;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Threading;
using TaxCollectData.Library.Business;
using TaxCollectData.Library.Dto.Config;
using TaxCollectData.Library.Dto.Properties;
using TaxCollectData.Library.Enums;
using ObtaRex.UtilityPages;


namespace ObtaRex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Menu button currently shown with the highlighted style; null until the first call to
        /// ChangeBackgroundMenuButton.
        /// </summary>
        private Button previousMenuButtonClicked;
        /// <summary>
        /// Style the highlighted button had before it was highlighted, kept so it can be put back
        /// when another button is chosen.
        /// </summary>
        private Style previousButtonStyle;
        /// <summary>
        /// Companies read from Maindb; bound to cmbSelectCompany by cmbSelectCompany_Initialized
        /// and reassigned again when a backup runs.
        /// </summary>
        public ObservableCollection<CompanyModel> CompanyItems = new ObservableCollection<CompanyModel>();
        /// <summary>
        /// Mirrors whether the window is maximized; Window_Loaded sets it from the saved setting,
        /// and both maximize toggles flip it and persist the new value.
        /// </summary>
        private bool IsMaximized;
        /// <summary>
        /// Drives the blinking of the update button once per second; created in
        /// InitializeUpdateTimer and started by the version check.
        /// </summary>
        private DispatcherTimer UpdateTimer;
        /// <summary>
        /// Drives the blinking of the support status badge once per second; created in
        /// InitializeSupportTimer and started by the version check.
        /// </summary>
        private DispatcherTimer SupportTimer;
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles shortcuts before child controls see them. F2 triggers the add button of the page
        /// currently in frmMain, chosen by its Name (UCKala, UCCustomer or UCInvoice), and Ctrl
        /// plus 1 to 5 on either the number row or the numeric pad opens the same pages as the menu
        /// buttons. Setting e.Handled keeps the key from also reaching the page.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try { 
            if (e.Key == Key.F2)
            {
                // The frame's content is read as a UserControl and the page is matched by its
                // x:Name rather than its type, so a page renamed in XAML stops answering to F2.
                UserControl currentPage = frmMain.NavigationService.Content as UserControl;
                if (currentPage.Name == "UCKala")
                {
                    ((usercontrolKala)currentPage).btnAddKala_Click(sender, e);
                    e.Handled = true;
                }
                if (currentPage.Name == "UCCustomer")
                {
                    ((usercontrolCustomer)currentPage).btnAddCustomer_Click(sender, e);
                    e.Handled = true;
                }
                if (currentPage.Name == "UCInvoice")
                {
                    ((usercontrolInvoice)currentPage).btnAddInvoice_Click(sender, e);
                    e.Handled = true;
                }
            }


            if (e.Key == Key.NumPad1 || e.Key == Key.D1)
            {
                // Equality with Control means only Ctrl on its own qualifies; Ctrl+Shift+1, for
                // example, is ignored.
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    this.btnmnuDashboard_Click(sender, e);
                    e.Handled = true;
                }
            }
            if (e.Key == Key.NumPad2 || e.Key == Key.D2)
            {
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    this.btnmnuCompany_Click(sender, e);
                    e.Handled = true;
                }
            }
            if (e.Key == Key.NumPad3 || e.Key == Key.D3)
            {
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    this.btnmnuKala_Click(sender, e);
                    e.Handled = true;
                }
            }
            if (e.Key == Key.NumPad4 || e.Key == Key.D4)
            {
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    this.btnmnuCustomer_Click(sender, e);
                    e.Handled = true;
                }
            }
            if (e.Key == Key.NumPad5 || e.Key == Key.D5)
            {
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    this.btnmnuInvoice_Click(sender, e);
                    e.Handled = true;
                }
            }

            }
            catch (Exception ex)
            {
                // Any exception raised while dispatching a shortcut is shown in a dialog with its
                // message instead of propagating out of the key handler.
                winMessageDialog pr = new winMessageDialog(false
                , "خطا",
                "این ویژگی در دسترس نیست"+Environment.NewLine+ex.Message,
                "error");
                pr.ShowDialog();
            }

        }

        /// <summary>
        /// Startup sequence on the UI thread. The frame and the highlighted button are set before
        /// the tax connection starts. The blink timers are created here because the version check's
        /// callback, which also runs on the UI thread, starts them.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            using (var unitofwork = new UnitOfWork("Maindb")) {
                // The setting is stored as text, so only the exact value "true" maximizes; any
                // other value gives a normal window.
                if (unitofwork.ApplicationSettingRepository.GetByKey("maximize_mainwindow").Value=="true")
                {
                    WindowState = WindowState.Maximized;
                    IsMaximized = true;
                }
                else
                {
                    WindowState =WindowState.Normal;
                    IsMaximized = false;
                }
            }
            frmMain.NavigationService.Navigate(new MainPages.usercontrolDashboard());
            ChangeBackgroundMenuButton(btnmnuDashboard);

            // Serial and version come from Utilities; the same version string is what
            // CheckForceUpdate sends to the server.
            lblSeialSoftware.Text = "سریال :  " + Utilities.GetSerialApp();
            lblAppVersion.Text = "نسخه :  " + Utilities.GetVersionApp();
            ConnectToTaxSystem();
            CheckForceUpdate();
            InitializeUpdateTimer();
            InitializeSupportTimer();
        }
        /// <summary>
        /// Creates the update blink timer but does not start it; CheckForceUpdate starts it only
        /// when a newer version is reported.
        /// </summary>
        private void InitializeUpdateTimer()
        {
            UpdateTimer = new DispatcherTimer();
            UpdateTimer.Interval = TimeSpan.FromSeconds(1); // تعیین زمان چشمک زدن
            UpdateTimer.Tick += CheshmakZanTimer_Tick;
        }
        /// <summary>
        /// Runs as async void, so it returns to its caller at the await. After the delay it resumes
        /// on the UI thread, stops the blinking and calls UpdateBtnOn, so the button ends lit
        /// rather than in whichever phase the last tick left it.
        /// </summary>
        private async void StopTimerAfterDelay(int delaySeconds)
        {
            // صبر کردن به مدت زمان مشخص شده
            await Task.Delay(TimeSpan.FromSeconds(delaySeconds));

            // توقف تایمر
            UpdateTimer.Stop();
            UpdateBtnOn();

        }
        /// <summary>
        /// Creates the support badge timer but does not start it; the version check starts it and
        /// StopTimerSupportAfterDelay stops it.
        /// </summary>
        private void InitializeSupportTimer()
        {
            SupportTimer = new DispatcherTimer();
            SupportTimer.Interval = TimeSpan.FromSeconds(1); // تعیین زمان چشمک زدن
            SupportTimer.Tick += SupportTimer_Tick;
        }
        /// <summary>
        /// Unlike StopTimerAfterDelay, this only stops the timer, so the badge keeps whatever
        /// colors the last tick set.
        /// </summary>
        private async void StopTimerSupportAfterDelay(int delaySeconds)
        {
            // صبر کردن به مدت زمان مشخص شده
            await Task.Delay(TimeSpan.FromSeconds(delaySeconds));

            // توقف تایمر
            SupportTimer.Stop();
        }

        /// <summary>
        /// Each tick flips the update button between two looks: a green background with a white
        /// icon, and a transparent background with a grey icon. The current phase is found by
        /// comparing the background color's text form with the GreenBrush resource's text form,
        /// which match as the same #AARRGGBB string. Any other background, or one that is not a
        /// solid brush, counts as off and is switched on.
        /// </summary>
        private void CheshmakZanTimer_Tick(object sender, EventArgs e)
        {
            if (btnUpdate.Background is SolidColorBrush background)
            {
                if (background.Color.ToString() == Application.Current.FindResource("GreenBrush").ToString())
                {
                    icoUpdate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#6e7763"));
                    btnUpdate.Background = Brushes.Transparent;
                }
                else
                {
                    UpdateBtnOn();
                }
            }
            else
            {
                UpdateBtnOn();
            }
        }
        /// <summary>
        /// Same two-phase blink as CheshmakZanTimer_Tick, but on the support badge, using
        /// GreenBrush when AppSetting.IsSupport is set and RedBrush otherwise. In the filled phase
        /// the icon and label turn white; in the hollow phase the background is transparent and
        /// they take the badge color.
        /// </summary>
        private void SupportTimer_Tick(object sender, EventArgs e)
        {

            if (AppSetting.IsSupport)
            {
                if (brdSupportStatus.Background is SolidColorBrush background)
                {
                    if (background.Color.ToString() == Application.Current.FindResource("GreenBrush").ToString())
                    {
                        brdSupportStatus.Background = Brushes.Transparent;
                        icoSupportStatus.Foreground = (Brush)Application.Current.FindResource("GreenBrush");
                        lblSupportStatus.Foreground = (Brush)Application.Current.FindResource("GreenBrush");
                    }
                    else
                    {
                        brdSupportStatus.Background = (Brush)Application.Current.FindResource("GreenBrush");
                        icoSupportStatus.Foreground = Brushes.White;
                        lblSupportStatus.Foreground = Brushes.White;
                    }
                }
                else
                {
                    brdSupportStatus.Background = (Brush)Application.Current.FindResource("GreenBrush");
                    icoSupportStatus.Foreground = Brushes.White;
                    lblSupportStatus.Foreground = Brushes.White;
                }

            }
            else
            {
                if (brdSupportStatus.Background is SolidColorBrush background)
                {
                    if (background.Color.ToString() == Application.Current.FindResource("RedBrush").ToString())
                    {
                        brdSupportStatus.Background = Brushes.Transparent;
                        icoSupportStatus.Foreground = (Brush)Application.Current.FindResource("RedBrush");
                        lblSupportStatus.Foreground = (Brush)Application.Current.FindResource("RedBrush");
                    }
                    else
                    {
                        brdSupportStatus.Background = (Brush)Application.Current.FindResource("RedBrush");
                        icoSupportStatus.Foreground = Brushes.White;
                        lblSupportStatus.Foreground = Brushes.White;
                    }
                }
                else
                {
                    brdSupportStatus.Background = (Brush)Application.Current.FindResource("RedBrush");
                    icoSupportStatus.Foreground = Brushes.White;
                    lblSupportStatus.Foreground = Brushes.White;
                }
            }

        }

        /// <summary>
        /// Lit state of the update button, shared by the blink ticks, the stop routine and the
        /// version check.
        /// </summary>
        private void UpdateBtnOn()
        {
            icoUpdate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            btnUpdate.Background = (Brush)Application.Current.FindResource("GreenBrush");
        }

        /// <summary>
        /// Asks the version endpoint for the latest release and the license state, then updates the
        /// support badge, may delete the local license file, and flags or forces an update. The
        /// background thread only posts the async lambda back with Dispatcher.Invoke. The work
        /// itself, including the awaits, runs on the UI thread, so the controls and timers can be
        /// touched directly.
        /// </summary>
        private void CheckForceUpdate()
        {

            var th = new System.Threading.Thread(() =>
            {
                this.Dispatcher.Invoke(async () =>
                {
                    string appserial = Utilities.GetSerialApp();
                    // The server receives "demodemo" in place of the "Demo" serial;
                    // RequestToSiteAsync makes the same substitution.
                    if (appserial == "Demo")
                    {
                        appserial = "demodemo";
                    }
                    HttpResponseMessage responseMessage = await SendPostRequest("https://api.hashtsoft.example/api/v1/version", Utilities.GetVersionApp(), appserial);
                    // Only 200 and 201 are acted on; any other status leaves the UI unchanged and
                    // shows nothing.
                    if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK || responseMessage.StatusCode == System.Net.HttpStatusCode.Created)
                    {
                        string content = await responseMessage.Content.ReadAsStringAsync();

                        // The response is read as dynamic JSON, so fields are looked up by name at
                        // run time and these names must match the server's keys exactly.
                        dynamic objectResponse = JsonConvert.DeserializeObject(content);

                        string version = objectResponse.version_code;
                        string url_download = objectResponse.download_url;
                        string Active_Status = objectResponse.active_status;
                        string SerialNumber = objectResponse.serial_number;

                        bool IsForceUpdate = objectResponse.is_force_update;
                        // The license file sits next to the executable, in the application's base
                        // directory.
                        string licenseFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "license_Brivoro.lic");

                        AppSetting.IsSupport = true;
                        if (AppSetting.IsSupport)
                        {
                            // The badge icon and text are set before the timer starts, so the
                            // blinking shows the new state; the timer stops after seven seconds.
                            icoSupportStatus.Kind = PackIconMaterialKind.CheckDecagram;
                            lblSupportStatus.Text = "دارای پشتیبانی فعال";
                            SupportTimer.Start();
                            StopTimerSupportAfterDelay(7);
                        }
                        else
                        {
                            icoSupportStatus.Kind = PackIconMaterialKind.Cancel;
                            lblSupportStatus.Text = "پشتیبانی غیر فعال";
                            SupportTimer.Start();
                            StopTimerSupportAfterDelay(10);
                        }

                        // بررسی محتوای فایل
                        var licenseApplication = LicenseApplication.LoadLicenseFromFile(licenseFile);
                        // Outside demo mode, a license whose UniqueID differs from the
                        // serial_number the server returned is removed from disk.
                        if (AppSetting.Demo == false)
                        {
                            if (licenseApplication.UniqueID != SerialNumber)
                            {
                                File.Delete(licenseFile);
                            }
                        }

                        // A de_active status removes the license file regardless of demo mode or
                        // whether the serial matched.
                        if (Active_Status == "de_active")
                        {
                            File.Delete(licenseFile);
                        }

                        // Utilities.CheckVersionForUpdate decides from the server's version_code
                        // whether an update is available; when it is not, nothing further is
                        // shown.
                        if (Utilities.CheckVersionForUpdate(version))
                        {

                            UpdateBtnOn();
                            btnUpdate.ToolTip = "بروزرسانی جدید! لطفا بروزرسانی کنید";

                            // Lights the button, then blinks it for 20 seconds;
                            // StopTimerAfterDelay leaves it lit afterwards, so the notice stays
                            // visible.
                            UpdateTimer.Start();
                            StopTimerAfterDelay(20);
                            // For a forced update the user sees an info dialog first, and the
                            // update window opens with the server's download_url only when that
                            // dialog returns true.
                            if (IsForceUpdate == true)
                            {
                                winMessageDialog pr = new winMessageDialog(false
                                , "بروزرسانی مهم",
                                "یک بروزرسانی مهم برای برنامه در دسترس است"+Environment.NewLine+ "لطفا نرم افزار را بروز رسانی کنید",
                                    "info");
                                pr.ShowDialog();
                                if (pr.DialogResult==true)
                                {
                                    ObtaRex.UtilityPages.winUpdateApp p = new ObtaRex.UtilityPages.winUpdateApp()
                                    {
                                        ShowInTaskbar = false,
                                        Owner = Application.Current.MainWindow,
                                        UrlDownload = url_download
                                    };
                                    p.ShowDialog();
                                }
                            }

                        }

                    }

                });
            })
            { IsBackground = true };
            th.SetApartmentState(System.Threading.ApartmentState.STA);
            th.Start();
        }

        /// <summary>
        /// Double-clicking the title area toggles between maximized and a 1080 by 720 normal window
        /// and saves the choice in the maximize_mainwindow setting, the same logic as
        /// btnMaximize_Click.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                if (IsMaximized)
                {
                    WindowState = WindowState.Normal;
                    // Restoring always produces a 1080 by 720 window.
                    this.Height = 720;
                    this.Width = 1080;
                    IsMaximized = false;

                    // The setting row is fetched, changed and saved through a short-lived
                    // UnitOfWork on Maindb; this expects the maximize_mainwindow row to exist.
                    using (var unitofwork = new UnitOfWork("Maindb"))
                    {
                        var setting = unitofwork.ApplicationSettingRepository.GetByKey("maximize_mainwindow");
                        setting.Value = "false";
                        unitofwork.ApplicationSettingRepository.Update(setting);
                        unitofwork.ApplicationSettingRepository.Save();
                    }
                }
                else
                {
                    WindowState = WindowState.Maximized;
                    IsMaximized = true;

                    using (var unitofwork = new UnitOfWork("Maindb"))
                    {
                        var setting = unitofwork.ApplicationSettingRepository.GetByKey("maximize_mainwindow");
                        setting.Value = "true";
                        unitofwork.ApplicationSettingRepository.Update(setting);
                        unitofwork.ApplicationSettingRepository.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Left-button drags on the title area move the window through DragMove, which is only
        /// valid while the left button is down; the button check ensures that.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Button version of the double-click toggle; it flips IsMaximized and persists the same
        /// true or false text that Window_Loaded reads back.
        /// </summary>
        private void btnMaximize_Click(object sender, RoutedEventArgs e)
        {
            if (IsMaximized)
            {
                WindowState = WindowState.Normal;
                this.Height = 720;
                this.Width = 1080;
                IsMaximized = false;

                using (var unitofwork = new UnitOfWork("Maindb"))
                {
                    var setting = unitofwork.ApplicationSettingRepository.GetByKey("maximize_mainwindow");
                    setting.Value = "false";
                    unitofwork.ApplicationSettingRepository.Update(setting);
                    unitofwork.ApplicationSettingRepository.Save();
                }
            }
            else
            {
                WindowState = WindowState.Maximized;
                IsMaximized = true;
                using (var unitofwork = new UnitOfWork("Maindb"))
                {
                    var setting = unitofwork.ApplicationSettingRepository.GetByKey("maximize_mainwindow");
                    setting.Value = "true";
                    unitofwork.ApplicationSettingRepository.Update(setting);
                    unitofwork.ApplicationSettingRepository.Save();
                }
            }
        }

        /// <summary>
        /// Shuts the application down only when the confirmation dialog returns true; cancelling
        /// leaves everything as it was.
        /// </summary>
        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            winMessageDialog pr = new winMessageDialog(true
                , "خروج از نرم افزار",
                "آیا از خروج خود از نرم افزار اطمینان دارید ؟",
                "warning");
            pr.ShowDialog();
            if (pr.DialogResult == true)
            {
                Application.Current.Shutdown();
                return;
            }
        }

        /// <summary>
        /// Each menu handler creates a new page instance, so a page's state is not kept across
        /// visits, and then moves the highlight to its own button.
        /// </summary>
        private void btnmnuDashboard_Click(object sender, RoutedEventArgs e)
        {
            frmMain.NavigationService.Navigate(new MainPages.usercontrolDashboard());
            ChangeBackgroundMenuButton(btnmnuDashboard);
        }

        private void btnmnuCompany_Click(object sender, RoutedEventArgs e)
        {
            frmMain.NavigationService.Navigate(new MainPages.usercontrolCompany());
            ChangeBackgroundMenuButton(btnmnuCompany);
        }

        private void btnmnuKala_Click(object sender, RoutedEventArgs e)
        {
            frmMain.NavigationService.Navigate(new MainPages.usercontrolKala());
            ChangeBackgroundMenuButton(btnmnuKala);
        }

        private void btnmnuCustomer_Click(object sender, RoutedEventArgs e)
        {
            frmMain.NavigationService.Navigate(new MainPages.usercontrolCustomer());
            ChangeBackgroundMenuButton(btnmnuCustomer);
        }

        private void btnmnuInvoice_Click(object sender, RoutedEventArgs e)
        {
            frmMain.NavigationService.Navigate(new MainPages.usercontrolInvoice());
            ChangeBackgroundMenuButton(btnmnuInvoice);
        }
        /// <summary>
        /// Moves the highlight. The previously highlighted button gets back its saved style, then
        /// the new button's current style is saved and replaced with menuButtonClick. Restoring
        /// before saving matters when the same button is clicked twice, since it then saves its
        /// original style rather than the highlight style.
        /// </summary>
        private void ChangeBackgroundMenuButton(Object sender)
        {
            // Callers pass a Button; the cast yields null for anything else.
            Button btn = sender as Button;

            // اگر دکمه‌ای قبل از این کلیک شده است، پس‌زمینه آن را به حالت پیش‌فرض بازگردانید
            if (previousMenuButtonClicked != null)
            {
                previousMenuButtonClicked.Style = previousButtonStyle;
            }

            // تغییر پس‌زمینه دکمه کلیک شده
            previousMenuButtonClicked = btn;
            previousButtonStyle = btn.Style;
            btn.Style = (Style)Application.Current.Resources["menuButtonClick"];
        }

        /// <summary>
        /// Toggles the settings popup; the popup item handlers close it before opening their
        /// windows.
        /// </summary>
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            popSetting.IsOpen = !popSetting.IsOpen;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Switching company points AppSetting.DbName at the chosen company's database, drops the
        /// old tax connection and token, and reconnects. It also fires once from
        /// cmbSelectCompany_Initialized before the window has loaded. At that point IsLoaded is
        /// false, so no connection is attempted and Window_Loaded makes the first one.
        /// </summary>
        private void cmbSelectCompany_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                AppSetting.DbName = cmbSelectCompany.SelectedValue.ToString();
                // frmMain may still be null when this runs during initialization, so navigation is
                // skipped in that case.
                if (frmMain != null)
                {
                    frmMain.NavigationService.Navigate(new MainPages.usercontrolDashboard());
                    ChangeBackgroundMenuButton(btnmnuDashboard);
                }
                // Connection state and token are reset before the status display is refreshed, so
                // the UI shows disconnected until the new connection succeeds.
                AppSetting.ConnectToTax = false;
                AppSetting.TokenTax = null;
                StatusConnectTax();
                if (this.IsLoaded)
                {
                    ConnectToTaxSystem();
                    frmMain.NavigationService.Navigate(new MainPages.usercontrolDashboard());
                    ChangeBackgroundMenuButton(btnmnuDashboard);
                }

            }
            catch (Exception ex)
            {
                winMessageDialog w = new winMessageDialog(false
                , "خطا",
                "خطای تغییر شرکت" + Environment.NewLine + ex.Message + "لطفا مجددا تلاش نمایید",
                "error");
                w.ShowDialog();
            }

        }

        /// <summary>
        /// Reflects AppSetting.ConnectToTax in the status area: green text and a hidden retry
        /// button when connected, red text and a visible retry button otherwise.
        /// </summary>
        public void StatusConnectTax()
        {
            // وضعیت اتصال به سامانه مالیاتی
            if (AppSetting.ConnectToTax == true)
            {
                btnRetryConnectTax.Visibility = Visibility.Hidden;
                icnConnectTax.Foreground = (Brush)Application.Current.FindResource("GreenBrush");
                lblConnectTax.Foreground = (Brush)Application.Current.FindResource("GreenBrush");
                lblConnectTax.Text = "متصل به سامانه";

            }
            else
            {
                btnRetryConnectTax.Visibility = Visibility.Visible;
                icnConnectTax.Foreground = (Brush)Application.Current.FindResource("RedBrush");
                lblConnectTax.Foreground = (Brush)Application.Current.FindResource("RedBrush");
                lblConnectTax.Text = "عدم اتصال به سامانه";

            }
        }

        /// <summary>
        /// Loads every company from Maindb into CompanyItems and binds the combo box to it, showing
        /// CompanyName and using DbName as the selected value. Setting SelectedIndex to 0 selects
        /// the first company, which raises cmbSelectCompany_SelectionChanged and sets
        /// AppSetting.DbName before Window_Loaded connects to the tax system.
        /// </summary>
        public void cmbSelectCompany_Initialized(object sender, EventArgs e)
        {
            using (var unitofwork = new UnitOfWork("Maindb"))
            {
                var companies = unitofwork.CompanyRepository.GetAll();

                CompanyItems = new ObservableCollection<CompanyModel>(companies);
                cmbSelectCompany.ItemsSource = CompanyItems;
                cmbSelectCompany.DisplayMemberPath = "CompanyName";
                cmbSelectCompany.SelectedValuePath = "DbName";
                cmbSelectCompany.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Closes the settings popup before opening the password window as a modal dialog owned by
        /// the main window.
        /// </summary>
        private void btnpopCHangePass_Click(object sender, RoutedEventArgs e)
        {
            popSetting.IsOpen = false;
            var win = new MainPages.winChangePass()
            {
                ShowInTaskbar = false,
                Owner = Application.Current.MainWindow
            };
            win.ShowDialog();
        }

        /// <summary>
        /// Closes the settings popup and opens the activation window modally, passing InApp as
        /// true.
        /// </summary>
        private void btnpopActivation_Click(object sender, RoutedEventArgs e)
        {
            popSetting.IsOpen = false;
            var win = new MainPages.winActivation()
            {
                ShowInTaskbar = false,
                Owner = Application.Current.MainWindow,
                InApp = true
            };
            win.ShowDialog();
        }

        /// <summary>
        /// Runs on the background thread started by ConnectToTaxSystem. It reads the current
        /// company's tax ID and private key and the API version and base URL settings, initializes
        /// the shared TaxApiService instance with them, queries server information and returns the
        /// result of AppSetting.RequestTheToken. Any exception is reported in an error dialog
        /// created on that thread and turned into false.
        /// </summary>
        private bool InitTaxSystem()
        {
            try
            {
                string version = "";
                string baseUrl = "";
                string idtax = "";
                string pvkey = "";
                using (var unitofwork = new UnitOfWork("Maindb"))
                {
                    var company = unitofwork.CompanyRepository.GetByDbName(AppSetting.DbName);
                    idtax = company.IdTax;
                    pvkey = company.PvKey;
                    version = unitofwork.ApplicationSettingRepository.GetByKey("tax_apiversion").Value;
                    baseUrl = unitofwork.ApplicationSettingRepository.GetByKey("tax_baseurl").Value;
                }

                // TaxApiService.Instance is one shared service, so switching companies
                // re-initializes it with the newly selected company's credentials.
                TaxApiService.Instance
                            .Init(idtax, new SignatoryConfig(pvkey), new NormalProperties(ClientType.SAMANEH_HAFEZE, version), baseUrl);

                TaxApiService.Instance.TaxApis.GetServerInformation();
                return AppSetting.RequestTheToken();
            }
            catch (Exception ex)
            {
                winMessageDialog w = new winMessageDialog(false
                , "خطا",
                "خطای اتصال به سامانه مودیان" + Environment.NewLine + ex.Message + "لطفا اینترنت سیستم را بررسی نمایید و دوباره برنامه را اجرا نمایید",
                "error");
                w.ShowDialog();
                return false;
            }

        }

        /// <summary>
        /// Checks only that some network interface is up before retrying; reaching the tax system
        /// itself is tested by ConnectToTaxSystem.
        /// </summary>
        private void btnRetryConnectTax_Click(object sender, RoutedEventArgs e)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                winMessageDialog w = new winMessageDialog(false
                , "خطا",
                "سیستم شما به اینترنت متصل نیست" + Environment.NewLine + "جهت اتصال به سامانه مودیان سیستم خود را به اینترنت متصل کنید",
                "error");
                w.ShowDialog();
                return;
            }
            ConnectToTaxSystem();
        }
        /// <summary>
        /// Checks that the selected company exists, has both a tax ID and a private key, and that
        /// the tax_apiversion and tax_baseurl settings exist, showing an error and returning at the
        /// first absent item. Only then does it disable the retry button and start InitTaxSystem on
        /// a background thread. The result is posted back to the UI thread to set
        /// AppSetting.ConnectToTax, re-enable the button and refresh the status.
        /// </summary>
        public void ConnectToTaxSystem()
        {
            string idtax = "";
            string pvk = "";
            int cmpid = 0;
            using (var unitofwork = new UnitOfWork("Maindb"))
            {
                var company = unitofwork.CompanyRepository.GetByDbName(AppSetting.DbName);
                if (company == null)
                {
                    winMessageDialog w = new winMessageDialog(false
                    , "اطلاعات",
                    "خطای اطلاعات اولیه نرم افزار" + Environment.NewLine + "مقدار اولیه بانک اطلاعاتی" + Environment.NewLine + "لطفا با پشتیبانی تماس بگیرید",
                    "error");
                    w.ShowDialog();
                    return;
                }

                idtax = company.IdTax;
                pvk = company.PvKey;
                cmpid = company.ID;
                // Empty or null credentials open the company form for this company ID with
                // firstTime set. The form is shown non-modally, and no connection is attempted
                // until ConnectToTaxSystem runs again.
                if (idtax == null || idtax == "" || pvk == null || pvk == "")
                {
                    winMessageDialog w = new winMessageDialog(false
                        , "اطلاعات",
                        "خطای اطلاعات اولیه مشخصات شرکت" + Environment.NewLine + "لطفا مقدار کلید یکتای حافظه مالیاتی و کلید خصوصی را وارد نمایید",
                        "error");
                    w.ShowDialog();

                    AddCompany addCompany = new AddCompany()
                    {
                        ShowInTaskbar = false,
                        Owner = Application.Current.MainWindow,
                        firstTime = true,
                        IDCompany = cmpid
                    };
                    addCompany.OpenForm();
                    addCompany.Show();
                    return;
                }

                // These settings are only checked for presence here; InitTaxSystem reads their
                // values again on the background thread.
                var version = unitofwork.ApplicationSettingRepository.GetByKey("tax_apiversion");
                if (version == null)
                {
                    winMessageDialog w = new winMessageDialog(false
                    , "اطلاعات",
                    "خطای اطلاعات اولیه نرم افزار" + Environment.NewLine + "مقدار اولیه ورژن ارسال" + Environment.NewLine + "لطفا با پشتیبانی تماس بگیرید",
                    "error");
                    w.ShowDialog();
                    return;
                }

                var baseurl = unitofwork.ApplicationSettingRepository.GetByKey("tax_baseurl");
                if (baseurl == null)
                {
                    winMessageDialog w = new winMessageDialog(false
                    , "اطلاعات",
                    "خطای اطلاعات اولیه نرم افزار" + Environment.NewLine + "مقدار اولیه آدرس ارسال" + Environment.NewLine + "لطفا با پشتیبانی تماس بگیرید",
                    "error");
                    w.ShowDialog();
                    return;
                }

            }

            // The retry button stays disabled while the attempt runs, so a second attempt cannot
            // start until the dispatched callback re-enables it.
            btnRetryConnectTax.IsEnabled = false;
            lblConnectTax.Text = "در حال اتصال ...";
            var th = new System.Threading.Thread(() =>
            {
                bool isConnected = InitTaxSystem(); // اجرای متد به‌روزرسانی
                                                    // به روز رسانی UI باید در ترد اصلی انجام شود
                this.Dispatcher.Invoke(() =>
                {
                    // به‌روزرسانی وضعیت UI
                    if (isConnected == true)
                    {
                        AppSetting.ConnectToTax = true;
                        btnRetryConnectTax.IsEnabled = true;
                    }
                    else
                    {
                        AppSetting.ConnectToTax = false;
                        btnRetryConnectTax.IsEnabled = true;
                    }

                    StatusConnectTax();
                });
            })
            { IsBackground = true };
            // The thread is STA because WPF requires it for any window created on it, such as the
            // error dialog InitTaxSystem may show; IsBackground lets the process exit without
            // waiting for it.
            th.SetApartmentState(System.Threading.ApartmentState.STA);
            th.Start();

        }

        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            // The button is enabled again once the request finishes, whether or not it throws.
            btnUpdate.IsEnabled = false;
            // As in CheckForceUpdate, the thread only posts the async work to the UI thread, where
            // RequestToSiteAsync runs and awaits.
            var th = new System.Threading.Thread(() =>
            {
                this.Dispatcher.Invoke(async () =>
                {
                    try { await RequestToSiteAsync(); }
                    finally { btnUpdate.IsEnabled = true; }
                });
            })
            { IsBackground = true };
            th.SetApartmentState(System.Threading.ApartmentState.STA);
            th.Start();
        }

        /// <summary>
        /// Manual update check. It sends the same request as CheckForceUpdate and, on 200 or 201,
        /// either reports that the installed version is current or opens the update window with the
        /// server's download_url. Any other status shows a not-permitted error.
        /// </summary>
        private async Task RequestToSiteAsync()
        {
            string appserial = Utilities.GetSerialApp();
            if (appserial == "Demo")
            {
                appserial = "demodemo";
            }
            HttpResponseMessage responseMessage = await SendPostRequest("https://api.hashtsoft.example/api/v1/version", Utilities.GetVersionApp(), appserial);

            if (responseMessage.StatusCode == System.Net.HttpStatusCode.OK || responseMessage.StatusCode == System.Net.HttpStatusCode.Created)
            {
                string content = await responseMessage.Content.ReadAsStringAsync();

                dynamic objectResponse = JsonConvert.DeserializeObject(content);

                string version = objectResponse.version_code;
                string url_download = objectResponse.download_url;

                // When CheckVersionForUpdate reports no newer version, a success dialog ends the
                // check.
                if (!Utilities.CheckVersionForUpdate(version))
                {
                    winMessageDialog pr = new winMessageDialog(false
                    , "بروزرسانی شده",
                    "نسخه نرم افزار شما به آخرین نسخه بروزرسانی شده است",
                        "success");
                    pr.ShowDialog();
                    return;
                }

                ObtaRex.UtilityPages.winUpdateApp p = new ObtaRex.UtilityPages.winUpdateApp()
                {
                    ShowInTaskbar = false,
                    Owner = Application.Current.MainWindow,
                    UrlDownload = url_download
                };
                p.ShowDialog();
            }
            else
            {
                winMessageDialog pr = new winMessageDialog(false
               , "خطا",
               "متاسفانه شما مجاز به دریافت بروزرسانی نمی باشید",
                   "error");
                pr.ShowDialog();
            }
        }

        /// <summary>
        /// Posts a JSON body with fixed client and OS fields plus the given version and serial, and
        /// asks for a JSON reply. A new HttpClient is made and disposed per call. The returned
        /// response stays readable afterwards because SendAsync by default buffers the whole
        /// content before completing. Network failures surface as exceptions from the await.
        /// </summary>
        public static async Task<HttpResponseMessage> SendPostRequest(string url, string versionapp, string serialapp)
        {
            using (var httpClient = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                var postData = new
                {
                    client = "sylarix_taxpayer",
                    os_type = "pc",
                    os = "windows",
                    version = versionapp,
                    serial = serialapp
                };

                string jsonData = JsonConvert.SerializeObject(postData);

                request.Content = new StringContent(jsonData, Encoding.UTF8, "application/json");

                return await httpClient.SendAsync(request);
            }
        }

        /// <summary>
        /// Opens the support chat page in the default browser; UseShellExecute lets the shell open
        /// the URL instead of trying to run it as a program.
        /// </summary>
        private void btnSupport_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://www.goftino.com/c/CHAT_ID_PLACEHOLDER") { UseShellExecute = true });
        }

        /// <summary>
        /// Backs up every company database and Maindb. The user picks a folder, and a new subfolder
        /// named from the Persian calendar date and the time is created there. Each company's
        /// sqlite3 file is then zipped to a file named after the company, and Maindb is zipped to
        /// Maindb.zip. Any exception ends the backup with an error dialog, and zips already written
        /// stay in place.
        /// </summary>
        private void btnBackup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string appDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Databases"); // مسیر برنامه
                string selectedFolderPath = null;

                // باز کردن دیالوگ OpenFileDialog فقط برای انتخاب پوشه
                Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog
                {
                    Title = "یک پوشه را جهت ذخیره فایل بکاپ انتخاب نمایید",
                    CheckFileExists = false,
                    CheckPathExists = true,
                    FileName = "انتخاب پوشه"
                };

                // OpenFileDialog is used to pick a folder. With CheckFileExists off and a
                // placeholder FileName, the user navigates into a folder and confirms, and only
                // the directory part of the returned path is kept.
                if (dialog.ShowDialog() == true)
                {
                    selectedFolderPath = Path.GetDirectoryName(dialog.FileName); // گرفتن نام پوشه انتخاب شده

                    DateTime currentShamsiTime = DateTime.Now;
                    PersianCalendar pc = new PersianCalendar();
                    // Year, month and day come from PersianCalendar without padding, while hour,
                    // minute and second are padded to two digits, so a time of 9:05:07 appears as
                    // 090507 after the date; the result names the backup subfolder.
                    string fileName = $"Backup {pc.GetYear(currentShamsiTime)}-{pc.GetMonth(currentShamsiTime)}-{pc.GetDayOfMonth(currentShamsiTime)} {currentShamsiTime.Hour.ToString("00")}{currentShamsiTime.Minute.ToString("00")}{currentShamsiTime.Second.ToString("00")}";



                    var backupPath = Path.Combine(selectedFolderPath, fileName);
                    Directory.CreateDirectory(backupPath);

                    using (var unitofwork = new UnitOfWork("Maindb"))
                    {
                        var companies = unitofwork.CompanyRepository.GetAll();

                        CompanyItems = new ObservableCollection<CompanyModel>(companies);
                        foreach (var company in CompanyItems)
                        {
                            using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
                            {
                                zip.UseUnicodeAsNecessary = true;  // support chinese, japanese, etc.
                                // Each zip holds one file, the company's DbName.sqlite3 from the
                                // Databases folder, stored at the zip root because the directory
                                // path in the archive is empty.
                                zip.AddFile(appDir + "\\" + company.DbName + ".sqlite3", "");
                                // optional comment
                                zip.Comment = "This zip was created at " + System.DateTime.Now.ToString("G");


                                string zipFilePath = Path.Combine(backupPath, company.CompanyName + ".zip");

                                // The subfolder is new, so a clash arises only when two companies
                                // share a CompanyName. The counter then tries Name_1.zip,
                                // Name_2.zip and so on until it finds an unused name.
                                if (!File.Exists(zipFilePath))
                                {
                                    zip.Save(zipFilePath);
                                }
                                else
                                {
                                    int counter = 1;
                                    string newFileName = string.Format("{0}_{1}.zip", company.CompanyName, counter);

                                    zipFilePath = Path.Combine(backupPath, newFileName);
                                    while (File.Exists(zipFilePath))
                                    {
                                        counter++;
                                        newFileName = string.Format("{0}_{1}.zip", company.CompanyName, counter);
                                        zipFilePath = Path.Combine(backupPath, newFileName);
                                    }

                                    zip.Save(zipFilePath);
                                }


                            }

                        }
                    }


                    // Maindb.sqlite3 is zipped last into a fixed Maindb.zip in the same subfolder.
                    using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
                    {
                        zip.UseUnicodeAsNecessary = true;  // support chinese, japanese, etc.
                        zip.AddFile(appDir + "\\" + "Maindb.sqlite3", "");
                        // optional comment
                        zip.Comment = "This zip was created at " + System.DateTime.Now.ToString("G");
                        zip.Save(backupPath + "\\" + "Maindb.zip");
                    }

                    winMessageDialog pr = new winMessageDialog(false
                    , "عملیات موفق",
                     "فایل بکاپ با موفقیت در مسیر انتخابی ایجاد شد",
                      "success");
                    pr.ShowDialog();
                }

            }
            catch (Exception ex)
            {
                winMessageDialog pr = new winMessageDialog(false
                , "خطا",
                "عملیات با خطا مواجه گردید" + Environment.NewLine + ex.Message,
                 "error");
                pr.ShowDialog();
            }
        }

        /// <summary>
        /// Closes the settings popup and shows the calendar window modally.
        /// </summary>
        private void btnpopCalendar_Click(object sender, RoutedEventArgs e)
        {
            popSetting.IsOpen = false;
            var win = new ObtaRex.UtilityPages.pageCalendar()
            {
                ShowInTaskbar = false,
                Owner = Application.Current.MainWindow
            };
            win.ShowDialog();
        }
    }
}
