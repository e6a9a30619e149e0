/*
 * Starts the application as a single instance, signs the user in if needed, then runs the
 * RecentConversions window.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Controllers;

namespace Zentatro
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {

            // The Global\ prefix makes the named mutex visible across sessions. WaitOne(0) returns
            // at once, and false means another instance holds it, so this one exits. The using
            // block keeps it held until Application.Run returns.
            using (Mutex appMutex = new Mutex(false, "Global\\Zentatro-8763ff1c-89e6-48cb-9f4e-d540108d571e"))
            {
                if (!appMutex.WaitOne(0, false)) return;
                if (!AuthenticationController.IsAuthenticated())
                {
                    // A failed sign-in ends the program before any window is shown.
                    if (!AuthenticationController.SignIn()) return;
                }
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new RecentConversions());
            }
        }
    }
}
