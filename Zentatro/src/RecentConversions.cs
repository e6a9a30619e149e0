/*
 * Runs a tray-resident window that follows file conversions through the stages kept by
 * ConversionsController and tells the user about each one through balloon tips, pop-up forms and a
 * three-column list. Three Windows Forms timers drive it: a 500 ms tick picks up newly queued
 * conversions, a slower tick starts a BackgroundWorker that polls ApiController for in-process
 * ones and downloads results, and a randomized tick shows upgrade suggestions to users without a
 * subscription. The worker's completion handler turns retrieved conversions into notifications and
 * moves them to the processed stage, which the list shows below active ones. Each balloon's click
 * action is one BalloonTipClicked handler, swapped before every tip.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Controllers;
using ListView = System.Windows.Forms.ListView;
using View = System.Windows.Forms.View;

namespace Zentatro
{
    public partial class RecentConversions : Form
    {

        /// <summary>
        /// Ticks start a background poll of in-process conversions; its interval is fixed once in
        /// the constructor from the subscription flag.
        /// </summary>
        private readonly Timer retrieveConversionsTimer;
        /// <summary>
        /// Ticks run RefreshNewConversions on the UI thread to pick up conversions that have just
        /// been queued for upload.
        /// </summary>
        private readonly Timer refreshNewConversionsTimer;
        /// <summary>
        /// Started only for users without a subscription; each tick draws a new interval for the
        /// next one.
        /// </summary>
        private readonly Timer upgradeSuggestionsTimer;
        /// <summary>
        /// Runs RetrieveConversions off the UI thread and RefreshRetrievedConversions when each
        /// pass ends; it is created after the timers start, which works because Forms timer ticks
        /// are only delivered by the message loop after the constructor returns.
        /// </summary>
        BackgroundWorker worker;
        /// <summary>
        /// Alias of conversionsUiList.Items taken in the constructor; ReloadConversionsList clears
        /// and refills the list through it.
        /// </summary>
        ListView.ListViewItemCollection items;
        /// <summary>
        /// Keyed by lower-case extensions with a leading dot, the same strings GetIcon returns, so
        /// a ListViewItem's image key picks its icon.
        /// </summary>
        ImageList imageList;
        /// <summary>
        /// Converted path of the most recently notified conversion, read only when a "SelectFile"
        /// balloon is clicked, so a click opens whichever result was notified last, not necessarily
        /// the balloon's own file.
        /// </summary>
        private String pathToPresent;
        private ContextMenu trayMenu;
        /// <summary>
        /// random is seeded from seed's first draw; all later random values in this class come from
        /// random.
        /// </summary>
        private Random seed, random;
        /// <summary>
        /// Read once in the constructor and never reassigned here, so intervals, menu items and
        /// demo counting keep the status the session started with.
        /// </summary>
        Boolean subscribed;

        /// <summary>
        /// Sets up the list, icons, timers, tray menu and worker, leaving the window hidden so the
        /// app lives in the notification area until the user opens it.
        /// </summary>
        public RecentConversions()
        {
            // Must run first: every step below uses controls created by the designer code.
            InitializeComponent();

            this.pathToPresent = null;

            // Kept before the list and timer setup so any positioning it does applies before the
            // window is first shown.
            StartingPosition();

            this.seed = new Random();
            // Seeding from another Random's draw gives random a seed chosen at run time rather
            // than a fixed one.
            this.random = new Random(this.seed.Next());

            // The subscription status decides the poll interval, whether upgrade suggestions run,
            // the tray menu entries and whether the demo-request cap applies.
            subscribed = AuthenticationController.IsSubscribed();
            
            // Initialize the ListView
            conversionsUiList.Columns.Add("File", conversionsUiList.Width / 3, HorizontalAlignment.Left);
            // Each column gets a third of the list width by integer division; with the designer
            // width of 573 that is 191 pixels each, and conversionsUiList_SizeChanged keeps the
            // same split on resize.
            conversionsUiList.Columns.Add("Location", conversionsUiList.Width / 3, HorizontalAlignment.Left);
            conversionsUiList.Columns.Add("Status", conversionsUiList.Width / 3, HorizontalAlignment.Center);
            // Kept so the load methods can add rows without going through conversionsUiList each
            // time.
            items = conversionsUiList.Items;
            conversionsUiList.View = View.Details;

            // Must precede the SmallImageList assignment and the first reload, since rows pick
            // their icon by key from this list.
            LoadImageList();
            conversionsUiList.SmallImageList = imageList;
            this.Controls.Add(conversionsUiList);

            // Fills the list from stored conversions before any timer tick, so entries from
            // earlier sessions appear right away.
            ReloadConversionsList();

            this.refreshNewConversionsTimer = new Timer();
            // Half a second keeps the delay between queuing a file and its "being processed"
            // balloon short.
            this.refreshNewConversionsTimer.Interval = 500;
            this.refreshNewConversionsTimer.Tick += RefreshNewConversions;
            this.refreshNewConversionsTimer.Start();

            this.retrieveConversionsTimer = new Timer();
            // For subscribers a poll is started every second; otherwise every 20 seconds; a tick
            // during a running poll is skipped by RetrieveConversionsOnTimer.
            this.retrieveConversionsTimer.Interval = subscribed ? 1000 : 20000; // Subscribed user recieves results faster...
            this.retrieveConversionsTimer.Tick += RetrieveConversionsOnTimer;
            this.retrieveConversionsTimer.Start();

            this.upgradeSuggestionsTimer = new Timer();
            // The first suggestion comes after a random delay as well, not right after start.
            this.upgradeSuggestionsTimer.Interval = UpgradeSuggestionsInterval();
            this.upgradeSuggestionsTimer.Tick += this.SuggestUpgrade;
            if (!subscribed)
            {
                this.upgradeSuggestionsTimer.Start();
            }
            
            // Hide on load
            this.Hide();
            // Minimized plus hidden keeps the window off screen and, with ShowInTaskbar false, off
            // the taskbar; the tray icon's click handlers bring it back.
            this.WindowState = FormWindowState.Minimized;

            // Routes the window's close button to hiding instead of ending the app.
            this.FormClosing += this.OnCloseForm;

            if (subscribed)
            {
                // Subscribers have no use for the upgrade link, so it is hidden for them.
                labelUpgradeAccount.Visible = false;
            }

            // Tray icon menu
            this.trayMenu = new ContextMenu();
            if (!subscribed)
            {
                // The upgrade entry is added only for non-subscribers, so the menu has five items
                // for them and four for subscribers.
                this.trayMenu.MenuItems.Add(new MenuItem("Upgrade your account", this.TrayUpgradeAccount));
            }
            this.trayMenu.MenuItems.Add(new MenuItem("Contact support", this.TrayContactSupport));
            this.trayMenu.MenuItems.Add(new MenuItem("Visit Zentatro.example", this.TrayVisitZentatro));
            this.trayMenu.MenuItems.Add(new MenuItem("Sign out", this.TraySignOut));
            this.trayMenu.MenuItems.Add(new MenuItem("Exit", this.TrayExit));
            // Right-clicking the tray icon opens this menu; left or right clicks also run
            // ZentatroNotifyIcon_MouseClick, which shows the window.
            this.ZentatroNotifyIcon.ContextMenu = this.trayMenu;
            this.ZentatroNotifyIcon.Visible = true;            

            // Background worker used for conversion retrieval
            this.worker = new BackgroundWorker();
            // No progress or cancellation is used; a pass always runs to the end of its id list or
            // to the first uncaught exception.
            this.worker.WorkerReportsProgress = false;
            this.worker.WorkerSupportsCancellation = false;
            // Background worker threads
            this.worker.DoWork += RetrieveConversions;
            // BackgroundWorker raises RunWorkerCompleted on the context RunWorkerAsync was called
            // from, here a Forms timer tick on the UI thread, so RefreshRetrievedConversions may
            // touch controls directly.
            this.worker.RunWorkerCompleted += RefreshRetrievedConversions;
        }

        private void StartingPosition()
        {
        }

        /// <summary>
        /// Returns milliseconds; Next(0, 40) yields 0 to 39, so results run from 40 minutes
        /// (2,400,000 ms) to 79 minutes (4,740,000 ms); a draw of 15 gives 55 × 60,000 = 3,300,000
        /// ms.
        /// </summary>
        private int UpgradeSuggestionsInterval()
        {
            return (40 + this.random.Next(0, 40)) * 1000 * 60; // Between 40 and 80 minutes
        }

        /// <summary>
        /// Picks one of the fixed suggestion texts at random for the upgrade balloon.
        /// </summary>
        private String RandomSuggestion()
        {
            // The upper bound is exclusive, so rand is 0 to 13 and each value selects one branch
            // below.
            int rand = this.random.Next(0, 14);
            if (rand == 0)
            {
                return "Did you know that Zentatro premium users can convert scanned PDF files? Click here to see a full list of premium benefits.";
            }
            else if (rand == 1)
            {
                return "Enable the conversion of scanned PDFs by upgrading to a Zentatro premium account. Click here to learn more.";
            }
            else if (rand == 2)
            {
                return "Our premium OCR conversion technology is one of the best in the industry. Check our other premium benefits here.";
            }
            else if (rand == 3)
            {
                return "Unlock scanned PDFs by upgrading to a Zentatro premium account. Click here to see a full list of benefits.";
            }
            else if (rand == 4)
            {
                return "Zentatro premium users have priority when converting files. Click here to upgrade and get faster conversions.";
            }
            else if (rand == 5)
            {
                return "Free users can convert only one document at a time. Upgrade to a Zentatro premium account to remove these limits.";
            }
            else if (rand == 6)
            {
                return "Enable simultaneous conversions by upgrading to a Zentatro premium account. Click here to learn more.";
            }
            else if (rand == 7)
            {
                return "In a hurry? Upgrade to a Zentatro premium account to convert files faster and unlock the ability to convert more than one file simultaneously."; 
            }
            else if (rand == 8)
            {
                return "Convert multiple files simultaneously by upgrading to a Zentatro premium account. Get more info here.";
            }
            else if (rand == 9)
            {
                return "Remove conversion limits by subscribing to one of Zentatro’ premium plans. Learn more here.";
            }
            else if (rand == 10)
            {
                return "Get a lifetime Zentatro license and never worry about document conversion again. Click here to upgrade.";
            }
            else if (rand == 11)
            {
                return "Get unlimited monthly conversions by subscribing to one of our premium plans. Click here to upgrade.";
            }
            else if (rand == 12)
            {
                return "Upgrading to a Zentatro premium account will give you faster and higher quality conversions without limits. Learn more about our premium benefits here.";
            }
            else if (rand == 13)
            {
                return "Did you know that Zentatro premium users get 10GB of online storage instead of only 2GB? Click here to see what else you can get as a premium user.";
            }
            return "In a hurry? Upgrade to a Zentatro premium account to convert files faster and unlock the ability to convert more than one file simultaneously.";            
        }

        /// <summary>
        /// Upgrade-timer tick: shows a random suggestion whose click opens the upgrade page, then
        /// schedules the next one.
        /// </summary>
        private void SuggestUpgrade(Object sender, EventArgs e)
        {
            this.ZentatroNotifyIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // Removing every action handler first leaves exactly one attached after the next line;
            // removing a delegate that is not attached does nothing, and a fresh delegate matches
            // an attached one because delegate equality compares target and method.
            ZentatroNotifyIcon.BalloonTipClicked -= new System.EventHandler(this.BallonAction_PresentWindow);
            ZentatroNotifyIcon.BalloonTipClicked -= new System.EventHandler(this.BallonAction_SelectFile);
            ZentatroNotifyIcon.BalloonTipClicked -= new System.EventHandler(this.BallonAction_SignIn);
            ZentatroNotifyIcon.BalloonTipClicked -= new System.EventHandler(this.BallonAction_ContactSupport);
            ZentatroNotifyIcon.BalloonTipClicked -= new System.EventHandler(this.BallonAction_UpgradeAccount);
            ZentatroNotifyIcon.BalloonTipClicked += new System.EventHandler(this.BallonAction_UpgradeAccount);
            // No title is set, so the balloon shows only the suggestion text.
            this.ZentatroNotifyIcon.BalloonTipTitle = null;
            this.ZentatroNotifyIcon.BalloonTipText = this.RandomSuggestion();
            try
            {
                // The timeout is 9,000 to 14,999 ms since the upper bound is exclusive; a failure
                // to show the balloon is swallowed so the timer keeps running.
                this.ZentatroNotifyIcon.ShowBalloonTip(random.Next(9000, 15000));
            }
            catch (Exception)
            {

            }
            // Drawing a new interval on every tick makes the gap between suggestions vary from one
            // to the next.
            this.upgradeSuggestionsTimer.Interval = this.UpgradeSuggestionsInterval();
        }

        /// <summary>
        /// Tray menu action: hides the window and opens the home page, with fallbacks when the
        /// default handler cannot start.
        /// </summary>
        private void TrayVisitZentatro(Object sender, EventArgs e)
        {
            this.Hide();
            this.WindowState = FormWindowState.Minimized;
            try
            {
                // The first attempt passes the user token to the URL builder; both fallbacks below
                // use the URL built with a null token.
                Process.Start(SettingsController.GetHomePageUrl(AuthenticationController.GetUserToken()));
            }
            catch (Exception)
            {
                try
                {
                    // Second attempt names a browser executable explicitly and passes the URL as
                    // its argument.
                    Process.Start("IExplore.exe", SettingsController.GetHomePageUrl(null));
                }
                catch (Exception)
                {
                    // Last resort: shows the token-less URL so the user can open it by hand.
                    MessageBox.Show("Please copy this link in your browser: " + SettingsController.GetHomePageUrl(null), "Unable to start your browser");
                }
            }
        }

        /// <summary>
        /// Tray menu action: ends the app, asking first only when conversions are still active.
        /// </summary>
        private void TrayExit(Object sender, EventArgs e)
        {
            // A null result is treated like having nothing to wait for and exits at once.
            var activeConversions = ConversionsController.GetActiveConversions();
            if (activeConversions == null)
            {
                Application.Exit();
                return;
            }
            // With at least one active conversion the user is asked; answering No leaves the app
            // running with the window as it was.
            if (activeConversions.Count > 0)
            {
                try{
                    DialogResult dialogResult = MessageBox.Show("This app consumes little of your computer power. If you exit now you won't be able to recieve currently converting files. Are you sure want to exit?", "Exit Zentatro app?", MessageBoxButtons.YesNo);
                    if (dialogResult == DialogResult.Yes)
                    {
                        Application.Exit();
                    }
                }
                catch (Exception)
                {
                    // If the question itself cannot be shown the app exits anyway.
                    Application.Exit();
                 }

            }
            else
            {
                Application.Exit();
            }
        }

        /// <summary>
        /// Tray menu action: signs the user out and ends the app, with the same confirmation rule
        /// as TrayExit.
        /// </summary>
        private void TraySignOut(Object sender, EventArgs e)
        {
            var activeConversions = ConversionsController.GetActiveConversions();
            if (activeConversions == null)
            {
                // Disabling the form and showing a wait cursor blocks input while SignOut runs on
                // the UI thread.
                this.Enabled = false;
                Cursor.Current = Cursors.WaitCursor;
                AuthenticationController.SignOut();
                Cursor.Current = Cursors.Default;
                Application.Exit();
                return;
            }
            if (activeConversions.Count > 0)
            {
                try
                {
                    DialogResult dialogResult = MessageBox.Show("If you sign out now you won't be able to recieve currently converting files. Are you sure want to sign out?", "Sign out from Zentatro?", MessageBoxButtons.YesNo);
                    if (dialogResult == DialogResult.Yes)
                    {
                        this.Enabled = false;
                        Cursor.Current = Cursors.WaitCursor;
                        AuthenticationController.SignOut();
                        Cursor.Current = Cursors.Default;
                        Application.Exit();
                    }
                    else
                    {
                        // Declining hides the window again and keeps the session.
                        this.Hide();
                        this.WindowState = FormWindowState.Minimized;
                    }
                }
                catch (Exception)
                {
                    // If the confirmation fails, sign-out and exit still happen, without the
                    // disabled form or wait cursor.
                    AuthenticationController.SignOut();
                    Application.Exit();
                }
            }
            else
            {
                this.Enabled = false;
                Cursor.Current = Cursors.WaitCursor;
                AuthenticationController.SignOut();
                Cursor.Current = Cursors.Default;
                Application.Exit();
            }
        }

        /// <summary>
        /// Tray menu action: hides the window and opens the upgrade page; both launch attempts pass
        /// the user token, only the message box shows the token-less URL.
        /// </summary>
        private void TrayUpgradeAccount(Object sender, EventArgs e)
        {
            this.Hide();
            this.WindowState = FormWindowState.Minimized;
            try
            {
                Process.Start(SettingsController.GetUpgradeUrl(AuthenticationController.GetUserToken()));
            }
            catch (Exception)
            {
                try
                {
                    Process.Start("IExplore.exe", SettingsController.GetUpgradeUrl(AuthenticationController.GetUserToken()));
                }
                catch (Exception)
                {
                    MessageBox.Show("Please copy this link in your browser: " + SettingsController.GetUpgradeUrl(null), "Unable to start your browser");
                }
            }
        }

        /// <summary>
        /// Tray menu action: hides the window and opens the support page, falling back to an
        /// explicit browser launch and then to a message naming the support address.
        /// </summary>
        private void TrayContactSupport(Object sender, EventArgs e)
        {
            this.Hide();
            this.WindowState = FormWindowState.Minimized;
            try
            {
                Process.Start(SettingsController.GetSupportUrl(AuthenticationController.GetUserToken()));
            }
            catch (Exception)
            {
                try
                {
                    Process.Start("IExplore.exe", SettingsController.GetSupportUrl(null));
                }
                catch (Exception)
                {
                    MessageBox.Show("Please email to support@zentatro.example", "Unable to start your email");
                }
            }
        }

        /// <summary>
        /// Only closes started by the user are cancelled and turned into hiding; Application.Exit
        /// reports a different CloseReason, which is why TrayExit and TraySignOut can still close
        /// the form.
        /// </summary>
        private void OnCloseForm(System.Object sender, FormClosingEventArgs e)
        {
            // Minimize on close
            if (e.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
            {
                this.Hide();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Fills imageList with one picture per supported extension from the Resources folder under
        /// the application path; if any file fails to load, the images added before it stay and the
        /// rest are skipped silently.
        /// </summary>
        private void LoadImageList()
        {
            try
            {
                // Created inside the try, so imageList is set even when a later image fails to
                // load.
                imageList = new ImageList();
                imageList.Images.Add(".bmp", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\bmp.png")));
                imageList.Images.Add(".doc", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\doc.png")));
                imageList.Images.Add(".docx", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\docx.png")));
                imageList.Images.Add(".dwg", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\dwg.png")));
                imageList.Images.Add(".dxf", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\dxf.png")));
                imageList.Images.Add(".gif", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\gif.png")));
                imageList.Images.Add(".html", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\html.png")));
                imageList.Images.Add(".jpeg", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\jpeg.png")));
                imageList.Images.Add(".jpg", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\jpg.png")));
                imageList.Images.Add(".odp", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\odp.png")));
                imageList.Images.Add(".ods", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\ods.png")));
                imageList.Images.Add(".odt", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\odt.png")));
                imageList.Images.Add(".pdf", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\pdf.png")));
                imageList.Images.Add(".png", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\png.png")));
                imageList.Images.Add(".ppt", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\ppt.png")));
                imageList.Images.Add(".pptx", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\pptx.png")));
                imageList.Images.Add(".pub", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\pub.png")));
                imageList.Images.Add(".tif", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\tif.png")));
                imageList.Images.Add(".tiff", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\tiff.png")));
                imageList.Images.Add(".txt", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\txt.png")));
                imageList.Images.Add(".xls", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\xls.png")));
                imageList.Images.Add(".xlsx", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\xlsx.png")));
                imageList.Images.Add(".xps", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\xps.png")));
                imageList.Images.Add(".zip", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\zip.png")));
                // ".any" is the fallback key GetIcon returns for every other extension, so it must
                // be present for those rows to show an icon.
                imageList.Images.Add(".any", Image.FromFile(System.IO.Path.Combine(SettingsController.GetCurrentPath(), "Resources\\any.png")));
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Maps an extension to an image key: it returns the extension itself when it has its own
        /// icon and ".any" otherwise.
        /// </summary>
        private String GetIcon(String extension)
        {
            // The comparison is exact and case-sensitive, so callers lower-case first;
            // "REPORT.PDF" gives ".PDF", lower-cased to ".pdf", which matches, while ".rtf" or an
            // empty extension gives ".any".
            if (
            extension == ".bmp"
            || extension == ".doc"
            || extension == ".docx"
            || extension == ".dwg"
            || extension == ".dxf"
            || extension == ".gif"
            || extension == ".html"
            || extension == ".jpeg"
            || extension == ".jpg"
            || extension == ".odp"
            || extension == ".ods"
            || extension == ".odt"
            || extension == ".pdf"
            || extension == ".png"
            || extension == ".ppt"
            || extension == ".pptx"
            || extension == ".pub"
            || extension == ".tif"
            || extension == ".tiff"
            || extension == ".txt"
            || extension == ".xls"
            || extension == ".xlsx"
            || extension == ".xps"
            || extension == ".zip"
            )
            {
                return extension;
            }
            return ".any";
        }

        /// <summary>
        /// Starts one background poll per tick unless the previous one is still running.
        /// </summary>
        private void RetrieveConversionsOnTimer(Object sender, System.EventArgs e)
        {
            try
            {
                // RunWorkerAsync throws when the worker is busy, so this check turns a slow poll
                // into skipped ticks instead of exceptions.
                if (!this.worker.IsBusy)
                {
                    this.worker.RunWorkerAsync();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Runs on the worker thread: for each in-process conversion it asks the server for its
        /// status and, once the status is final, records the outcome and deletes the server-side
        /// copy. It never touches controls; RefreshRetrievedConversions handles the UI afterwards.
        /// </summary>
        private void RetrieveConversions(object sender, DoWorkEventArgs e)
        {
            var conversionsIds = ConversionsController.GetConversions(ConversionsController.StageInProcess);
            if (conversionsIds == null)
                return;
            foreach (var conversionId in conversionsIds)
            {
                // The Loaded* properties describe only the last successful LoadConversion, so
                // every read of them must follow its own load. A failed load skips only this id;
                // it is tried again on the next timer tick.
                if (!ConversionsController.LoadConversion(conversionId))
                    continue;
                // Entries of type "2UPLOAD" are not polled for conversion status here.
                if (ConversionsController.LoadedConversionType == "2UPLOAD")
                    continue;

                // This call is outside the try, so a throw here ends the whole pass;
                // BackgroundWorker passes it to RunWorkerCompleted as e.Error and the remaining
                // ids wait for the next tick.
                var conversionRequestResponse = ApiController.GetConversionStatus(AuthenticationController.GetUserToken(), conversionId, ConversionsController.LoadedConversionType);
                try
                {
                    if (conversionRequestResponse.message == Messages.OK)
                    {
                        // Started and not-started statuses leave the entry in the in-process
                        // stage, so it is polled again on a later tick.
                        if (conversionRequestResponse.value.conversionStatus != Messages.ConversionStarted && conversionRequestResponse.value.conversionStatus != Messages.ConversionNotStarted)
                        {
                            if (conversionRequestResponse.value.conversionStatus == Messages.ConversionSucceeded)
                            {
                                // The result goes next to the original with the server's extension
                                // appended after a dot: "C:\Docs\report.pdf" with extension "docx"
                                // asks for "C:\Docs\report.docx", and GetPathWithNextAvailableName
                                // may return another free name.
                                var newPath = SettingsController.GetPathWithNextAvailableName(Path.Combine(Path.GetDirectoryName(ConversionsController.LoadedOriginalPath), Path.GetFileNameWithoutExtension(ConversionsController.LoadedOriginalPath) + "." + conversionRequestResponse.value.extension));
                                // The download is keyed by the id the server returned in the
                                // status, not by the local conversion id.
                                var fileDownloadResponse = ApiController.DownloadFile(AuthenticationController.GetUserToken(), conversionRequestResponse.value.id, newPath);
                                if (fileDownloadResponse.message == Messages.OK)
                                {
                                    // The stored path is the name actually used, which
                                    // LoadProcessedConversions and the SelectFile balloon later
                                    // show and open.
                                    ConversionsController.MarkConversionAsRetrieved(conversionId, Messages.ConversionSucceeded, newPath);
                                }
                                else
                                {
                                    // A failed download is recorded as a local error, with the
                                    // result path built from the original name rather than the
                                    // name-adjusted one.
                                    ConversionsController.MarkConversionAsRetrieved(conversionId, Messages.LocalApplicationError, Path.Combine(Path.GetDirectoryName(ConversionsController.LoadedOriginalPath), Path.GetFileNameWithoutExtension(ConversionsController.LoadedOriginalPath) + "." + conversionRequestResponse.value.extension));                                    
                                }
                            }
                            else
                            {
                                // Any other final status, such as a failure or a limit, is stored
                                // as the message with no result path.
                                ConversionsController.MarkConversionAsRetrieved(conversionId, conversionRequestResponse.value.conversionStatus);
                            }
                            // Runs for every final status after the local record is updated, using
                            // the local conversion id.
                            ApiController.DeleteFile(AuthenticationController.GetUserToken(), conversionId);
                        }
                    }
                    else if(conversionRequestResponse.message == Messages.InvalidParametars)
                    {
                        // Unable to check conversion: conversion id not found
                        ConversionsController.MarkConversionAsRetrieved(conversionId, Messages.InvalidParametars);
                    }
                }
                catch (Exception)
                {
                    // Unknown network error...
                }
            }
        }

        /// <summary>
        /// UI-thread tick: each newly queued conversion gets one balloon or pop-up, counts against
        /// the demo cap when applicable, and is moved on so the next tick does not see it again.
        /// </summary>
        private void RefreshNewConversions(Object sender, System.EventArgs e)
        {
            var conversionsIds = ConversionsController.GetConversions(ConversionsController.StageUploading);
            if (conversionsIds == null)
                return;
            foreach (var conversionId in conversionsIds)
            {
                try
                {
                    if (!ConversionsController.LoadConversion(conversionId))
                        continue;

                    if (ConversionsController.LoadedConversionType == "2UPLOAD")
                    {
                        // Uploads get their own wording and no demo counting; a click shows the
                        // window.
                        this.FireBalloon(
                            "PresentWindow",
                            "\"" + SettingsController.GetTruncatedName(Path.GetFileName(ConversionsController.LoadedOriginalPath), 30) + "\" is being uploaded.",
                            "You will be notified when the file is uploaded to your Zentatro storage.",
                            7
                        );
                    }
                    else
                    {
                        // The demo count only grows while it is at or below the maximum. For free
                        // users it is incremented once per new conversion, up to one past that cap.
                        if (!this.subscribed && ConversionsController.DemoConversionRequestsCount() <= SettingsController.GetMaxDemoConversionRequestsCount())
                        {
                            // With a cap of 3, stored counts 0 to 3 are raised to 1 to 4 here, and
                            // a count already at 4 stays 4.
                            ConversionsController.DemoConversionRequested();
                        }
                        // Re-read after the increment: counts raised to 1, 2 or 3 still get the
                        // balloon, while 4 means the cap was passed and the pre-conversion pop-up
                        // is shown instead.
                        if (this.subscribed || ConversionsController.DemoConversionRequestsCount() <= SettingsController.GetMaxDemoConversionRequestsCount())
                        {
                            this.FireBalloon(
                                "PresentWindow",
                                "\"" + SettingsController.GetTruncatedName(Path.GetFileName(ConversionsController.LoadedOriginalPath), 30) + "\" is being processed.",
                                "The result will be downloaded to the same location soon.",
                                7
                            );
                        }
                        else
                        {
                            // Shown modeless and activated so it comes to the front while the form
                            // stays hidden.
                            PreConversionPopUp preConversionPopUp = new PreConversionPopUp();
                            preConversionPopUp.Show();
                            preConversionPopUp.Activate();
                        }
                    }

                    // Marking comes after the notification, so an exception before this line
                    // leaves the entry in the uploading stage and it is handled again on the next
                    // tick.
                    ConversionsController.MarkConversionAsToProcess(conversionId);

                    // LoadedConversionType still holds this entry's type here, because nothing
                    // since its LoadConversion has loaded another one; the reload itself loads
                    // others.
                    if (ConversionsController.LoadedConversionType != "2UPLOAD")
                        ReloadConversionsList();

                }
                catch (Exception)
                {
                    // Continue...
                }
            }
        }

        /// <summary>
        /// UI-thread handler for the end of each worker pass, run even when the pass threw: it
        /// notifies the user about each retrieved conversion and moves it to the processed stage.
        /// </summary>
        private void RefreshRetrievedConversions(object sender, RunWorkerCompletedEventArgs e)
        {            
            var conversionsIds = ConversionsController.GetConversions(ConversionsController.StageRetrieved);
            if (conversionsIds == null)
                return;
            foreach (var conversionId in conversionsIds)
            {
                try
                {
                    if (!ConversionsController.LoadConversion(conversionId))
                        continue;

                    // Marked before any notification, so an exception while notifying leaves it
                    // processed and the user is not notified twice.
                    ConversionsController.MarkConversionAsProcessed(conversionId);

                    // On success the result's own name is shown; for any other outcome the
                    // original name is used.
                    String fileName = (ConversionsController.LoadedMessage == Messages.ConversionSucceeded)
                        ? Path.GetFileName(ConversionsController.LoadedConvertedPath) :
                        Path.GetFileName(ConversionsController.LoadedOriginalPath);

                    // Uploads get upload-specific wording and are left out of the list, so no
                    // reload follows.
                    if (ConversionsController.LoadedConversionType == "2UPLOAD")
                    {
                        this.NotifyUserAboutUpload(fileName, ConversionsController.LoadedMessage);
                        continue;
                    }

                    // Set before notifying because a "SelectFile" balloon reads it only when
                    // clicked.
                    this.pathToPresent = ConversionsController.LoadedConvertedPath;
                    // Uses the same cap test as RefreshNewConversions; users over the cap get a
                    // PostConversionPopUp for the four statuses below and a normal balloon for all
                    // others.
                    if (subscribed || ConversionsController.DemoConversionRequestsCount() <= SettingsController.GetMaxDemoConversionRequestsCount())
                    {
                        NotifyUser(
                            fileName,
                            ConversionsController.LoadedMessage
                        );
                    }
                    else if (ConversionsController.LoadedMessage == Messages.ConversionSucceeded)
                    {
                        // The success pop-up also receives the result path and the remaining
                        // conversion count from AuthenticationController.
                        PostConversionPopUp postConversionPopUp = new PostConversionPopUp(fileName, this.pathToPresent, AuthenticationController.GetRemainingConversionsCount());
                        postConversionPopUp.Show();
                    }
                    else if (ConversionsController.LoadedMessage == Messages.ConversionRequiresOCR)
                    {
                        PostConversionPopUp postConversionPopUp = new PostConversionPopUp(fileName, Messages.ConversionRequiresOCR);
                        postConversionPopUp.Show();
                    }
                    else if (ConversionsController.LoadedMessage == Messages.ConversionTimedout)
                    {
                        PostConversionPopUp postConversionPopUp = new PostConversionPopUp(fileName, Messages.ConversionTimedout);
                        postConversionPopUp.Show();
                    }
                    else if (ConversionsController.LoadedMessage == Messages.ConversionsLimitExceeded)
                    {
                        PostConversionPopUp postConversionPopUp = new PostConversionPopUp(fileName, Messages.ConversionsLimitExceeded);
                        postConversionPopUp.Show();
                    }
                    else if (ConversionsController.LoadedMessage == Messages.SimultaneousConversionsLimitExceeded)
                    {
                        PostConversionPopUp postConversionPopUp = new PostConversionPopUp(fileName, Messages.SimultaneousConversionsLimitExceeded);
                        postConversionPopUp.Show();
                    }
                    else
                    {
                        NotifyUser(
                            fileName,
                            ConversionsController.LoadedMessage
                        );
                    }
                    // Inside the try, so an entry whose notification throws skips the reload; the
                    // next entry or pass refreshes the list.
                    ReloadConversionsList();
                }
                catch (Exception)
                {
                    // Continue...
                }
            }
        }

        /// <summary>
        /// Adds one row for each processed conversion that is not an upload, with file name,
        /// original folder and a status text from GenerateStatus.
        /// </summary>
        private void LoadProcessedConversions()
        {
            var conversionsIds = ConversionsController.GetConversions(ConversionsController.StageProcessed);
            if (conversionsIds == null)
                return;
            foreach (var conversionId in conversionsIds)
            {
                try
                {
                    if (!ConversionsController.LoadConversion(conversionId))
                        continue;
                    
                    if (ConversionsController.LoadedConversionType == "2UPLOAD")
                        continue;

                    // A successful row shows the result's name, others the original's; the
                    // Location column is always the original's folder, and the double-click and
                    // Enter handlers combine the two to find the file.
                    var fileName = ConversionsController.LoadedMessage == Messages.ConversionSucceeded ? Path.GetFileName(ConversionsController.LoadedConvertedPath) : Path.GetFileName(ConversionsController.LoadedOriginalPath);
                    var location = Path.GetDirectoryName(ConversionsController.LoadedOriginalPath);
                    var status = GenerateStatus(ConversionsController.LoadedMessage);
                    // The image key comes from the lower-cased extension of the shown name, so a
                    // converted row gets the icon of its result type.
                    var lvi = new ListViewItem(fileName, GetIcon(Path.GetExtension(fileName).ToLower()));
                    lvi.SubItems.Add(location);
                    lvi.SubItems.Add(status);
                    items.Add(lvi);
                }
                catch (Exception)
                {
                    // Continue...
                }
            }
        }

        /// <summary>
        /// Adds one row for each active conversion that is not an upload, always showing "In
        /// progress" whatever message is stored for it.
        /// </summary>
        private void LoadProcessingConversions()
        {
            var conversionsIds = ConversionsController.GetActiveConversions();
            if (conversionsIds == null)
                return;
            foreach (var conversionId in conversionsIds)
            {
                try
                {
                    if (!ConversionsController.LoadConversion(conversionId))
                        continue;

                    if (ConversionsController.LoadedConversionType == "2UPLOAD")
                        continue;
                    
                    // Active rows show the original file, since no result exists yet.
                    var fileName = Path.GetFileName(ConversionsController.LoadedOriginalPath);
                    var location = Path.GetDirectoryName(ConversionsController.LoadedOriginalPath);
                    var status = GenerateStatus(Messages.ConversionStarted);
                    var lvi = new ListViewItem(fileName, GetIcon(Path.GetExtension(fileName).ToLower()));
                    lvi.SubItems.Add(location);
                    lvi.SubItems.Add(status);
                    items.Add(lvi);
                }
                catch (Exception)
                {
                    // Continue...
                }
            }
        }

        /// <summary>
        /// Rebuilds the list from stored state: active rows first, then processed ones, so
        /// in-progress entries sit at the top.
        /// </summary>
        private void ReloadConversionsList()
        {
            try
            {
                // Clearing first keeps rows from being duplicated; an exception after this point
                // leaves a partly filled list until the next reload.
                this.items.Clear();
                this.LoadProcessingConversions();
                this.LoadProcessedConversions();
            }
            catch (Exception)
            {
                
            }

        }

        /// <summary>
        /// Turns a stored message into the text shown in the Status column.
        /// </summary>
        private String GenerateStatus(String message)
        {
            if (message == Messages.ConversionStarted)
                return "In progress";
            if (message == Messages.ConversionSucceeded)
                return "Converted";
            if (message == Messages.ConversionFailed)
                return "Failed";
            if (message == Messages.ConversionRequiresOCR)
                return "Subscription required to convert scanned documents";
            if (message == Messages.ConversionRejectedServerIsTooBusy)
                return "Server was too busy to convert the file";
            if (message == Messages.ConversionTimedout)
                return "Conversions is timed out";
            if (message == Messages.LocalApplicationError)
                return "Error occured";
            if (message == Messages.FileSizeLimitExceeded)
                return "The file is too large";
            if (message == Messages.ConversionsLimitExceeded)
                return "Weekly conversions limit exceeded";
            if (message == Messages.SimultaneousConversionsLimitExceeded)
                return "Subscription required for simultaneous conversions";
            // Any message not listed above, including null, shows as "Unknown".
            return "Unknown";

        }

        /// <summary>
        /// Chooses a click action, title and detail for a finished conversion and shows them in a
        /// 15-second balloon; file names are shortened to 30 characters through GetTruncatedName.
        /// </summary>
        private void NotifyUser(String fileName, String message)
        {
            // "PresentWindow" is the default action, so every branch that does not set one shows
            // the window on click.
            String action = "PresentWindow";
            String title = "";
            String detail = "";
            if (message == Messages.ConversionSucceeded)
            {
                // The click opens the folder with the result selected, using pathToPresent as set
                // by the caller.
                action = "SelectFile";
                title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" is converted.";
                detail = "Click here to view the result";
            }
            else if (message == Messages.ConversionFailed)
            {
                // Subscribers are sent to support on a failed conversion; others only get the
                // window.
                if (subscribed){
                    action = "ContactSupport";
                }else{
                    action = "PresentWindow";
                }
                title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" conversion has failed.";
                if (subscribed){
                    detail = "We are sorry for the inconvenience. Please click here to contact support.";
                }else{
                    detail = "We are sorry for the inconvenience. Perhaps your file is copy-protected or encrypted?";
                }
            }
            else if (message == Messages.ConversionRequiresOCR)
	        {
                action = "UpgradeAccount";
                title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" is scanned document.";
                detail = "The conversion of scanned documents is for Zentatro premium users only. Click here to see our pricing.";
            }
            else if (message == Messages.ConversionRejectedServerIsTooBusy)
            {
                action = "UpgradeAccount";
                title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" cannot be converted right now.";
                detail = "Our servers are too busy at the moment to convert your file. Click here to upgrade your Zentatro account to receive high priority conversions.";
            }
            else if (message == Messages.ServerIsBusy)
            {
                action = "UpgradeAccount";
                title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" cannot be converted right now.";
                detail = "Our servers are to busy at the moment. Click here to upgrade your account to get high priority conversions.";
            }
            else if (message == Messages.ConversionTimedout)
            {
                action = "UpgradeAccount";
                title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" is taking too long to convert.";
                detail = "Click here to upgrade your Zentatro account to be able to convert files that takes longer to convert.";
            }
            else if (message == Messages.FileSizeLimitExceeded)
            {
                action = "PresentWindow";
                title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" is too large";
                // No detail text: the title alone says the file is too large.
                detail = "";
            }
            else if(message == Messages.AvailableSpaceExcedeed)
            {
                action = "UpgradeAccount";
                title = "You cannot convert \"" + SettingsController.GetTruncatedName(fileName, 30) + "\" right now.";
                detail = "You don't have enough Zentatro storage to temporarily store this file for conversion. Click here to upgrade your Zentatro account and get more storage or delete some of your files.";                
            }
            else if (message == Messages.ConversionsLimitExceeded)
            {
                action = "UpgradeAccount";
                title = "You cannot convert \"" + SettingsController.GetTruncatedName(fileName, 30) + "\" right now.";
                detail = "You have reached your weekly conversion limit. Click here to upgrade your Zentatro account to get unlimited conversions or increase your limit by referring Zentatro to your friends.";
            }
            else if (message == Messages.SimultaneousConversionsLimitExceeded)
            {
                action = "UpgradeAccount";
                title = "You cannot convert \"" + SettingsController.GetTruncatedName(fileName, 30) + "\" right now.";
                detail = "You have a conversion already running. Click here to upgrade your Zentatro account and receive simultaneous conversions option.";
            }
            else if (message == Messages.LocalApplicationError)
            {
                action = "PresentWindow";
                title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" cannot be converted right now.";
                detail = "Please check your intenet connection or if the file location is writtable.";
            }
            else if (message == Messages.InternalServerError)
            {
                action = "PresentWindow";
                title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" cannot be converted right now.";
                detail = "An internal server error has occurred. Please try again.";
            }
            else if(message == Messages.InvalidUserToken)
            {
                // Clicking signs the user out and in again through BallonAction_SignIn.
                action = "SignIn";
                title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" cannot be converted right now.";
                detail = "You must sign in first. Click here to sign in.";
            }
            else
            {
                // Every message not matched above ends here with a generic error text.
                action = "PresentWindow";
                title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" cannot be converted right now.";
                detail = "An unknown error has occurred. Please try again.";
            }

            try
            {
                FireBalloon(action, title, detail, 15);
            }
            catch(Exception)
            {
                // Continue...
            }           
        }

        /// <summary>
        /// Shows a 15-second balloon with the outcome of an upload; most cases have no click
        /// action.
        /// </summary>
        private void NotifyUserAboutUpload(String fileName, String message)
        {
            // FireBalloon matches no handler for "NoAction", so clicking such a balloon does
            // nothing.
            String action = "NoAction";
            String title = "";
            String detail = "";
            if (message == Messages.OK)
            {
                title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" is uploaded.";
                detail = "You can access your files anytime on Zentatro.example";
            }
            else if (message == Messages.AvailableSpaceExcedeed)
            {
                // Only users without a subscription are offered an upgrade when storage runs out.
                if (subscribed)
                {
                    title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" can't be uploaded.";
                    detail = "You don't have enough free space on your Zentatro account.";
                }
                else
                {
                    action = "UpgradeAccount";
                    title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" can't be uploaded.";
                    detail = "You don't have enough free space on your Zentatro account. Click here to upgrade your account and recieve more space.";
                }
            }
            else if (message == Messages.FileSizeLimitExceeded)
            {
                title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" can't be uploaded.";
                detail = "The file is too large.";
            }
            else if (message == Messages.UnsupportedFileExtension)
            {
                title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" can't be uploaded.";
                detail = "This file type can't be hosted on Zentatro storage.";
            }
            else
            {
                title = "\"" + SettingsController.GetTruncatedName(fileName, 30) + "\" can't be uploaded.";
                detail = "Please try again later.";
            }

            try
            {
                FireBalloon(action, title, detail, 15);
            }
            catch(Exception)
            {
                // Continue...
            }
        }

        /// <summary>
        /// Minimizing hides the window completely; with ShowInTaskbar false it can then be reopened
        /// only from the tray icon.
        /// </summary>
        private void RecentConversions_Resize(object sender, EventArgs e)
        {
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.Hide();
            }
        }

        private void RecentConversions_Load(Object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Opens a File Explorer window with the given file selected, or shows a "file not found"
        /// balloon when it is missing.
        /// </summary>
        private void PresentFolderAndSelect(String path)
        {
            try
            {
                    // File.Exists returns false for null or empty paths, so an unset pathToPresent
                    // also leads to the balloon.
                    if (File.Exists(path))
                    {
                        // Quoting keeps paths with spaces intact: "C:\My Docs\a.docx" becomes
                        // /select, "C:\My Docs\a.docx" for explorer.exe.
                        String activationPath = "/select, \"" + path + "\"";
                        ProcessStartInfo info = new ProcessStartInfo();
                        info.Arguments = activationPath;
                        info.WindowStyle = ProcessWindowStyle.Normal;
                        info.FileName = "explorer.exe";
                        Process.Start(info);
                    }
                    else
                    {
                        // This balloon replaces the click handler of whatever balloon led here and
                        // sets none.
                        FireBalloon("NoAction", "Unable to find the file.", "File is deleted, renamed or moved to another location.", 7);
                    }

            }
            catch (Exception)
            {
                // Any failure to start explorer.exe is reported with the same message as a missing
                // file.
                FireBalloon("NoAction", "Unable to find the file.", "File is deleted, renamed or moved to another location.", 7);
            }
        }

        /// <summary>
        /// Balloon action for an invalid user token: clears the current session before asking for a
        /// new sign-in.
        /// </summary>
        private void BallonAction_SignIn(Object sender, EventArgs e)
        {
            AuthenticationController.SignOut();
            AuthenticationController.SignIn();
        }

        /// <summary>
        /// Balloon action: opens the upgrade page with the same launch fallbacks as the tray menu,
        /// without hiding the window.
        /// </summary>
        private void BallonAction_UpgradeAccount(Object sender, EventArgs e)
        {
            try
            {
                Process.Start(SettingsController.GetUpgradeUrl(AuthenticationController.GetUserToken()));
            }
            catch (Exception)
            {
                try
                {
                    Process.Start("IExplore.exe", SettingsController.GetUpgradeUrl(AuthenticationController.GetUserToken()));
                }
                catch (Exception)
                {
                    MessageBox.Show("Please copy this link in your browser: " + SettingsController.GetUpgradeUrl(null), "Unable to start your browser");
                }
            }

        }

        /// <summary>
        /// Balloon action: opens the support page; every attempt here uses the URL built with a
        /// null token.
        /// </summary>
        private void BallonAction_ContactSupport(Object sender, EventArgs e)
        {
            try
            {
                Process.Start(SettingsController.GetSupportUrl(null));
            }
            catch (Exception)
            {
                try
                {
                    Process.Start("IExplore.exe", SettingsController.GetSupportUrl(null));
                }
                catch (Exception)
                {
                    MessageBox.Show("Please email to support@zentatro.example", "Unable to start your email");
                }
            }
        }

        /// <summary>
        /// Opens whatever pathToPresent holds at click time, which is the last notified conversion.
        /// </summary>
        private void BallonAction_SelectFile(Object sender, EventArgs e)
        {
            this.PresentFolderAndSelect(this.pathToPresent);
        }

        /// <summary>
        /// Balloon action: brings the window back from its hidden, minimized state.
        /// </summary>
        private void BallonAction_PresentWindow(Object sender, EventArgs e)
        {
            this.Show();
            this.WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Shows a balloon and binds its click to the handler named by action; "UpgradeAccount",
        /// "PresentWindow", "SelectFile", "SignIn" and "ContactSupport" each map to one handler,
        /// and any other string leaves none attached.
        /// </summary>
        private void FireBalloon(String action, String title, String message, int seconds = 7)
        {
            try
            {
                this.ZentatroNotifyIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
                // Detaching all five first keeps exactly one action, or none, attached, so a click
                // never runs the action of an earlier balloon as well.
                ZentatroNotifyIcon.BalloonTipClicked -= new System.EventHandler(this.BallonAction_PresentWindow);
                ZentatroNotifyIcon.BalloonTipClicked -= new System.EventHandler(this.BallonAction_SelectFile);
                ZentatroNotifyIcon.BalloonTipClicked -= new System.EventHandler(this.BallonAction_SignIn);
                ZentatroNotifyIcon.BalloonTipClicked -= new System.EventHandler(this.BallonAction_ContactSupport);
                ZentatroNotifyIcon.BalloonTipClicked -= new System.EventHandler(this.BallonAction_UpgradeAccount);

                if (action == "UpgradeAccount")
                {
                    ZentatroNotifyIcon.BalloonTipClicked += new System.EventHandler(this.BallonAction_UpgradeAccount);
                }
                else if (action == "PresentWindow")
                {
                    ZentatroNotifyIcon.BalloonTipClicked += new System.EventHandler(this.BallonAction_PresentWindow);
                }
                else if (action == "SelectFile")
                {
                    ZentatroNotifyIcon.BalloonTipClicked += new System.EventHandler(this.BallonAction_SelectFile);
                }
                else if (action == "SignIn")
                {
                    ZentatroNotifyIcon.BalloonTipClicked += new System.EventHandler(this.BallonAction_SignIn);
                }
                else if (action == "ContactSupport")
                {
                    ZentatroNotifyIcon.BalloonTipClicked += new System.EventHandler(this.BallonAction_ContactSupport);
                }
                this.ZentatroNotifyIcon.BalloonTipTitle = title;
                this.ZentatroNotifyIcon.BalloonTipText = message;
                // seconds is converted to milliseconds: the default of 7 gives 7,000 and
                // NotifyUser's 15 gives 15,000; any exception while showing is swallowed.
                this.ZentatroNotifyIcon.ShowBalloonTip(seconds * 1000);
            }
            catch (Exception)
            {
            }
        }

        private void conversionsUiList_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Removes only processed conversions; active ones reappear after the reload.
        /// </summary>
        private void buttonClear_Click(object sender, EventArgs e)
        {
            ConversionsController.ClearConversions(ConversionsController.StageProcessed);
            ReloadConversionsList();
        }

        /// <summary>
        /// Runs for any mouse button, so a right-click that opens the tray menu also shows the
        /// window.
        /// </summary>
        private void ZentatroNotifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            this.Activate();
            this.Show();
            this.WindowState = FormWindowState.Normal;
        }

        private void ZentatroNotifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {

        }

        private void ZentatroNotifyIcon_BalloonTipClosed(object sender, EventArgs e)
        {

        }

        private void ZentatroNotifyIcon_BalloonTipShown(object sender, EventArgs e)
        {

        }

        private void ZentatroNotifyIcon_Click(object sender, EventArgs e)
        {

        }

        private void ZentatroNotifyIcon_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Double-clicking restores the window the same way as a single click.
        /// </summary>
        private void ZentatroNotifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Activate();
            this.Show();
            this.WindowState = FormWindowState.Normal;
        }

        private void ZentatroNotifyIcon_MouseDown(object sender, MouseEventArgs e)
        {

        }

        private void ZentatroNotifyIcon_MouseMove(object sender, MouseEventArgs e)
        {

        }

        private void ZentatroNotifyIcon_MouseUp(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Same upgrade-page launch and fallbacks as the tray menu item, but the window stays
        /// visible.
        /// </summary>
        private void labelUpgradeAccount_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(SettingsController.GetUpgradeUrl(AuthenticationController.GetUserToken()));
            }
            catch (Exception)
            {
                try
                {
                    Process.Start("IExplore.exe", SettingsController.GetUpgradeUrl(AuthenticationController.GetUserToken()));
                }
                catch (Exception)
                {
                    MessageBox.Show("Please copy this link in your browser: " + SettingsController.GetUpgradeUrl(null), "Unable to start your browser");
                }
            }
        }

        /// <summary>
        /// Same support-page launch and fallbacks as the tray menu item, but the window stays
        /// visible.
        /// </summary>
        private void labelContactSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(SettingsController.GetSupportUrl(AuthenticationController.GetUserToken()));
            }
            catch (Exception)
            {
                try
                {
                    Process.Start("IExplore.exe", SettingsController.GetSupportUrl(null));
                }
                catch (Exception)
                {
                    MessageBox.Show("Please email to support@zentatro.example", "Unable to start your email");
                }
            }
        }

        private void RecentConversions_Deactivate(object sender, EventArgs e)
        {

        }

        private void conversionsUiList_MouseClick(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Keeps the three columns at a third of the list width each; a 600-pixel list gives 200
        /// pixels per column.
        /// </summary>
        private void conversionsUiList_SizeChanged(object sender, EventArgs e)
        {
            // SizeChanged also fires while the designer code sets the list's size, before the
            // constructor adds columns, so the count check prevents indexing missing columns; a
            // zero width is skipped as well.
            if (conversionsUiList.Width > 0 && conversionsUiList.Columns.Count == 3)
            {
                conversionsUiList.Columns[0].Width = conversionsUiList.Width / 3;
                conversionsUiList.Columns[1].Width = conversionsUiList.Width / 3;
                conversionsUiList.Columns[2].Width = conversionsUiList.Width / 3;
            }
        }

        /// <summary>
        /// Cancels every user drag of a column border so the equal split set by the resize handler
        /// stays in place.
        /// </summary>
        private void conversionsUiList_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            e.Cancel = true;
            if (e.ColumnIndex < 3)
            {
                // Resetting NewWidth to the current width keeps the column unchanged for the first
                // three columns.
                e.NewWidth = conversionsUiList.Columns[e.ColumnIndex].Width;
            }
        }

        /// <summary>
        /// Opens the folder of the row under the cursor with its file selected.
        /// </summary>
        private void conversionsUiList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ListViewItem clickedItem = conversionsUiList.GetItemAt(e.X, e.Y);
            // GetItemAt returns null for a double-click on empty space below the rows.
            if (clickedItem == null)
                return;
            // Rebuilds the path from the Location and File columns: "C:\Docs" and "report.docx"
            // give "C:\Docs\report.docx".
            String path = System.IO.Path.Combine(clickedItem.SubItems[1].Text, clickedItem.Text);
            this.PresentFolderAndSelect(path);
        }

        private void conversionsUiList_Click(object sender, EventArgs e)
        {

        }

        private void conversionsUiList_KeyPress(object sender, KeyPressEventArgs e)
        {
            // MultiSelect is off, so at most one item is opened.
            if(e.KeyChar == (char)Keys.Enter) 
            {
                // Enter opens the selected row the same way a double-click does; with nothing
                // selected the loop does nothing.
                System.Windows.Forms.ListView.SelectedListViewItemCollection selectedItems = this.conversionsUiList.SelectedItems;
                foreach(ListViewItem selectedItem in selectedItems)
                {
                    // Same path rule as the double-click handler: the Location column combined
                    // with the File column.
                    string path = System.IO.Path.Combine(selectedItem.SubItems[1].Text, selectedItem.Text);
                    this.PresentFolderAndSelect(path);
                }
            }
        }

    }
}
