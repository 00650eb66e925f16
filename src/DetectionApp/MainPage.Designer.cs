using System.Drawing;
using System.Windows.Forms;

namespace DetectionApp
{
    partial class MainPage
    {
        private void InitializeComponent()
        {
            this.connectMenuItem = new ToolStripMenuItem("Connect", null, this.connectMenuItem_Click);
            this.readTimeMenuItem = new ToolStripMenuItem("Read time", null, this.readTimeMenuItem_Click);
            this.readLogMenuItem = new ToolStripMenuItem("Read log file", null, this.readLogMenuItem_Click);
            this.diagnosticsMenuItem = new ToolStripMenuItem("Diagnostics", null, this.diagnosticsMenuItem_Click);
            this.firmwareMenuItem = new ToolStripMenuItem("Update firmware", null, this.firmwareMenuItem_Click);
            this.disconnectMenuItem = new ToolStripMenuItem("Disconnect", null, this.disconnectMenuItem_Click);
            this.openScanMenuItem = new ToolStripMenuItem("Open sample scan", null, this.openScanMenuItem_Click);
            this.usePasswordMenuItem = new ToolStripMenuItem("Use password", null, this.settingsMenuItem_Click) { CheckOnClick = true };
            this.cameraMenuItem = new ToolStripMenuItem("Camera", null, this.settingsMenuItem_Click) { CheckOnClick = true };
            this.showWaveFormMenuItem = new ToolStripMenuItem("Show waveform", null, this.settingsMenuItem_Click) { CheckOnClick = true };
            this.menuStrip = new MenuStrip();
            this.menuStrip.Items.Add(new ToolStripMenuItem("Gateway", null, this.connectMenuItem, this.readTimeMenuItem,
                this.readLogMenuItem, this.diagnosticsMenuItem, this.firmwareMenuItem, this.disconnectMenuItem));
            this.menuStrip.Items.Add(new ToolStripMenuItem("Scan", null, this.openScanMenuItem));
            this.menuStrip.Items.Add(new ToolStripMenuItem("Settings", null, this.usePasswordMenuItem, this.cameraMenuItem, this.showWaveFormMenuItem));
            this.detection_indicator = new Label { Location = new Point(12, 34), Size = new Size(200, 20), Text = "Not connected." };
            this.connection_status = new Label { Location = new Point(220, 34), Size = new Size(150, 20) };
            this.max_value = new Label { Location = new Point(480, 34), Size = new Size(80, 20) };
            this.gateway_time_text = new Label { Location = new Point(680, 34), Size = new Size(200, 20) };
            this.data_text = new TextBox { Location = new Point(12, 60), Size = new Size(430, 250), Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            this.picture_box = new CustomPictureBox { Location = new Point(456, 60), Size = new Size(432, 250), SizeMode = PictureBoxSizeMode.Zoom, Visible = false };
            this.wave_panel = new Panel { Location = new Point(12, 320), Size = new Size(876, 150), BorderStyle = BorderStyle.FixedSingle, BackColor = Color.White };
            this.wave_panel.Paint += this.wave_panel_Paint;
            this.log_text = new TextBox { Location = new Point(12, 480), Size = new Size(876, 108), Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            this.ClientSize = new Size(900, 600);
            this.Controls.AddRange(new Control[] { this.detection_indicator, this.connection_status,
                new Label { Location = new Point(380, 34), Size = new Size(100, 20), Text = "Max threshold:" }, this.max_value,
                new Label { Location = new Point(580, 34), Size = new Size(100, 20), Text = "Gateway time:" }, this.gateway_time_text,
                this.data_text, this.picture_box, this.wave_panel, this.log_text, this.menuStrip });
            this.MainMenuStrip = this.menuStrip;
            this.Text = "Detection";
            this.FormClosing += this.MainPage_FormClosing;
        }

        private MenuStrip menuStrip;
        internal ToolStripMenuItem connectMenuItem;
        internal ToolStripMenuItem readTimeMenuItem;
        internal ToolStripMenuItem readLogMenuItem;
        internal ToolStripMenuItem diagnosticsMenuItem;
        internal ToolStripMenuItem firmwareMenuItem;
        internal ToolStripMenuItem disconnectMenuItem;
        internal ToolStripMenuItem openScanMenuItem;
        internal ToolStripMenuItem usePasswordMenuItem;
        internal ToolStripMenuItem cameraMenuItem;
        internal ToolStripMenuItem showWaveFormMenuItem;
        public Label detection_indicator;
        internal Label connection_status;
        public Label max_value;
        public Label gateway_time_text;
        internal TextBox data_text;
        internal CustomPictureBox picture_box;
        internal Panel wave_panel;
        internal TextBox log_text;
    }
}
