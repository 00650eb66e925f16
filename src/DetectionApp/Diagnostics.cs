using System.Windows.Forms;

namespace DetectionApp
{
    /// <summary>
    /// Shows the lines of the gateway's diagnostics as they arrive.
    /// </summary>
    partial class Diagnostics : Form
    {
        public Diagnostics()
        {
            InitializeComponent();
        }
    }
}
