using System;
using System.Windows.Forms;

namespace PatcherFE
{
        /// <summary>
        /// Starts PatcherFE with its main window
        /// </summary>
        static class Program
        {
                [STAThread]
                static void Main()
                {
                        Application.EnableVisualStyles();
                        Application.Run( new MainForm() );
                }
        }
}
