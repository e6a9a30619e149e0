/*
 * Shows a borderless, always-on-top 800x440 pop-up after a conversion, in one of two modes picked
 * by the constructor. The three-argument constructor shows the success image, the
 * remaining-conversions count and a clickable file name; clicking the name opens the stored path
 * in Explorer. The two-argument constructor shows the file name as plain text and picks one
 * full-size image by comparing the message with Messages constants. Labels and buttons are added
 * to Controls before the full-size images, so they stay in front of them. The form slides in on
 * load and out on closing, and both the upgrade and OCR help clicks fall back from the shell to
 * IExplore.exe and then to a message box.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Zentatro.Properties;
using Controllers;
namespace Zentatro
{
    public partial class PostConversionPopUp : Form
    {
        /// <summary>
        /// Set only by the three-argument constructor and null otherwise; read by
        /// labelFileName_Click.
        /// </summary>
        private string filePath;
        private string fileName;

        /// <summary>
        /// Each constructor calls this first because every control field is null until
        /// InitializeComponent creates it.
        /// </summary>
        public void PreConstruct()
        {
            InitializeComponent();
            TopMost = true;
        }

        public PostConversionPopUp(string fileName, string filePath, int conversionsLeft)
        {
            PreConstruct();
            // Success mode: the OCR, limit, queue and multi images and the OCR help icon all stay
            // hidden.
            pictureBoxConversionOver.Visible = true;
            labelConversionsLeft.Text = conversionsLeft.ToString();
            labelConversionsLeft.Visible = true;
            labelFileName.Text = fileName;
            labelFileName.Visible = true;
            this.fileName = fileName;
            this.filePath = filePath;
        }

        public PostConversionPopUp(string fileName,string message)
        {
            PreConstruct();
            labelFileNameNonClickable.Text = fileName;
            labelFileNameNonClickable.Visible = true;
            // A message that matches none of these constants leaves every full-size image hidden,
            // so only the file name, close and upgrade buttons appear.
            if (message == Messages.ConversionRequiresOCR)
            {
                // Only the OCR case also shows the help icon, which opens the OCR info link.
                pictureBoxOCR.Visible = true;
                pictureBoxOcrHelp.Visible = true;
            }
            else if (message == Messages.ConversionsLimitExceeded)
            {
                pictureBoxLimit.Visible = true;
            }
            else if (message == Messages.ConversionTimedout)
            {
                pictureBoxQueue.Visible = true;
            }
            else if (message == Messages.SimultaneousConversionsLimitExceeded)
            {   
                pictureBoxMulti.Visible = true;
            }
        }

        private void labelFileName_MouseEnter(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void labelFileName_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }

        private void labelFileName_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                // File.Exists returns false for a null or missing path, and nothing opens then;
                // any failure to start Explorer is swallowed, and the cursor is still reset
                // afterwards.
                if (System.IO.File.Exists(filePath))
                {
                    // A path such as C:\Out\my file.pdf becomes /select, "C:\Out\my file.pdf",
                    // which opens the folder with that file selected; the quotes keep a path with
                    // spaces as one argument.
                    string argument = @"/select, " + '"' + filePath + '"';
                    ProcessStartInfo processStartInfo = new ProcessStartInfo();
                    processStartInfo.Arguments = argument;
                    processStartInfo.WindowStyle = ProcessWindowStyle.Normal;
                    processStartInfo.FileName = @"explorer.exe";
                    Process.Start(processStartInfo);
                }
            }
            catch (Exception)
            {
                // ignored
            }
            Cursor = Cursors.Default;
        }

        private void pictureBoxUpgrade_MouseEnter(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void pictureBoxUpgrade_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }

        private void pictureBoxUpgrade_Click(object sender, EventArgs e)
        {
            try
            {
                // Dropping TopMost first lets the browser come to the front; it is not set back,
                // and the pop-up stays open.
                TopMost = false;
                Process.Start(SettingsController.GetUpgradeUrl(AuthenticationController.GetUserToken()));
            }
            catch (Exception)
            {
                try
                {
                    // Used when the shell cannot open the URL; if this also fails, the link shown
                    // to the user is built with a null token instead of the user's token.
                    Process.Start("IExplore.exe", SettingsController.GetUpgradeUrl(AuthenticationController.GetUserToken()));
                }
                catch (Exception)
                {
                    MessageBox.Show(@"Please copy this link in your browser: " + SettingsController.GetUpgradeUrl(null), @"Unable to start your browser");
                }
            }
        }

        private void pictureBoxClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void pictureBoxClose_MouseEnter(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void pictureBoxClose_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }

        protected override void OnLoad(EventArgs e)
        {
            // The flags are separate bits, so OR-ing them gives one mask: 0x20000 | 0x40000 | 0x2
            // = 0x60002, which is passed along with 100.
            const int Activate = 0x00020000;
            const int Slide = 0x00040000;
            const int SlideInHorNegative = 0x00000002;
            WinApi.AnimateWindow(Handle, 100, Slide | Activate | SlideInHorNegative);
            base.OnLoad(e);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {

            const int Activate = 0x00020000;
            const int Hide = 0x00010000;
            const int SlideOutHorPositive = 0x00000001;

            // This runs before base.OnClosing, so the slide-out plays before any Closing handlers
            // run, moving the opposite way to the slide-in (0x1 instead of 0x2).
            WinApi.AnimateWindow(Handle, 100, Activate | Hide | SlideOutHorPositive);

            base.OnClosing(e);
        }

        private void PostConversionPopUp_Shown(object sender, EventArgs e)
        {
            // Forces the form and its children to repaint as soon as the form is first shown.
            Refresh();
        }

        private void pictureBoxOcrHelp_MouseEnter(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void pictureBoxOcrHelp_MouseLeave(object sender, EventArgs e)
        {
            Cursor = Cursors.Default;
        }

        private void pictureBoxOcrHelp_Click(object sender, EventArgs e)
        {
            // Follows the same three-step fallback as the upgrade click, but with no token: the
            // shell, then IExplore.exe, then a message box showing the link.
            string url = SettingsController.GetOcrInfoLink(); 
            try
            {
                TopMost = false;
                Process.Start(url);
            }
            catch (Exception)
            {
                try
                {
                    Process.Start("IExplore.exe", SettingsController.GetOcrInfoLink());
                }
                catch (Exception)
                {
                    MessageBox.Show(@"Please copy this link in your browser: " +
                    SettingsController.GetOcrInfoLink(), @"Unable to start your browser");
                }
            }
        }
    }
}
