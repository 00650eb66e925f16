using System;
using System.Windows.Forms;

namespace DetectionApp
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Must run before any window is created, otherwise Windows Forms throws.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.EnableVisualStyles();

            // Runs before the main form exists.
            SqlAccess.CheckDataBaseExist();

            using (Main mainForm = new Main())
            {
                Application.Run(mainForm);
            }
        }
    }
}
