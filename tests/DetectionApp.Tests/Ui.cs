using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The program keeps one static Bluetooth link and static scan data, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DetectionApp.Tests
{
    /// <summary>
    /// One UI thread with a message loop for every test, as the program has.
    /// </summary>
    static class Ui
    {
        private static readonly Control marshal = Start();

        private static Control Start()
        {
            Control control = null;
            ManualResetEventSlim ready = new ManualResetEventSlim();
            Thread thread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                IntPtr handle = control.Handle;
                ready.Set();
                // A program run from its Main on this thread ends this loop along with its own, so
                // the loop starts again.
                while (true)
                {
                    Application.Run();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            return control;
        }

        public static T Run<T>(Func<T> work)
        {
            return (T)marshal.Invoke(work);
        }

        public static void Run(Action work)
        {
            marshal.Invoke(work);
        }

        /// <summary>
        /// Starts the program from its Main, as its exe does, on the UI thread (Mono's Windows Forms
        /// is not safe with two UI threads), hands the first form it opens to the work once the loop
        /// is idle, then closes the form, which ends the program.
        /// </summary>
        public static void RunProgram(Action<Form> work)
        {
            Exception failure = Run(() =>
            {
                Form[] before = Application.OpenForms.Cast<Form>().ToArray();
                Exception caught = null;
                EventHandler idle = null;
                idle = (sender, args) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(open => !before.Contains(open));
                    if (form == null)
                    {
                        return;
                    }
                    Application.Idle -= idle;
                    try
                    {
                        work(form);
                    }
                    catch (Exception ex)
                    {
                        caught = ex;
                    }
                    form.Close();
                };
                Application.Idle += idle;
                AppDomain.CurrentDomain.ExecuteAssembly(typeof(MainPage).Assembly.Location);
                return caught;
            });
            if (failure != null)
            {
                throw failure;
            }
        }

        public static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!Run(condition))
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "timed out");
                Thread.Sleep(20);
            }
        }
    }

    /// <summary>
    /// Plays the gateway: a line peer on 127.0.0.1.
    /// </summary>
    sealed class Gateway : IDisposable
    {
        private readonly TcpListener listener;
        private TcpClient client;
        private StreamReader reader;

        public Gateway(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public string Device(string name, string flag = "")
        {
            return name + "=127.0.0.1:" + Port + flag;
        }

        public void Accept()
        {
            var accepting = listener.AcceptTcpClientAsync();
            Assert.True(accepting.Wait(TimeSpan.FromSeconds(10)), "the program did not connect");
            client = accepting.Result;
            client.ReceiveTimeout = 10000;
            reader = new StreamReader(client.GetStream());
        }

        public string ReadLine()
        {
            return reader.ReadLine();
        }

        public void Send(params string[] lines)
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(string.Join("", Array.ConvertAll(lines, line => line + "\r\n")));
            client.GetStream().Write(bytes, 0, bytes.Length);
        }

        public bool Pending()
        {
            return listener.Pending();
        }

        public void Dispose()
        {
            client?.Close();
            listener.Stop();
        }
    }

    /// <summary>
    /// Each test starts with default settings, the database in place and a main window of its own.
    /// </summary>
    public abstract class ProgramTest : IDisposable
    {
        internal MainPage page;

        protected ProgramTest()
        {
            Properties.Settings.Default.Reset();
            SqlAccess.CheckDataBaseExist();
            page = Ui.Run(() =>
            {
                MainPage mainPage = new MainPage();
                mainPage.Show();
                return mainPage;
            });
        }

        internal static void Click(ToolStripMenuItem item)
        {
            Ui.Run(() => item.PerformClick());
        }

        public virtual void Dispose()
        {
            Ui.Run(() => page.Close());
        }
    }
}
