using System.Windows.Forms;

namespace DetectionApp
{
    /// <summary>
    /// Shows the lines of the gateway's log file as they arrive.
    /// </summary>
    partial class LogReader : Form
    {
        public LogReader()
        {
            InitializeComponent();
        }
    }
}
