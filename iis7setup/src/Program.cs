using System;
using System.Windows.Forms;

namespace iis7setup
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
            // The form's Load handler checks IIS and starts W3SVC before the window appears.
            Application.Run(new IISSetup());
        }
    }
}
