/*
 * Flashes firmware by running an external programming tool on a binary image, both looked up two
 * folders above the given path. UpDateFirmware builds that folder, checks that both files exist,
 * and then either runs the tool through ExecuteCommand, which blocks until it exits, or shows a
 * warning box. The result is kept in willBeUpdated and read back through WillBeUpdated.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace DetectionApp
{
    class Firmware
    {
        private bool willBeUpdated = false;

        public void UpDateFirmware(string filePath)
        {
            char[] delimiter = { '\\' };
            string[] appDirPath = filePath.Split(delimiter);
            string binaryFilePath = "", appDir = "";

            int len = appDirPath.Length;
            // Drops the last two path parts. For example "C:\a\b\c\app.exe" splits into five
            // parts, the loop keeps the first three, and appDir becomes "C:\a\b\".
            for (int i = 0; i < len - 2; i++)
            {
                string dir = appDirPath[i];
                appDir = appDir + dir + "\\";
            }
            string exeFilePath = appDir + "propellent.exe";
            binaryFilePath = appDir + "autoexec.binary";
            bool exeFileExists = System.IO.File.Exists(exeFilePath);
            bool binaryFileExists = System.IO.File.Exists(binaryFilePath);
            Console.WriteLine("Exe File exists." + exeFileExists);
            Console.WriteLine("Binary File exists." + binaryFileExists);
            if (exeFileExists && binaryFileExists)
            {
                // The binary path is quoted so that spaces in it stay one argument, and /EEPROM
                // follows it as a separate argument.
                string ARGS = "\"" + binaryFilePath + "\" /EEPROM";
                Console.WriteLine("Sending command: " + ARGS);
                // willBeUpdated is true only when the tool could be started.
                willBeUpdated = ExecuteCommand(exeFilePath, ARGS);
            }
            else
            {
                // The box has only an OK button, so this branch always leaves willBeUpdated false
                // once it is closed.
                if (MessageBox.Show("Firmware does not updating.", "Passive Scan is up to date.",
                                                  MessageBoxButtons.OK,
                                                  MessageBoxIcon.Warning,
                                                  MessageBoxDefaultButton.Button1) == DialogResult.OK)
                {
                    willBeUpdated = false;
                }
            }
        }

        /// <summary>
        /// Gives the result of the last UpDateFirmware call, and false if there has been none.
        /// </summary>
        public bool WillBeUpdated()
        {
            if(willBeUpdated)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Blocks until the tool exits. Standard output is read to its end before the wait, so a
        /// tool that writes more than the pipe can hold is not blocked.
        /// </summary>
        public bool ExecuteCommand(string exeFilePath, string args)
        {
            try
            {
                Console.WriteLine("exeDir: " + exeFilePath);
                Console.WriteLine("args: " + args);
                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
                info.FileName = exeFilePath;
                info.Arguments = args;
                info.RedirectStandardOutput = true;
                // Redirecting standard output needs UseShellExecute off.
                info.UseShellExecute = false;
                info.CreateNoWindow = false;

                using (var process = new System.Diagnostics.Process())
                {
                    process.StartInfo = info;
                    process.Start();
                    Console.WriteLine(process.StandardOutput.ReadToEnd());
                    process.WaitForExit();
                }

                // True means the tool started and exited; its exit code is not checked.
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a tool that cannot be started, is logged along with the
                // command and reported as false.
                Console.WriteLine("*** Error occured executing the following commands.");
                Console.WriteLine(exeFilePath);
                Console.WriteLine(args);
                Console.WriteLine(ex.Message);
                return false;
            }
        }
    }
}
