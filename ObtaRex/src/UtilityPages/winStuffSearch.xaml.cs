/*
 * Lets the user find a record in AllStuffId.xml in the application folder and returns that
 * record's ID and Vat values. Window_Loaded reads the file into xmlDoc on a worker thread and
 * hands every FirstTable node to the grid on the UI thread. btnSearch is enabled once that load
 * succeeds. The search button narrows the grid with an XPath predicate, and a double-click on a
 * row stores its ID and Vat in public fields and closes the window. The download button replaces
 * the file from a zip archive and then repeats the load.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Xml;
using Ionic.Zip;

namespace ObtaRex.UtilityPages
{
    /// <summary>
    /// Interaction logic for winStuffSearch.xaml
    /// </summary>
    public partial class winStuffSearch : Window
    {
        XmlDocument xmlDoc = new XmlDocument();
        /// <summary>
        /// These stay null unless a row is picked by double-click, which sets them just before the
        /// window closes.
        /// </summary>
        public string? TaxIdValue;
        public string? TaxValue;
        public winStuffSearch()
        {
            InitializeComponent();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            lblPleaseWait.Visibility = Visibility.Visible;
            prgbarDownload.Visibility = Visibility.Hidden;
            btnSearch.IsEnabled = false;

            // The file is parsed off the UI thread. Every control change is sent back through
            // Dispatcher.Invoke, because WPF controls may only be touched by the thread that
            // created them.
            Thread thread = new Thread(() =>
            {
                string xmlFilePath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AllStuffId.xml");
                if (System.IO.File.Exists(xmlFilePath))
                {                   
                    try
                    {
                        xmlDoc.Load(xmlFilePath);
                    }
                    catch (Exception ex)
                    {
                        Dispatcher.Invoke(() =>
                        {
                            lblPleaseWait.Visibility = Visibility.Hidden;
                            winMessageDialog win = new winMessageDialog(false, "خطا", "خواندن اطلاعات شناسه های کالا و خدمت با خطا مواجه شد" + Environment.NewLine + ex.Message, "error");
                            win.ShowDialog();
                        });
                        // btnSearch stays disabled here, since there is no document to search.
                        return;
                    }
                    Dispatcher.Invoke(() => {                        
                        try
                        {
                            XmlNodeList nodes = xmlDoc.SelectNodes("//FirstTable");
                            datagridStuffId.ItemsSource = nodes;
                            lblPleaseWait.Visibility = Visibility.Hidden;
                            btnSearch.IsEnabled = true;
                        }
                        catch (Exception ex)
                        {
                            winMessageDialog win = new winMessageDialog(false, "خطا", "نمایش اطلاعات با خطا مواجه شد" + Environment.NewLine + ex.Message, "error");
                            win.ShowDialog();
                        }
                    });
                }
                else
                {
                    // Without the file, search stays disabled and only a warning is shown.
                    Dispatcher.Invoke(() =>
                    {
                        lblPleaseWait.Visibility = Visibility.Hidden;
                        winMessageDialog win = new winMessageDialog(false, "عدم وجود اطلاعات", "اطلاعات شناسه های کالا و خدمت در دسترس نیست" + Environment.NewLine +
                            "لطفا روی دکمه دانلود بروزرسانی اطلاعات شناسه یکتا کلیک کنید", "warning");
                        win.ShowDialog();
                    });
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the process alive if the application closes during
            // the load.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// XPath 1.0 string literals have no escape character, so the value is wrapped in whichever
        /// quote it lacks. If it holds both kinds, it is split at each single quote and rejoined
        /// with concat. Examples: O'Neil gives "O'Neil", and a'b"c gives concat('a',"'",'b"c').
        /// </summary>
        private static string ToXPathLiteral(string value)
        {
            if (!value.Contains("'"))
                return "'" + value + "'";
            if (!value.Contains("\""))
                return "\"" + value + "\"";
            return "concat('" + value.Replace("'", "',\"'\",'") + "')";
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            lblPleaseWait.Visibility = Visibility.Visible;
            btnSearch.IsEnabled = false;

            // The query and grid update run on the UI thread through Dispatcher.Invoke; the new
            // thread only hands that work over.
            Thread thread = new Thread(() =>
            {
                Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // Splitting on single spaces yields an empty keyword wherever two spaces
                        // meet. In XPath, contains with an empty string is true, so such keywords,
                        // and an empty filter, match every row.
                        string[] keywords = txtFilter.Text.Trim().Split(' ');
                        string whereClauseTemp = "";
                        string andOr = "";
                        foreach (string keyword in keywords)
                        {
                            whereClauseTemp = whereClauseTemp + andOr + "contains(DescriptionOfID, " + ToXPathLiteral(keyword) + ")";
                            andOr = " and ";
                        }
                        // In XPath "and" binds tighter than "or", so the predicate means all
                        // keywords in DescriptionOfID, or the first keyword in ID. For example,
                        // "steel pipe" gives contains(DescriptionOfID, 'steel') and
                        // contains(DescriptionOfID, 'pipe') or contains(ID, 'steel').
                        whereClauseTemp = whereClauseTemp + " or contains(ID, " + ToXPathLiteral(keywords[0]) + ")";

                        XmlNodeList nodes = xmlDoc.SelectNodes("//FirstTable[" + whereClauseTemp +"]");
                        datagridStuffId.ItemsSource = nodes;
                        lblPleaseWait.Visibility = Visibility.Hidden;
                        btnSearch.IsEnabled = true;
                    }
                    catch (Exception ex)
                    {
                        winMessageDialog win = new winMessageDialog(false, "خطا", "نمایش اطلاعات با خطا مواجه شد" + Environment.NewLine + ex.Message, "error");
                        win.ShowDialog();
                    }
                });
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        private void datagridStuffId_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (datagridStuffId.SelectedItem != null)
                {
                    XmlNode xmlNode = (XmlNode)datagridStuffId.SelectedItem;
                    // ID and Vat are child elements of the FirstTable row. If either is missing,
                    // SelectSingleNode returns null, the catch shows the error and the window
                    // stays open.
                    TaxIdValue = xmlNode.SelectSingleNode("ID").InnerText;
                    TaxValue = xmlNode.SelectSingleNode("Vat").InnerText;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                winMessageDialog win = new winMessageDialog(false, "خطا", "انتخاب اطلاعات با خطا مواجه شد" + Environment.NewLine + ex.Message, "error");
                win.ShowDialog();
            }
        }

        private void datagridStuffId_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Cancelling every edit makes the grid read-only.
            e.Cancel = true;
        }

        private async void btnDownloadXml_Click(object sender, RoutedEventArgs e)
        {
            // This only tells whether a network interface is up, not whether the server can be
            // reached; a failed download still ends in the catch below.
            if (NetworkInterface.GetIsNetworkAvailable() == false)
            {
                winMessageDialog win = new winMessageDialog(false, "خطا", "سیستم شما به اینترنت متصل نیست" + Environment.NewLine +
                    "جهت دانلود بروزرسانی سیستم خود را به اینترنت متصل کنید", "error");
                win.ShowDialog();
                return;
            }

            btnDownloadXml.IsEnabled = false;
            btnSearch.IsEnabled = false;
            lblPleaseWait.Visibility = Visibility.Visible;
            prgbarDownload.Visibility = Visibility.Visible;
            datagridStuffId.IsEnabled = false;

            string url = "https://downloads.example/app/AllStuffId.zip";
            using (WebClient client = new WebClient())
            {
                prgbarDownload.Value = 0;
                client.DownloadProgressChanged += (s, arg) =>
                {
                    // TotalBytesToReceive is -1 when the server sends no length; then the bar is
                    // left unchanged instead of being divided by it. Example: 512 of 2048 bytes
                    // sets 25.
                    if (arg.TotalBytesToReceive <= 0)
                        return;
                    double percent = ((double)arg.BytesReceived / arg.TotalBytesToReceive) * 100;
                    prgbarDownload.Value = percent;
                };

                string appPath = AppDomain.CurrentDomain.BaseDirectory;

                string targetFile = System.IO.Path.Combine(appPath, "AllStuffId.zip");
                try
                {
                    await client.DownloadFileTaskAsync(url, targetFile);

                    if (System.IO.File.Exists(targetFile))
                    {
                        // The trailing separator keeps the prefix test below exact. With a base of
                        // App\, an entry that resolves to AppOld\x.xml does not start with it.
                        string basePath = System.IO.Path.GetFullPath(appPath);
                        if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                            basePath += System.IO.Path.DirectorySeparatorChar;
                        using (ZipFile zip = ZipFile.Read(targetFile))
                        {
                            foreach (ZipEntry file in zip)
                            {
                                string destinationPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, file.FileName));
                                // Entries whose combined path resolves outside the application
                                // folder, such as ../x.xml, are skipped; the rest overwrite
                                // existing files.
                                if (!destinationPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                                    continue;
                                file.Extract(appPath, ExtractExistingFileAction.OverwriteSilently);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    winMessageDialog win = new winMessageDialog(false, "خطا", "دانلود اطلاعات شناسه های کالا و خدمت با خطا مواجه شد" + Environment.NewLine + ex.Message, "error");
                    win.ShowDialog();
                }

                // Runs after success and failure alike. The controls are re-enabled, the grid is
                // emptied, and Window_Loaded reloads the XML from disk, which disables search
                // again until that load finishes.
                datagridStuffId.IsEnabled = true;
                datagridStuffId.ItemsSource = null;
                btnDownloadXml.IsEnabled = true;
                btnSearch.IsEnabled = true;
                prgbarDownload.Visibility = Visibility.Hidden;
                lblPleaseWait.Visibility = Visibility.Hidden;
                this.Window_Loaded(sender, e);
            }
        }
    }
}
