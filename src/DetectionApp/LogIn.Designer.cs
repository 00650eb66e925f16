using System.Drawing;
using System.Windows.Forms;

namespace DetectionApp
{
    partial class LogIn
    {
        private void InitializeComponent()
        {
            this.password_text = new TextBox { Location = new Point(12, 30), Size = new Size(260, 20), UseSystemPasswordChar = true };
            this.logInButton = new Button { Location = new Point(197, 60), Size = new Size(75, 25), Text = "Log in" };
            this.logInButton.Click += this.logInButton_Click;
            this.message_text = new Label { Location = new Point(12, 95), Size = new Size(260, 20) };
            this.ClientSize = new Size(284, 125);
            this.Controls.AddRange(new Control[] { new Label { Location = new Point(12, 9), Size = new Size(260, 18), Text = "Password:" },
                this.password_text, this.logInButton, this.message_text });
            this.AcceptButton = this.logInButton;
            this.Text = "Log in";
        }

        internal TextBox password_text;
        internal Button logInButton;
        internal Label message_text;
    }
}
