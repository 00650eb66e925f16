/*
 * Runs MainPage's gateway menu end to end. Each test lists a local Gateway listener in
 * BLUETOOTH_DEVICES, clicks a menu item, reads the command lines the app writes and sends reply
 * lines back. Control text is read through Ui.Run, so it is read on the form's thread while
 * replies update it. Most tests first connect and answer the threshold request, because the app
 * sends MEDHIGH on connect and CAL once the thresholds arrive.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace DetectionApp.Tests
{
    public class GatewayTests : ProgramTest
    {
        private readonly Gateway gateway = new Gateway();

        private string Text(Func<string> read)
        {
            return Ui.Run(read);
        }

        /// <summary>
        /// The device list defaults to a single entry for this test's Gateway. The status must read
        /// Connecting before the connection is accepted, and MEDHIGH must be the first line
        /// written.
        /// </summary>
        private void Connect(string devices = null)
        {
            Environment.SetEnvironmentVariable("BLUETOOTH_DEVICES", devices ?? gateway.Device("RN42-Gateway"));
            Click(page.connectMenuItem);
            Assert.Equal("Connecting via Bluetooth.", Text(() => page.detection_indicator.Text));
            gateway.Accept();
            Assert.Equal("MEDHIGH", gateway.ReadLine());
        }

        private void ConnectAndCalibrate()
        {
            Connect();
            // Replies 1200 and then 400, yet the CAL line carries 1200 and 450, so the second
            // reply does not change the med value sent.
            gateway.Send("1200", "400");
            Assert.Equal("CAL 1200 450", gateway.ReadLine());
            // The reader thread clears the flags of the thresholds reply once the calibration is written.
            Ui.WaitFor(() => !page.bluetoothManager.fromSender);
        }

        [Fact]
        public void ConnectShowsTheLinkAndAsksForThresholds()
        {
            Connect();

            Assert.Equal("Connected.", Text(() => page.detection_indicator.Text));
            Assert.Equal("Bluetooth link", Text(() => page.connection_status.Text));
            Assert.True(Ui.Run(() => page.readTimeMenuItem.Enabled && !page.connectMenuItem.Enabled));

            Ui.Run(() => page.Close());
            // Closing the page must end the stream, which ReadLine reports as null.
            Assert.Null(gateway.ReadLine());
        }

        [Fact]
        public void ConnectTakesAPairedFireFlyOnly()
        {
            using (Gateway paired = new Gateway())
            {
                // The two entries are separated by ';'. Only the one marked :paired may be
                // connected, and Pending being false shows the other listener saw no attempt.
                Environment.SetEnvironmentVariable("BLUETOOTH_DEVICES", gateway.Device("FireFly-A") + ";" + paired.Device("FireFly-B", ":paired"));
                Click(page.connectMenuItem);
                paired.Accept();
                Assert.Equal("MEDHIGH", paired.ReadLine());
                Assert.False(gateway.Pending());
            }
        }

        [Fact]
        public void ConnectRetriesUntilTheGatewayListens()
        {
            int port = gateway.Port;
            // Disposing the listener frees the port, so connection attempts fail. After 2.5 s the
            // status still reads Connecting, and a new listener on the same port is then accepted.
            gateway.Dispose();
            Environment.SetEnvironmentVariable("BLUETOOTH_DEVICES", "RN42-Gateway=127.0.0.1:" + port);
            Click(page.connectMenuItem);
            Thread.Sleep(2500);
            Assert.Equal("Connecting via Bluetooth.", Text(() => page.detection_indicator.Text));

            using (Gateway late = new Gateway(port))
            {
                late.Accept();
                Assert.Equal("MEDHIGH", late.ReadLine());
            }
        }

        [Fact]
        public void ThresholdsCalibrateTheGateway()
        {
            Connect();
            gateway.Send("1200", "400");

            Assert.Equal("CAL 1200 450", gateway.ReadLine());
            Assert.Equal("1200", Text(() => page.max_value.Text));
            Assert.Equal("Calibrating.", Text(() => page.detection_indicator.Text));
            Assert.Contains("Max Threshold Setting: 1200", Text(() => page.log_text.Text));
            Assert.Contains("CAL 1200 450", Text(() => page.log_text.Text));
        }

        [Fact]
        public void ThresholdThatIsNotANumberFallsBackToDefaults()
        {
            Connect();
            // A non-numeric max reply falls back to the default setpoint, which is expected here
            // to be 1050.
            gateway.Send("high", "400");

            Assert.Equal("CAL 1050 450", gateway.ReadLine());
        }

        [Fact]
        public void BurstShowsScanningThenTheDataAt201Lines()
        {
            ConnectAndCalibrate();
            string line = "1\t2\t3\t4\t5\t6\t7\t8";

            // DETECT plus 75 rows makes the page show Scanning. The 124 more rows bring the burst
            // to 199, one short of the 200 that trigger.
            gateway.Send(new[] { "DETECT" }.Concat(Enumerable.Repeat(line, 75)).ToArray());
            Ui.WaitFor(() => page.detection_indicator.Text == "Scanning.");
            gateway.Send(Enumerable.Repeat(line, 124).ToArray());
            Thread.Sleep(500);
            Assert.DoesNotContain("System Triggered", Text(() => page.log_text.Text));

            // The 200th row completes the burst: System Triggered is logged and all 200 rows are
            // shown.
            gateway.Send(line);
            Ui.WaitFor(() => page.log_text.Text.Contains("System Triggered"));
            Assert.Equal(200, Text(() => page.data_text.Text).Split('\n').Count(shown => shown.Trim() == line));

            // The gateway ending the stream stops the reading: no empty lines pile up into bursts.
            gateway.Dispose();
            Thread.Sleep(500);
            // Single checks that the end of the stream produced no second trigger.
            Assert.Single(Text(() => page.log_text.Text).Split('\n'), logged => logged.Contains("System Triggered"));
        }

        [Fact]
        public void ReadTimeShowsTheSecondLineOfTheAnswer()
        {
            ConnectAndCalibrate();
            Click(page.readTimeMenuItem);
            Assert.Equal("RTC", gateway.ReadLine());

            // The first reply line echoes RTC; only the second one reaches the label.
            gateway.Send("RTC", "2026-12-15 10:20:30");

            Ui.WaitFor(() => page.gateway_time_text.Text == "2026-12-15 10:20:30");
        }

        [Fact]
        public void ReadLogFileShowsTheAnswerInItsWindow()
        {
            ConnectAndCalibrate();
            Click(page.readLogMenuItem);
            Assert.Equal("LOG", gateway.ReadLine());

            gateway.Send("LOG", "first entry", "second entry");

            Ui.WaitFor(() => page.bluetoothManager.logPage.logReadText.Text.Contains("second entry"));
            Assert.Contains("first entry", Text(() => page.bluetoothManager.logPage.logReadText.Text));
            Ui.Run(() => page.bluetoothManager.logPage.Close());
            // Closing the window runs the handler attached in ShowReply, which clears both flags.
            Assert.False(page.readLogFile || page.bluetoothManager.fromSender);
        }

        [Fact]
        public void DiagnosticsShowsTheAnswerInItsWindow()
        {
            ConnectAndCalibrate();
            Click(page.diagnosticsMenuItem);
            Assert.Equal("DIAG", gateway.ReadLine());

            gateway.Send("DIAG", "battery ok");

            Ui.WaitFor(() => page.bluetoothManager.diagnose.diaReadText.Text.Contains("battery ok"));
            Ui.Run(() => page.bluetoothManager.diagnose.Close());
            Assert.False(page.readDiag || page.bluetoothManager.fromSender);
        }

        [Fact]
        public void DisconnectClosesTheLink()
        {
            Connect();
            Click(page.disconnectMenuItem);

            // Disconnect must end the stream, reset the status and enable Connect again.
            Assert.Null(gateway.ReadLine());
            Assert.Equal("No link", Text(() => page.connection_status.Text));
            Assert.True(Ui.Run(() => page.connectMenuItem.Enabled));
        }

        [Fact]
        public void FirstLineOfABurstTakesAPicture()
        {
            ConnectAndCalibrate();
            // Turning the camera on is enough for the first data row of a burst to take a picture.
            Click(page.cameraMenuItem);

            gateway.Send("1\t2\t3\t4\t5\t6\t7\t8");

            Ui.WaitFor(() => page.picture_box.FileName != null);
            Assert.True(File.Exists(page.picture_box.FileName));
            // Refresh paints at once, which loads the saved file into Image so that its width can
            // be checked.
            Ui.Run(() => page.picture_box.Refresh());
            Assert.Equal(320, Ui.Run(() => page.picture_box.Image.Width));
        }

        [Fact]
        public void UpdateFirmwareRunsPropellentOnTheBinary()
        {
            // Works in a new temp folder holding a copy of the loader tool and a 32-byte binary;
            // the current directory is switched to that folder for the click.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "propellent.exe"), Path.Combine(folder, "propellent.exe"));
            File.WriteAllBytes(Path.Combine(folder, "autoexec.binary"), new byte[32]);
            string working = Environment.CurrentDirectory;
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            // The console and current directory are restored in finally, before the folder is
            // deleted, so a failing click does not affect other tests.
            try
            {
                Environment.CurrentDirectory = folder;
                Console.SetOut(output);
                Click(page.firmwareMenuItem);
            }
            finally
            {
                Console.SetOut(console);
                Environment.CurrentDirectory = working;
                Directory.Delete(folder, true);
            }

            // The tool's console output reports the binary's 32 bytes, and the log shows that
            // WillBeUpdated returned True.
            Assert.Contains("Would load 32 bytes of autoexec.binary into EEPROM.", output.ToString());
            Assert.Contains("Firmware will be updated: True", Text(() => page.log_text.Text));
        }

        public override void Dispose()
        {
            // Base cleanup runs first, then the listener is disposed.
            base.Dispose();
            gateway.Dispose();
        }
    }
}
