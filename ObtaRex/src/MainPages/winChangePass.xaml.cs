/*
 * Reads user ID 1 from Maindb and checks the typed current password. It then checks that the new
 * password is not empty and matches its repeat, and only then stores it.
 */
using System.Windows;

namespace ObtaRex.MainPages
{
    /// <summary>
    /// Changes the password of the program's user in the main database.
    /// </summary>
    public partial class winChangePass : Window
    {
        public winChangePass()
        {
            InitializeComponent();
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            using (var unitOfWork = new UnitOfWork("Maindb"))
            {
                var user = unitOfWork.UserRepository.GetById(1);
                string message = null;
                // The checks run in this order and only the first failure is shown. Passwords are
                // compared and stored as the exact typed text.
                if (user.Password != txtCurrentPass.Password)
                    message = "رمز عبور فعلی اشتباه است";
                else if (txtNewPass.Password == "")
                    message = "لطفا رمز عبور جدید را وارد نمایید";
                else if (txtNewPass.Password != txtRepeatPass.Password)
                    message = "رمز عبور جدید و تکرار آن یکسان نیستند";
                if (message != null)
                {
                    winMessageDialog error = new winMessageDialog(false, "خطا", message, "error");
                    error.ShowDialog();
                    return;
                }

                // The user entity is tracked by this unit of work, so setting Password and calling
                // Save writes it. Any failed check has already returned, leaving the record
                // unchanged.
                user.Password = txtNewPass.Password;
                unitOfWork.UserRepository.Save();
            }
            winMessageDialog win = new winMessageDialog(false, "عملیات موفق", "رمز عبور با موفقیت تغییر کرد", "success");
            win.ShowDialog();
            this.Close();
        }
    }
}
