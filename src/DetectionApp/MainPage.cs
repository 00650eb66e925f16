/*
 * Turns menu clicks into text commands for the gateway and shows what comes back. Every command
 * goes through Send, which adds CR LF. The read time, log and diagnostics items first set flags on
 * the shared BluetoothManager (readRTC, fromSender, readLogFile, readDiag), so these must be
 * raised before the command is written. Settings items are saved at once and mirrored into the
 * manager. Log puts each event both in the on-screen log and in the SQLite Log table. The waveform
 * panel redraws from ParseData whenever a burst or a sample scan is loaded.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CameraDevice;

namespace DetectionApp
{
    /// <summary>
    /// The main window: owns the one BluetoothManager, shows what the gateway sends and keeps the
    /// event log.
    /// </summary>
    partial class MainPage : Form
    {
        /// <summary>
        /// Link flags read by connectedStatus; when both are set, the label shows the Bluetooth
        /// link.
        /// </summary>
        public bool connectedBT = false;
        public bool connectedUSB = false;
        /// <summary>
        /// Each is set while a log or diagnostics window waits for its reply, and cleared when that
        /// window closes.
        /// </summary>
        public bool readLogFile = false;
        public bool readDiag = false;
        /// <summary>
        /// Starts from the saved setting; calibrateGateway sends it and medSetPoint as the two
        /// numbers of the CAL command.
        /// </summary>
        public int maxSetPoint = Properties.Settings.Default.defaultSetpoint;
        public int medSetPoint = 450;
        internal BluetoothManager bluetoothManager = new BluetoothManager();

        public MainPage()
        {
            InitializeComponent();
            // Gives the manager its back reference to this form before any menu item can start a
            // connection.
            bluetoothManager.MainForm = this;
            usePasswordMenuItem.Checked = Properties.Settings.Default.UsePassword;
            // The camera setting goes to both the check mark and the manager;
            // settingsMenuItem_Click keeps the two equal afterwards.
            cameraMenuItem.Checked = bluetoothManager.usingCamera = Properties.Settings.Default.usingCamera;
            showWaveFormMenuItem.Checked = Properties.Settings.Default.showWaveForm;
            // Called last, so the gateway items start disabled and the status reads No link until
            // a link flag is set.
            connectedStatus();
        }

        /// <summary>
        /// Shows the link and enables the gateway menu items that need it.
        /// </summary>
        public void connectedStatus()
        {
            // Example: connectedBT false and connectedUSB true gives USB link, disables Connect,
            // and enables Read time, Read log file, Diagnostics and Disconnect.
            bool connected = connectedBT || connectedUSB;
            connection_status.Text = connectedBT ? "Bluetooth link" : connectedUSB ? "USB link" : "No link";
            connectMenuItem.Enabled = !connected;
            readTimeMenuItem.Enabled = readLogMenuItem.Enabled = diagnosticsMenuItem.Enabled = disconnectMenuItem.Enabled = connected;
        }

        /// <summary>
        /// Runs off the UI thread, so it touches no control. The gateway answers max, then med.
        /// </summary>
        public void GetMedHighNow()
        {
            // Both flags are raised before the command is written, so a fast reply is not taken as
            // ordinary data.
            bluetoothManager.getMedHigh = true;
            bluetoothManager.fromSender = true;
            Send("MEDHIGH");
        }

        public void calibrateGateway()
        {
            // With maxSetPoint 1200 and medSetPoint 450, this sends and logs CAL 1200 450.
            string command = "CAL " + maxSetPoint + " " + medSetPoint;
            Send(command);
            Log(command);
        }

        public void setScanningText()
        {
            detection_indicator.Text = "Scanning.";
        }

        /// <summary>
        /// Saves a new picture beside the exe and has the picture box load it when it paints.
        /// </summary>
        public void takePicture()
        {
            // Checks the saved setting rather than bluetoothManager.usingCamera; both are always
            // assigned together, so they agree.
            if (!Properties.Settings.Default.usingCamera)
            {
                return;
            }
            // The millisecond timestamp gives each shot its own name, with seventeen digits
            // between Picture and .jpg.
            string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Picture" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".jpg");
            Console.WriteLine("takePicture: " + fileName);
            Camera.TakePicture(fileName);
            // Clearing Image and then invalidating makes the next paint load the new file instead
            // of showing the old picture.
            picture_box.Image = null;
            picture_box.FileName = fileName;
            picture_box.Visible = true;
            picture_box.Invalidate();
        }

        /// <summary>
        /// Shows the text; a text of 200 lines or more is a burst and redraws the waveform.
        /// </summary>
        public void displayText(string text)
        {
            data_text.Text = text;
            // Counts line ends, not lines. Two hundred rows that each end in a newline reach the
            // threshold, 199 do not, and a last row with no newline is not counted.
            if (text.Count(c => c == '\n') >= 200)
            {
                ParseData.ProcessWaveform(text);
                wave_panel.Invalidate();
            }
        }

        public void Log(string message)
        {
            // The stamp has second resolution, the same format SqlAccess stores. Since AppendText
            // touches a control, Log has to run on the UI thread.
            log_text.AppendText(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " + message + Environment.NewLine);
            SqlAccess.AddLog(message);
        }

        private void Send(string command)
        {
            // Callers pass bare words such as RTC; the line end is added only here.
            bluetoothManager.WriteBluetooth(command + "\r\n");
        }

        private void connectMenuItem_Click(object sender, EventArgs e)
        {
            bluetoothManager.StartBluetooth();
        }

        private void readTimeMenuItem_Click(object sender, EventArgs e)
        {
            // The reply's second line goes to gateway_time_text. The flags are raised before
            // writing for the same reason as in GetMedHighNow.
            bluetoothManager.readRTC = true;
            bluetoothManager.fromSender = true;
            Send("RTC");
        }

        private void readLogMenuItem_Click(object sender, EventArgs e)
        {
            LogReader logReader = new LogReader();
            // The manager writes the reply lines into this window, so it must hold the window
            // before LOG is sent.
            bluetoothManager.logPage = logReader;
            readLogFile = true;
            ShowReply(logReader, "LOG", () => readLogFile = false);
        }

        private void diagnosticsMenuItem_Click(object sender, EventArgs e)
        {
            Diagnostics diagnostics = new Diagnostics();
            bluetoothManager.diagnose = diagnostics;
            readDiag = true;
            ShowReply(diagnostics, "DIAG", () => readDiag = false);
        }

        /// <summary>
        /// Opens the window that the reply's lines go to and asks the gateway; closing the window
        /// stops the reply going there.
        /// </summary>
        private void ShowReply(Form window, string command, Action clearFlag)
        {
            // The handler is attached before Show, so closing the window at any time, even before
            // the reply arrives, clears both flags.
            window.FormClosed += (s, args) =>
            {
                clearFlag();
                bluetoothManager.fromSender = false;
            };
            window.Show(this);
            // fromSender is raised only once the window is up, right before the command is
            // written.
            bluetoothManager.fromSender = true;
            Send(command);
        }

        private void firmwareMenuItem_Click(object sender, EventArgs e)
        {
            Firmware firmware = new Firmware();
            // Passes the exe folder. The logged text ends in True or False, whichever
            // WillBeUpdated returns.
            firmware.UpDateFirmware(Application.StartupPath);
            Log("Firmware will be updated: " + firmware.WillBeUpdated());
        }

        private void disconnectMenuItem_Click(object sender, EventArgs e)
        {
            // When GetGatewayPort returns false, nothing here changes.
            if (bluetoothManager.GetGatewayPort())
            {
                bluetoothManager.DisconnectSerialPort();
                bluetoothManager.ClearReadings();
            }
        }

        private void openScanMenuItem_Click(object sender, EventArgs e)
        {
            // Parses the sample file first, so that GetData and the paint handler see the new
            // values.
            ParseData.ParseScanData();
            data_text.Text = ParseData.GetData();
            wave_panel.Invalidate();
        }

        private void settingsMenuItem_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.UsePassword = usePasswordMenuItem.Checked;
            // The chained assignment keeps the saved setting and the manager's flag equal.
            Properties.Settings.Default.usingCamera = bluetoothManager.usingCamera = cameraMenuItem.Checked;
            Properties.Settings.Default.showWaveForm = showWaveFormMenuItem.Checked;
            // Saving on every click keeps the choices across restarts. Invalidate shows or hides
            // the waveform at once.
            Properties.Settings.Default.Save();
            wave_panel.Invalidate();
        }

        private void MainPage_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The link is closed on exit only when GetGatewayPort reports a port.
            if (bluetoothManager.GetGatewayPort())
            {
                bluetoothManager.CloseBluetooth();
            }
        }

        /// <summary>
        /// Draws the left and right data as two lines, scaled together to the panel.
        /// </summary>
        private void wave_panel_Paint(object sender, PaintEventArgs e)
        {
            if (!Properties.Settings.Default.showWaveForm)
            {
                return;
            }
            int[] left = ParseData.GetLeftData();
            int[] right = ParseData.GetRightData();
            // A single low and range for both arrays keep the two lines on the same scale.
            // Math.Max(1, ...) avoids a zero range when every value is equal.
            int low = Math.Min(left.Min(), right.Min());
            float range = Math.Max(1, Math.Max(left.Max(), right.Max()) - low);
            foreach (var line in new[] { Tuple.Create(left, Pens.Blue), Tuple.Create(right, Pens.Red) })
            {
                // X spreads the samples from 0 to width - 1. Y is flipped so larger values draw
                // higher, and the float range makes the division fractional. Example: low 0, range
                // 1000, value 250 and height 150 give y = 149 * 0.75 = 111.75.
                PointF[] points = line.Item1.Select((value, i) => new PointF(
                    i * (wave_panel.ClientSize.Width - 1f) / (line.Item1.Length - 1),
                    (wave_panel.ClientSize.Height - 1f) * (1 - (value - low) / range))).ToArray();
                e.Graphics.DrawLines(line.Item2, points);
            }
        }
    }
}
