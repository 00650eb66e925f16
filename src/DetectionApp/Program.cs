/*
 * Starts the Windows Forms application: calls SqlAccess.CheckDataBaseExist before any form exists,
 * then runs the LogIn form or MainPage depending on the UsePassword setting.
 */
using System;
using System.Windows.Forms;

namespace DetectionApp
{
   static class Program
   {
      /// <summary>
      /// The main entry point for the application.
      /// </summary>
      [STAThread]
      static void Main()
      {
         // Both settings calls must come before the first window is created;
         // SetCompatibleTextRenderingDefault throws if a window already exists.
         Application.EnableVisualStyles();
         Application.SetCompatibleTextRenderingDefault(false);

         SqlAccess.CheckDataBaseExist();

         bool usePW = Properties.Settings.Default.UsePassword;
         Console.WriteLine("usePW is: " + usePW);
         if (usePW)
         {
            Application.Run(new LogIn());
         }
         else
         {
            // The using disposes the main form once Application.Run returns after it closes.
            using (MainPage mainForm = new MainPage())
            {
               Application.Run(mainForm);
            }
         }
      }
   }
}
