using System;
using System.Windows.Forms;

namespace iis6setup
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The form's Load handler checks IIS and its services before the window appears.
            Application.Run(new IISSetup());
        }
    }
}
