// Stand-in for 32feet.NET 3.x (InTheHand.Net), with only the members DetectionApp calls. The radio
// is a TCP link: the BLUETOOTH_DEVICES setting (environment) lists the devices in range as
// name=host:port[:paired], with ';' between them, e.g. RN42-Gateway=127.0.0.1:9750.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace InTheHand.Net
{
    /// <summary>
    /// A device's address: here the TCP endpoint that plays the device.
    /// </summary>
    public sealed class BluetoothAddress
    {
        internal BluetoothAddress(string host, int port)
        {
            Host = host;
            Port = port;
        }

        internal string Host { get; }

        internal int Port { get; }

        public override string ToString()
        {
            return Host + ":" + Port;
        }
    }
}

namespace InTheHand.Net.Bluetooth
{
    public static class BluetoothService
    {
        /// <summary>
        /// The Serial Port Profile service.
        /// </summary>
        public static readonly Guid SerialPort = new Guid("{00001101-0000-1000-8000-00805F9B34FB}");
    }
}

namespace InTheHand.Net.Sockets
{
    public class BluetoothDeviceInfo
    {
        internal BluetoothDeviceInfo(string name, BluetoothAddress address, bool authenticated)
        {
            DeviceName = name;
            DeviceAddress = address;
            Authenticated = authenticated;
        }

        public string DeviceName { get; }

        public BluetoothAddress DeviceAddress { get; }

        /// <summary>
        /// True for a paired device.
        /// </summary>
        public bool Authenticated { get; }
    }

    public class BluetoothClient
    {
        private TcpClient link;

        internal string Pin { get; private set; }

        /// <summary>
        /// Takes about a second, like an inquiry, then calls back on a worker thread. Every listed
        /// device is remembered, the paired ones are authenticated and none is unknown.
        /// </summary>
        public IAsyncResult BeginDiscoverDevices(int maxDevices, bool authenticated, bool remembered, bool unknown,
                                                 bool discoverableOnly, AsyncCallback callback, object state)
        {
            return Run(() =>
            {
                Thread.Sleep(1000);
                return DevicesInRange().Where(device => remembered || (authenticated && device.Authenticated))
                                       .Take(maxDevices).ToArray();
            }, callback, state);
        }

        public BluetoothDeviceInfo[] EndDiscoverDevices(IAsyncResult asyncResult)
        {
            return ((Task<BluetoothDeviceInfo[]>)asyncResult).GetAwaiter().GetResult();
        }

        public void SetPin(string pin)
        {
            Pin = pin;
        }

        public IAsyncResult BeginConnect(BluetoothAddress remoteAddress, Guid service, AsyncCallback requestCallback, object state)
        {
            TcpClient opening = link = new TcpClient();
            return Run(() =>
            {
                opening.Connect(remoteAddress.Host, remoteAddress.Port);
                return true;
            }, requestCallback, state);
        }

        public void EndConnect(IAsyncResult asyncResult)
        {
            ((Task<bool>)asyncResult).GetAwaiter().GetResult();
        }

        /// <summary>
        /// As the socket's: the state as of its last operation, so a link that the other end has
        /// ended still counts as connected until a read or write fails or the client is closed.
        /// </summary>
        public bool Connected
        {
            get
            {
                return link?.Client != null && link.Client.Connected;
            }
        }

        public NetworkStream GetStream()
        {
            return link.GetStream();
        }

        public void Close()
        {
            link?.Close();
        }

        private static IEnumerable<BluetoothDeviceInfo> DevicesInRange()
        {
            string devices = Environment.GetEnvironmentVariable("BLUETOOTH_DEVICES") ?? "";
            foreach (string entry in devices.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] nameAndEndpoint = entry.Split(new[] { '=' }, 2);
                string[] endpoint = nameAndEndpoint[1].Split(':');
                yield return new BluetoothDeviceInfo(nameAndEndpoint[0].Trim(),
                                                     new BluetoothAddress(endpoint[0].Trim(), int.Parse(endpoint[1])),
                                                     endpoint.Length > 2 && endpoint[2].Trim() == "paired");
            }
        }

        /// <summary>
        /// Runs the work on a thread of its own and hands the finished task to the callback there,
        /// so a callback may go on working on that thread.
        /// </summary>
        private static Task<T> Run<T>(Func<T> work, AsyncCallback callback, object state)
        {
            TaskCompletionSource<T> done = new TaskCompletionSource<T>(state);
            Thread worker = new Thread(() =>
            {
                try
                {
                    done.SetResult(work());
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
                callback?.Invoke(done.Task);
            });
            worker.IsBackground = true;
            worker.Start();
            return done.Task;
        }
    }
}
