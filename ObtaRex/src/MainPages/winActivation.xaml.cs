/*
 * Runs the activation window, which prefills mobile and serial from a saved license file and posts
 * them, with a device ID, to a licensing service. A success response with the expected product
 * type creates keys and a one-year license, sets AppSetting.Demo and IsStore, and stores the store
 * flag in the main database before closing with DialogResult true. The demo button skips the
 * request and writes a demo license instead.
 */
using ObtaRex.Models;
using Org.BouncyCastle.Ocsp;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ObtaRex.MainPages
{
    /// <summary>
    /// Interaction logic for winActivation.xaml
    /// </summary>
    public partial class winActivation : Window
    {
        public winActivation()
        {
            InitializeComponent();
            // The license file is looked up in the application's base directory. When loading
            // returns null, the fields stay empty for the user to fill in.
            LicenseApplication app = LicenseApplication.LoadLicenseFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "license_Brivoro.lic"));
            if (app != null)
            {
                txtMobile.Text = app.Mobile;
                txtSerial.Text =app.SerialNumber;
            }
        }
        public bool InApp = true;


        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Other buttons are filtered out here because DragMove only works while the left mouse
        /// button is held down.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void btnActivate_Click(object sender, RoutedEventArgs e)
        {
            if (txtMobile.Text == "" || txtSerial.Text == "")
            {
                winMessageDialog win = new winMessageDialog(false, "اطلاعات", "لطفا مقادیر ورودی را وارد نمایید", "info");
                win.ShowDialog();
                return;
            }

            // Both buttons are disabled so that a second activation or a demo license cannot start
            // while the request is running. The finally block below turns them back on whether the
            // request completes or throws.
            btnDemo.IsEnabled = false;
            btnActivate.IsEnabled = false;
            var thread2 = new Thread(() =>
            {
                // Dispatcher.Invoke runs the work on the UI thread, where RequestToSiteAsync can
                // read the text boxes and open dialogs.
                Dispatcher.Invoke(async () =>
                {
                    try { await RequestToSiteAsync(); }
                    finally
                    {
                        btnActivate.IsEnabled = true;
                        btnDemo.IsEnabled = true;
                    }
                });
                ;

            })
            { IsBackground = true }; // setting IsBackground to true will kill this thread even if infinite
            thread2.SetApartmentState(ApartmentState.STA);
            thread2.Start();
        }

        /// <summary>
        /// Serializes serialnumber, mobile and iddevice into a JSON body under those property names
        /// and returns the raw response. The default completion option buffers the content, so the
        /// caller can still read it after the client is disposed.
        /// </summary>
        public static async Task<HttpResponseMessage> SendPostRequest(string url, int idsoftware, string serialnumber, string mobile, string iddevice)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));

                var body = Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    serialnumber,
                    mobile,
                    iddevice
                });

                request.Content = new StringContent(body, Encoding.UTF8, "application/json");

                HttpResponseMessage response = await httpClient.SendAsync(request);
                return response;
            }
        }

        private async Task RequestToSiteAsync()
        {
            HttpResponseMessage response = await SendPostRequest("https://api.licensing.example/api/v1/taxpayer/add-device", 1, txtSerial.Text, txtMobile.Text, LicenseApplication.GetUniqueDeviceID());
            // Both 200 and 201 count as success. Every other status shows the invalid-data message
            // and sets DialogResult to false.
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                var response_string = await response.Content.ReadAsStringAsync();
                dynamic obj = Newtonsoft.Json.JsonConvert.DeserializeObject(response_string.ToString());
                string CompanyCount = obj.company_count;
                bool isstore = obj.is_store;
                // Only this product_type value activates the software. A successful response
                // carrying any other type is treated like invalid input.
                if (obj.product_type== "pishro_taxpayer")
                {
                    LicenseApplication.CreatePubPvKey();
                    // The license runs from now to the same moment one year later, so an
                    // activation at noon on a given day expires at noon on that date the next
                    // year.
                    LicenseApplication.CreateLifeLicense(txtMobile.Text, txtSerial.Text,CompanyCount, DateTime.Now, DateTime.Now.AddYears(1));
                    AppSetting.Demo = false;
                    AppSetting.IsStore = isstore;
                    using (UnitOfWork unitOfWork = new UnitOfWork("Maindb"))
                    {
                        var model = unitOfWork.ApplicationSettingRepository.GetByKey("StoreState");
                        // The store flag is kept as one character, 1 for a store and 0 otherwise.
                        // It sits after the RandomString(10) output and before the RandomString(9)
                        // output.
                        var newvalue = Utilities.RandomString(10) + (isstore ? "1" : "0") + Utilities.RandomString(9);
                        model.Value = newvalue;
                        unitOfWork.ApplicationSettingRepository.Update(model);
                        unitOfWork.ApplicationSettingRepository.Save();
                    }
                    winMessageDialog win = new winMessageDialog(false, "تبریک !!!!", "نرم افزار پیشروحساب با موفقیت فعال شد", "success");
                    win.ShowDialog();
                    this.DialogResult = true;                  
                    this.Close();
                }
                else
                {
                    winMessageDialog win = new winMessageDialog(false, "خطا", "متاسفانه اطلاعات وارد شده نامعتبر است", "error");
                    win.ShowDialog();
                    this.DialogResult = false;
                }
            }
            else
            {

                var response_string = await response.Content.ReadAsStringAsync();
                winMessageDialog win = new winMessageDialog(false, "خطا", "متاسفانه اطلاعات وارد شده نامعتبر است", "error");
                win.ShowDialog();
                this.DialogResult = false;
            }
        }

        /// <summary>
        /// Creates keys and a demo license without any request to the licensing service from this
        /// handler. It then marks AppSetting.Demo and closes with DialogResult true.
        /// </summary>
        private void btnDemo_Click(object sender, RoutedEventArgs e)
        {
            LicenseApplication.CreatePubPvKey();
            LicenseApplication.CreateDemoLicense();
            AppSetting.Demo = true;
            winMessageDialog win = new winMessageDialog(false, "تبریک !!!!", "نرم افزار پیشروحساب با موفقیت به صورت آزمایشی فعال شد", "success");
            win.ShowDialog();
            this.DialogResult = true;
            this.Close();
        }
    }
}
