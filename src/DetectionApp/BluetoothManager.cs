/*
 * Finds a nearby Bluetooth gateway, connects to it over the serial port service, then reads ASCII
 * lines from it and hands them to the main form, log page and diagnostics page. Scan starts an
 * asynchronous discovery; DiscoverDevicesCallback picks a device and starts an asynchronous
 * connect; Connect updates the form and calls ReadBluetooth, which keeps that callback thread busy
 * until the link drops. Received lines pile up in readings, and the flags getMedHigh, fromSender
 * and readRTC decide whether they are treated as detection readings or as replies to a command.
 * WriteBluetooth empties readings before sending, so a reply is counted from its first line. The
 * client and stream are static, so every instance shares one connection.
 */
using System;
using InTheHand.Net.Bluetooth;
using InTheHand.Net;
using InTheHand.Net.Sockets;
using System.IO;
using System.Net.Sockets;
using System.Timers;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DetectionApp
{
    class BluetoothManager
    {
        static readonly Guid MyServiceUuid = new Guid("{00001101-0000-1000-8000-00805F9B34FB}");
        byte[] buffer = new byte[4096];
        /// <summary>
        /// Replaced by each ReadBluetooth and WriteBluetooth call, and null until the first of
        /// them, which is why the close paths check it.
        /// </summary>
        private static NetworkStream stream = null;
        /// <summary>
        /// Lines received since the last clear, each with a newline appended; its count drives the
        /// picture, display and reply handling in ReadBluetooth.
        /// </summary>
        private List<string> readings = new List<string>();
        /// <summary>
        /// Replaced by every Scan; GetGatewayPort, WriteBluetooth and both close methods use
        /// whichever client was made last.
        /// </summary>
        private static BluetoothClient thisDevice;
        private string rtcString = "";
        public MainPage MainForm { get; set; }

        public LogReader logPage { get; set; }

        public Diagnostics diagnose { get; set; }

        /// <summary>
        /// Together with fromSender, makes the next lines be read as the threshold reply, whose
        /// first line is the max set point.
        /// </summary>
        public bool getMedHigh { get; set; }

        /// <summary>
        /// Together with fromSender, makes each received line refresh the gateway time from the
        /// second line of the reply.
        /// </summary>
        public bool readRTC { get; set; } = false;

        /// <summary>
        /// Marks the incoming lines as a reply to a command sent by the app; without it only the
        /// count-based handling of readings runs.
        /// </summary>
        public bool fromSender { get; set; } = false;

        public bool usingCamera { get; set; } = false;

        public BluetoothManager()
        {
            
        }
        /// <summary>
        /// Returns at once; the connection finishes later on callback threads. MainForm must be set
        /// first, since both this and the callbacks use it.
        /// </summary>
        public void StartBluetooth()
        {
            MainForm.detection_indicator.Text = "Connecting via Bluetooth.";
            Scan();
        }
        public void Scan()
        {
            thisDevice = new BluetoothClient();

            // Asks for up to three devices with the authenticated and remembered flags set and the
            // unknown and discoverable-only flags cleared; the client goes along as state for the
            // callback.
            thisDevice.BeginDiscoverDevices(3, true, true, false, false, new AsyncCallback(DiscoverDevicesCallback), thisDevice);
        }
        public void ClearReadings()
        {
            readings.Clear();
        }

        /// <summary>
        /// Runs off the UI thread once discovery ends and starts a connect to the first device that
        /// passes the name filter.
        /// </summary>
        private void DiscoverDevicesCallback(IAsyncResult result)
        {
            thisDevice = (BluetoothClient)result.AsyncState;

            if (result.IsCompleted)
            {
                BluetoothDeviceInfo[] devices = thisDevice.EndDiscoverDevices(result);

                foreach (var port in devices)
                {
                    if (!port.Equals(""))
                    {
                        Console.WriteLine("BluetoothDeviceInfo DeviceName is: " + port.DeviceName.ToString() + " is DeviceAddress: " + port.DeviceAddress);

                        // A name containing "RN" is taken whether or not the device is
                        // authenticated, while a name containing "FireFly" also needs
                        // Authenticated to be true.
                        if (port.DeviceName.Contains("RN") || (port.DeviceName.Contains("FireFly") && port.Authenticated))
                        {
                            Console.WriteLine("port.DeviceName.Contains(FireFly) " + (port.DeviceName.Contains("FireFly")).ToString());
                            Console.WriteLine("port.DeviceName.Contains(RN) " + (port.DeviceName.Contains("RN")).ToString());
                            Console.WriteLine("port.Authenticated " + (port.Authenticated).ToString());
                            thisDevice.SetPin("1234");
                            // The connect starts only when the client is not already connected, so
                            // a second match cannot start a second connect.
                            if (!thisDevice.Connected)
                            {
                                try
                                {
                                    // The device info goes along as state, but Connect works on
                                    // the static client and not on this state.
                                    thisDevice.BeginConnect(port.DeviceAddress, BluetoothService.SerialPort, new AsyncCallback(Connect), port);

                                }
                                catch (Exception)
                                {
                                    // When BeginConnect throws, the client is closed and a fresh
                                    // scan starts, and the loop moves on to the next device.
                                    Console.WriteLine("BeginConnect exception");
                                    thisDevice.Close();
                                    Scan();
                                    continue;
                                }
                                // Stops after the first connect that starts without throwing, so
                                // only one device is tried per discovery.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs off the UI thread, so label text and connectedStatus go through Invoke. A failed
        /// EndConnect closes the client and starts a new scan.
        /// </summary>
        private void Connect(IAsyncResult result)
        {
            try
            {
                thisDevice.EndConnect(result);
            }
            catch (Exception)
            {
                Console.WriteLine("EndConnect exception");
                thisDevice.Close();
                Scan();
            }
            if (result.IsCompleted)
            {
                Console.WriteLine("Connected? " + thisDevice.Connected.ToString());
                if (thisDevice.Connected)
                {
                    MainForm.Invoke((MethodInvoker)(() =>
                    {
                        MainForm.detection_indicator.Text = "Connected.";
                    }));
                    MainForm.connectedBT = true;
                    MainForm.connectedUSB = false;
                    MainForm.Invoke((Action)(() =>
                    {
                        MainForm.connectedStatus();
                    }));
                    MainForm.GetMedHighNow();
                    // Blocks this callback thread in the read loop for as long as the link stays
                    // up.
                    ReadBluetooth();
                }
            }
        }

        /// <summary>
        /// True once any scan has made a client, whether or not it ever connected.
        /// </summary>
        public bool GetGatewayPort()
        {
            if (thisDevice != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void DisconnectSerialPort()
        {
            // thisDevice must be non-null here. Calling this before StartBluetooth throws. The client
            // is closed even when the link has already dropped, so its socket is released.
            thisDevice.Close();
            if(stream != null)
            {
                stream.Close();
            }
            MainForm.connectedBT = false;
            MainForm.connectedUSB = false;
            MainForm.Invoke((Action)(() =>
            {
                MainForm.connectedStatus();
            }));
        }

        /// <summary>
        /// Reads ASCII lines until the client reports it is no longer connected. Each line is added
        /// to readings and then checked in turn against the picture, scanning-text, full-batch,
        /// reply and time rules below.
        /// </summary>
        public void ReadBluetooth()
        {
            if (thisDevice.Connected)
            {
                stream = thisDevice.GetStream();
                if (stream.CanRead)
                {
                    StreamReader sr = new StreamReader(stream, System.Text.Encoding.ASCII);
                    string outputString;
                    do
                    {
                        try
                        {
                            outputString = sr.ReadLine();
                            // A null read means the gateway has ended the stream, even while the
                            // client still reports connected, so reading stops.
                            if (outputString == null)
                            {
                                break;
                            }
                            // The appended newline lets the joined text split back into lines. For
                            // example "A" and "B" join to "A\nB\n", which splits into three parts,
                            // the last one empty.
                            readings.Add(outputString + "\n");
                            // Once past 75 lines, the scanning text is set again on every further
                            // line until the list is cleared.
                            if (readings.Count > 75)
                            {
                                MainForm.Invoke((MethodInvoker)(() =>
                                {
                                    MainForm.setScanningText();
                                }));
                            }
                            // The first line after a clear starts a picture.
                            if (readings.Count == 1)
                            {
                                MainForm.Invoke((MethodInvoker)(() =>
                                {
                                    MainForm.Invoke((MethodInvoker)(() =>
                                    {
                                        MainForm.takePicture();
                                    }));
                                }));
                            }
                            // At exactly 201 lines the whole batch is shown and logged as a
                            // trigger. Invoke waits for the UI thread, so the list is empty before
                            // the next line is read.
                            if (readings.Count == 201)
                            {
                                string outputReadings = string.Join("", readings.ToArray());
                                MainForm.Invoke((MethodInvoker)(() =>
                                {
                                    MainForm.displayText(outputReadings);
                                    MainForm.Log("System Triggered");
                                    readings.Clear();
                                    outputString = "";
                                }));

                            }

                            // With fromSender set, reply lines are also shown as they arrive,
                            // starting from the second line after the last clear.
                            if (fromSender && readings.Count >= 2)
                            {
                                if (getMedHigh)
                                {
                                    string joinedString = string.Join("", readings.ToArray());
                                    Console.WriteLine("getHighMed outputString is: " + outputString);
                                    char[] splitchar = { '\n' };
                                    string[] splitString = joinedString.Split(splitchar);

                                    // Two or more lines always give at least three parts here,
                                    // because of the trailing empty part, so this holds whenever
                                    // the block is reached.
                                    if ((splitString.Length >= 2))
                                    {
                                        MainForm.Invoke((MethodInvoker)(() =>
                                        {
                                            MainForm.max_value.Text = splitString[0].Trim();
                                            MainForm.Log("Max Threshold Setting: " + MainForm.max_value.Text);
                                            // When the first line is not a number, both set points
                                            // fall back to fixed defaults; when it parses, only
                                            // the max set point changes.
                                            try
                                            {
                                                MainForm.maxSetPoint = Int32.Parse(MainForm.max_value.Text);
                                            }
                                            catch (Exception)
                                            {
                                                MainForm.maxSetPoint = 1050;
                                                MainForm.medSetPoint = 450;
                                            }
                                            MainForm.detection_indicator.Text = "Calibrating.";
                                            MainForm.calibrateGateway();
                                        }));
                                        // Clearing both flags and the list ends reply handling, so
                                        // later lines go back to being counted as readings.
                                        getMedHigh = false;
                                        fromSender = false;
                                        readings.Clear();
                                    }
                                }
                                // The log and diagnostics pages each get only the newest line, not
                                // the whole list.
                                if (MainForm.readLogFile)
                                {
                                    string readString = outputString;
                                    logPage.Invoke((MethodInvoker)(() =>
                                    {
                                        logPage.logReadText.AppendText(readString);
                                        logPage.logReadText.AppendText(Environment.NewLine);
                                    }));
                                }

                                if (MainForm.readDiag)
                                {
                                    string readString = outputString;
                                    Console.WriteLine("readDiag diaString is: " + readString);
                                    diagnose.Invoke((MethodInvoker)(() =>
                                    {
                                        diagnose.diaReadText.AppendText(readString);
                                        diagnose.diaReadText.AppendText(Environment.NewLine);
                                    }));
                                }
                                string outputReadings = string.Join("", readings.ToArray());
                                MainForm.Invoke((MethodInvoker)(() =>
                                {
                                    MainForm.displayText(outputReadings);
                                    outputString = "";
                                }));
                            }
                            // Needs one line to enter but three split parts to act, so the time is
                            // first shown at the second line. For lines "A" and "B" the split
                            // gives "A", "B" and an empty part, and "B" is shown.
                            if (fromSender && (readings.Count >= 1) && readRTC)
                            {
                                rtcString = string.Join("", readings.ToArray());
                                char[] splitchar = { '\n' };
                                string[] splitString = rtcString.Split(splitchar);
                                Console.WriteLine("rtcString is: " + rtcString);
                                Console.WriteLine("rtcString splitString.Length is: " + splitString.Length);
                                if (splitString.Length >= 3)
                                {
                                    MainForm.Invoke((MethodInvoker)(() =>
                                    {
                                        MainForm.gateway_time_text.Text = splitString[1].Trim();
                                    }));
                                }
                            }

                        }
                        catch (Exception)
                        {
                            // The error is only logged; the loop checks Connected again, so a
                            // failed read on a live link is followed by another read.
                            Console.WriteLine("Bluetooth Disconnected");
                        }
                    }
                    while (thisDevice.Connected);
                }
            }
        }

        /// <summary>
        /// Needs a client that is connected. The message is sent as ASCII exactly as given, with no
        /// line end added, so the caller must add any the gateway expects.
        /// </summary>
        public void WriteBluetooth(string message)
        {
            stream = thisDevice.GetStream();
            if (stream.CanWrite)
            {
                readings.Clear();
                Console.WriteLine("CanWrite message is: " + message);
                byte[] msgBuffer = System.Text.Encoding.ASCII.GetBytes(message);
                stream.Write(msgBuffer, 0, msgBuffer.Length);
            }

        }
        /// <summary>
        /// Closes the stream before the client but, unlike DisconnectSerialPort, leaves the form's
        /// connection flags and status as they are.
        /// </summary>
        public void CloseBluetooth()
        {
            if (stream != null)
            {
                stream.Close();
            }
            thisDevice.Close();
        }
    }
}
