using System;
using System.Windows.Forms;

namespace DetectionApp
{
    /// <summary>
    /// Asks for the password before the main window opens. While none is stored, the first one
    /// given becomes it.
    /// </summary>
    partial class LogIn : Form
    {
        public LogIn()
        {
            InitializeComponent();
        }

        private void logInButton_Click(object sender, EventArgs e)
        {
            string password = password_text.Text;
            if (password == "")
            {
                message_text.Text = "Please enter a password.";
                return;
            }
            if (Properties.Settings.Default.Password == "")
            {
                Properties.Settings.Default.Password = password;
                Properties.Settings.Default.Save();
            }
            else if (password != Properties.Settings.Default.Password)
            {
                message_text.Text = "Wrong password.";
                password_text.Clear();
                return;
            }
            MainPage mainPage = new MainPage();
            // The log-in window runs the message loop, so closing the main window ends the program.
            mainPage.FormClosed += (s, args) => Close();
            Hide();
            mainPage.Show();
        }
    }
}
