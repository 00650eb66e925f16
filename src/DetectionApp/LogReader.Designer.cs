using System.Drawing;
using System.Windows.Forms;

namespace DetectionApp
{
    partial class LogReader
    {
        private void InitializeComponent()
        {
            this.logReadText = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            this.ClientSize = new Size(500, 400);
            this.Controls.Add(this.logReadText);
            this.Text = "Gateway log file";
        }

        public TextBox logReadText;
    }
}
