using System.Windows;
using System.Windows.Media;

namespace ObtaRex
{
    /// <summary>
    /// A small modal message. A question asks yes (DialogResult true) or no (false); otherwise one
    /// OK button gives true. The kind ("success", "error", "warning", "info") colours the title with a
    /// frozen brush, so the dialog can also be shown from the tax connection's worker thread.
    /// </summary>
    public partial class winMessageDialog : Window
    {
        public winMessageDialog(bool question, string title, string message, string kind)
        {
            InitializeComponent();
            lblTitle.Text = title;
            lblMessage.Text = message;
            btnYes.Visibility = question ? Visibility.Visible : Visibility.Collapsed;
            btnNo.Visibility = question ? Visibility.Visible : Visibility.Collapsed;
            btnOk.Visibility = question ? Visibility.Collapsed : Visibility.Visible;
            brdTitle.Background = kind switch
            {
                "success" => Brushes.ForestGreen,
                "error" => Brushes.Firebrick,
                "warning" => Brushes.DarkOrange,
                _ => Brushes.SteelBlue
            };
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
