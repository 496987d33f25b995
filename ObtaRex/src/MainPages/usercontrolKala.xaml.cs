/*
 * Lists the goods and services of the selected company's database in a grid and opens AddKala.
 * When that dialog closes, the grid is read again.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ObtaRex.AddPages;
using ObtaRex.Models;

namespace ObtaRex.MainPages
{
    /// <summary>
    /// The goods and services of the selected company.
    /// </summary>
    public partial class usercontrolKala : UserControl
    {
        public usercontrolKala()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            using (var unitOfWork = new UnitOfWork(AppSetting.DbName))
            {
                dgKala.ItemsSource = unitOfWork.KalaRepository.GetAll().ToList();
            }
        }

        public void btnAddKala_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the dialog closes, so the reload below includes any item
            // just saved.
            AddKala win = new AddKala() { ShowInTaskbar = false, Owner = Application.Current.MainWindow };
            win.ShowDialog();
            UserControl_Loaded(this, null);
        }
    }
}
