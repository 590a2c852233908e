/*
 * Entry point: Start sets the shared connection, user and main window in CustomModule, then Main
 * runs the message loop on that window.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using CustomClass;

namespace Lib3
{
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for its dialogs and the clipboard.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Start();
            Application.Run(CustomModule.F);
        }

        // Reads the setting (Lib3.exe.config: Connection, UID), makes the main window and opens both screens in it.
        public static void Start()
        {
            var S = ConfigurationManager.OpenExeConfiguration(typeof(Program).Assembly.Location).AppSettings.Settings;
            CustomModule.Connection = S["Connection"].Value;
            CustomModule.UID = S["UID"].Value;
            CustomModule.F = new Form { Text = "Inventory", IsMdiContainer = true, Size = new System.Drawing.Size(1100, 760) };
            // The screens open in this order, so MdiChildren lists IC_IU before IC_IA.
            foreach (Form Screen in new Form[] { new IC_IU(), new IC_IA() })
            {
                Screen.MdiParent = CustomModule.F;
                Screen.Show();
            }
        }
    }
}
