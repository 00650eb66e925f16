using System.Drawing;
using System.Windows.Forms;

namespace DetectionApp
{
    partial class Diagnostics
    {
        private void InitializeComponent()
        {
            this.diaReadText = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            this.ClientSize = new Size(500, 400);
            this.Controls.Add(this.diaReadText);
            this.Text = "Gateway diagnostics";
        }

        public TextBox diaReadText;
    }
}
