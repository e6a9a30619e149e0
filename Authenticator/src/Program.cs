using System;
using System.Windows.Forms;

namespace Authenticator
{
    static class Program
    {
        /// <summary>
        /// Started by AuthenticationController.SignIn, which waits for it to exit and then looks
        /// for the stored account.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new SignInForm());
        }
    }
}
