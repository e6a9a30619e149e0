/*
 * Runs the window and tray icon that follow file conversions through the stages kept by
 * ConversionsController, and tells the user about them with balloon tips, a list view and upgrade
 * prompts. The constructor builds the tray menu, the list and three timers. A 500 ms UI timer
 * announces newly uploaded conversions and moves them on. A second timer starts a BackgroundWorker
 * that polls the API for conversions in process and downloads finished results, and its completion
 * handler on the UI thread presents each result and rebuilds the list. Each stage pass calls
 * ConversionsController.LoadConversion and then reads its Loaded... properties, while FireBalloon
 * and SuggestUpgrade keep at most one of the five click actions bound to the balloon.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Net;
using System.Diagnostics;
using Controllers;

namespace Zentatro
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// All three are Windows Forms timers, so every Tick runs on the UI thread; they are
        /// created once in the constructor and never replaced.
        /// </summary>
        readonly Timer retrieveConversionsTimer;
        readonly Timer refreshNewConversionsTimer;
        readonly Timer upgradeSuggestionsTimer;
        /// <summary>
        /// Runs RetrieveConversions off the UI thread; RetrieveConversionsOnTimer starts it only
        /// when it is idle, so at most one retrieval pass runs at a time.
        /// </summary>
        BackgroundWorker worker;
        /// <summary>
        /// Wraps the item collection of conversionsUiList, so adding to or clearing this collection
        /// changes the visible list directly.
        /// </summary>
        ListView.ListViewItemCollection items;
        ImageList imageList;
        /// <summary>
        /// Path of the conversion handled last by RefreshRetrievedConversions, read when a
        /// SelectFile balloon is clicked; it is null until the first retrieval, and
        /// File.Exists(null) is false, so PresentFolderAndSelect then reports the file as missing.
        /// </summary>
        String pathToPresent;

        ContextMenu trayMenu;

        /// <summary>
        /// Used only to seed random in the constructor.
        /// </summary>
        Random seed;
        /// <summary>
        /// Drives the suggestion interval, the choice of suggestion text and the suggestion balloon
        /// timeout.
        /// </summary>
        Random random;

        /// <summary>
        /// Set once in the constructor and never refreshed; it fixes the retrieval interval,
        /// whether upgrade suggestions run, which tray items and links appear, and how successful
        /// conversions are announced.
        /// </summary>
        Boolean subscribed;

        /// <summary>
        /// The steps are ordered so that items and imageList exist before ReloadConversionsList
        /// fills the list, and the tray menu and worker are set up before the constructor returns
        /// and any timer can tick.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            
            pathToPresent = null;


            StartingPosition();
            seed = new Random();
            random = new Random(seed.Next());
            subscribed = AuthenticationController.IsSubscribed();

            // Each column takes a third of the list width, e.g. 573 / 3 = 191 pixels at the
            // designer width; conversionsUiList_SizeChanged repeats the same split on later
            // resizes.
            conversionsUiList.Columns.Add("File", conversionsUiList.Width / 3, HorizontalAlignment.Left);
            conversionsUiList.Columns.Add("Location", conversionsUiList.Width / 3, HorizontalAlignment.Left);
            conversionsUiList.Columns.Add("Status", conversionsUiList.Width / 3, HorizontalAlignment.Center);

            
            // From here on items is the one handle used to fill and clear the list.
            items = new ListView.ListViewItemCollection(conversionsUiList);
            conversionsUiList.View = View.Details;

            // Must run before the image list is attached and before any row is added, because rows
            // pick their icon by the extension key stored here.
            LoadImageList();
            conversionsUiList.SmallImageList = imageList;

            Controls.Add(conversionsUiList);
            // Shows conversions already recorded as active or processed before the first timer
            // tick.
            ReloadConversionsList();

            refreshNewConversionsTimer = new Timer();
            // Every 500 ms, RefreshNewConversions announces conversions in the uploading stage and
            // moves them on.
            refreshNewConversionsTimer.Interval = 500;
            refreshNewConversionsTimer.Tick += RefreshNewConversions;
            refreshNewConversionsTimer.Start();

            retrieveConversionsTimer = new Timer();
            // Subscribed users are polled every second, others every 20 seconds.
            retrieveConversionsTimer.Interval = subscribed ? 1000 : 20000;
            retrieveConversionsTimer.Tick += RetrieveConversionsOnTimer;
            retrieveConversionsTimer.Start();

            upgradeSuggestionsTimer = new Timer();
            // The interval is set even when the timer stays stopped; each SuggestUpgrade call
            // picks a new one.
            upgradeSuggestionsTimer.Interval = UpgradeSuggestionsInterval();
            upgradeSuggestionsTimer.Tick += SuggestUpgrade;
            if (!subscribed)
            {
                upgradeSuggestionsTimer.Start();
            }

            // The form starts hidden and minimized, so the tray icon is the only visible part
            // until the user opens the window.
            Hide();
            WindowState = FormWindowState.Minimized;

            // Turns a user close into a hide so the app keeps running in the tray.
            FormClosing += new FormClosingEventHandler(OnCloseForm);

            if (subscribed)
            {
                // Subscribed users do not see the upgrade link at the bottom left.
                labelUpgradeAccount.Visible = false;
            }



            trayMenu = new ContextMenu();


            // Only users who are not subscribed get the upgrade item, so the menu has five entries
            // for them and four otherwise.
            if (!subscribed)
            {
                trayMenu.MenuItems.Add(new MenuItem("Upgrade your account", new EventHandler(TrayUpgradeAccount)));
            }

            trayMenu.MenuItems.Add(new MenuItem("Contact support", new EventHandler(TrayContactSupport)));
            trayMenu.MenuItems.Add(new MenuItem("Visit Zentatro.example", new EventHandler(TrayVisitZentatro)));
            trayMenu.MenuItems.Add(new MenuItem("Sign out", new EventHandler(TraySignOut)));
            trayMenu.MenuItems.Add(new MenuItem("Exit", new EventHandler(TrayExit)));

            ZentatroNotifyIcon.ContextMenu = trayMenu;
            ZentatroNotifyIcon.Visible = true;

            // Created after the timers start, which is fine because their ticks are handled on
            // this same UI thread and none can run before the constructor returns.
            worker = new BackgroundWorker();
            // Neither progress reports nor cancellation are used; a pass always runs to its end.
            worker.WorkerReportsProgress = false;
            worker.WorkerSupportsCancellation = false;

            // DoWork runs on a pool thread, while RunWorkerCompleted is raised back on the UI
            // thread that started the worker, where RefreshRetrievedConversions can touch
            // controls.
            worker.DoWork += RetrieveConversions;
            worker.RunWorkerCompleted += RefreshRetrievedConversions;

            // Starts an asynchronous version check; the constructor does not wait for it.
            CheckForUpdate();
        }

        /// <summary>
        /// Requests the online version file asynchronously and hands the result to UpdateChecked;
        /// an exception while setting up the request, such as an invalid URI from
        /// SettingsController, is swallowed and no check happens.
        /// </summary>
        void CheckForUpdate()
        {
            try
            {
                WebClient wc = new WebClient();
                wc.OpenReadCompleted += UpdateChecked;
                wc.OpenReadAsync(new Uri(SettingsController.GetOnlineVersionPath()));
            }
            catch (Exception) { }
            
        }

        /// <summary>
        /// Accepts the response only if it reads cleanly, has at most three characters, parses as
        /// an integer and is no greater than 100; anything else ends the check silently. For
        /// example a body of "12" becomes 12 and offers an update when the local version is 11,
        /// while "1000" is rejected by its length before parsing.
        /// </summary>
        void UpdateChecked(object sender, OpenReadCompletedEventArgs e)
        {

            String httpResponseText = null;
            int newestVersion = 0;

            try
            {
                // Reading e.Result throws when the request failed, so a network error lands in the
                // catch below and ends the check.
                StreamReader reader = new StreamReader(e.Result);
                httpResponseText = reader.ReadToEnd();
                reader.Close();
                e.Result.Close();
            }
            catch (Exception)
            {
                return;
            }

            if (httpResponseText == null)
            {
                return;
            }

            if (httpResponseText.Length > 3)
            {
                return;
            }

            try
            {
                newestVersion = Convert.ToInt32(httpResponseText);
            }
            catch (Exception)
            {
                return;
            }

            if (newestVersion > 100)
            {
                return;
            }


            // Versions compare as plain integers, so only a strictly greater online number leads
            // to the offer.
            if (newestVersion > SettingsController.GetLocalVersion())
            {
                OfferUpdate();
            }
        }

        /// <summary>
        /// Asks the user, then downloads the update to the local update path asynchronously;
        /// UpdateDownloaded takes over once the download ends. Any answer other than Yes leaves the
        /// app as it is.
        /// </summary>
        void OfferUpdate()
        {
            DialogResult dialogResult = MessageBox.Show("There is a new version of Zentatro Desktop application available. Do you want to update?", "An update is available", MessageBoxButtons.YesNo);
            
            if (dialogResult != DialogResult.Yes)
            {
                return;
            }

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                WebClient wc = new WebClient();
                wc.DownloadFileCompleted += UpdateDownloaded;
                wc.DownloadFileAsync(new Uri(SettingsController.GetOnlineUpdatePath()), SettingsController.GetLocalUpdatePath());
            }
            catch (Exception) { }
        }

        /// <summary>
        /// A failed download returns with the app still running; otherwise the downloaded file is
        /// started and the app exits, and if starting it throws, the app keeps running.
        /// </summary>
        void UpdateDownloaded(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                return;
            }

            try
            {
                Process.Start(SettingsController.GetLocalUpdatePath());
                Application.Exit();
            }
            catch (Exception) { }
        }

        void StartingPosition()
        {
        }

        /// <summary>
        /// Returns a delay of 60 to 119 minutes in milliseconds: Next(0, 60) gives 0 to 59, so a
        /// draw of 15 yields (60 + 15) * 1000 * 60 = 4,500,000 ms, or 75 minutes; the largest
        /// value, 7,140,000, fits easily in Int32.
        /// </summary>
        Int32 UpgradeSuggestionsInterval()
        {
            return (60 + random.Next(0, 60)) * 1000 * 60;
        }

        /// <summary>
        /// Next(0, 14) draws 0 to 13, and each value selects one fixed upgrade message for the
        /// suggestion balloon.
        /// </summary>
        String RandomSuggestion()
        {
            Int32 randomIndex = random.Next(0, 14);

            if (randomIndex == 0)
            {
                return "Did you know that Zentatro premium users can convert scanned PDF files? Click here to see a full list of premium benefits.";
            }

            if (randomIndex == 1)
            {
                return "Enable the conversion of scanned PDFs by upgrading to a Zentatro premium account. Click here to learn more.";
            }

            if (randomIndex == 2)
            {
                return "Our premium OCR conversion technology is one of the best in the industry. Check other our premium benefits here.";
            }

            if (randomIndex == 3)
            {
                return "Unlock scanned PDFs by upgrading to a Zentatro premium account. Click here to see a full list of benefits.";
            }

            if (randomIndex == 4)
            {
                return "Zentatro premium users have priority when converting files. Click here to upgrade and get faster conversions.";
            }

            if (randomIndex == 5)
            {
                return "Free users can convert only one document at a time. Upgrade to a Zentatro premium account to remove these limits.";
            }

            if (randomIndex == 6)
            {
                return "Enable simultaneous conversions by upgrading to a Zentatro premium account. Click here to learn more.";
            }

            if (randomIndex == 7)
            {
                return "In a hurry? Upgrade to a Zentatro premium account to convert files faster and unlock the ability to convert more than one file simultaneously.";
            }

            if (randomIndex == 8)
            {
                return "Convert multiple files simultaneously by upgrading to a Zentatro premium account. Get more info here.";
            }

            if (randomIndex == 9)
            {
                return "Remove conversion limits by subscribing to one of Zentatro’ premium plans. Learn more here.";
            }

            if (randomIndex == 10)
            {
                return "Get a lifetime Zentatro license and never worry about document conversion again. Click here to upgrade.";
            }

            if (randomIndex == 11)
            {
                return "Get unlimited monthly conversions by subscribing to one of our premium plans. Click here to upgrade.";
            }

            if (randomIndex == 12)
            {
                return "Upgrading to a Zentatro premium account will give you faster and higher quality conversions without limits. Learn more about our premium benefits here.";
            }

            if (randomIndex == 13)
            {
                return "Did you know that Zentatro premium users get 10GB of online storage instead of only 2GB? Click here to see what else you can get as a premium user.";
            }
            return "In a hurry? Upgrade to a Zentatro premium account to convert files faster and unlock the ability to convert more than one file simultaneously.";
        }

        /// <summary>
        /// Runs on each tick of the upgrade suggestion timer, which the constructor starts only for
        /// users who are not subscribed.
        /// </summary>
        void SuggestUpgrade(Object sender, EventArgs e)
        {
            ZentatroNotifyIcon.BalloonTipIcon = ToolTipIcon.Info;

            // Detaching all five action handlers before attaching one keeps a single action bound,
            // and detaching a handler that is not attached does nothing; this mirrors FireBalloon
            // but always binds the upgrade action.
            ZentatroNotifyIcon.BalloonTipClicked -= BallonAction_PresentWindow;
            ZentatroNotifyIcon.BalloonTipClicked -= BallonAction_SelectFile;
            ZentatroNotifyIcon.BalloonTipClicked -= BallonAction_SignIn;
            ZentatroNotifyIcon.BalloonTipClicked -= BallonAction_ContactSupport;
            ZentatroNotifyIcon.BalloonTipClicked -= BallonAction_UpgradeAccount;

            ZentatroNotifyIcon.BalloonTipClicked += BallonAction_UpgradeAccount;

            ZentatroNotifyIcon.BalloonTipTitle = null;
            ZentatroNotifyIcon.BalloonTipText = RandomSuggestion();

            try
            {
                // The requested timeout is between 7000 and 14999 ms.
                ZentatroNotifyIcon.ShowBalloonTip(random.Next(7000, 15000));
            }
            catch (Exception)
            {
                
            }

            // Picks a fresh delay of 60 to 119 minutes before the next suggestion.
            upgradeSuggestionsTimer.Interval = UpgradeSuggestionsInterval();

        }

        /// <summary>
        /// Hides the window, then tries the home page URL built with the user token through the
        /// shell, falls back to starting a named browser executable with the URL built from a null
        /// token, and if that fails too shows the null-token URL in a message box.
        /// </summary>
        void TrayVisitZentatro(Object sender, EventArgs e)
        {
            Hide();
            WindowState = FormWindowState.Minimized;

            try
            {
                Process.Start(SettingsController.GetHomePageUrl(AuthenticationController.GetUserToken()));
            }
            catch (Exception)
            {
                try
                {
                    Process.Start("IExplore.exe", SettingsController.GetHomePageUrl(null));
                }
                catch (Exception)
                {
                    MessageBox.Show("Please copy this link in your browser: " + SettingsController.GetHomePageUrl(null), "Unable to start your browser");
                }
            }
        }


        /// <summary>
        /// A null or empty result from GetActiveConversions exits at once; with one or more active
        /// conversions the user must confirm through a dialog warning that their results will not
        /// be received. If the dialog itself throws, the app exits anyway.
        /// </summary>
        void TrayExit(Object sender, EventArgs e)
        {
            List<String> conversions = ConversionsController.GetActiveConversions();

            if (conversions == null)
            {
                Application.Exit();
            }
            else
            {
                if (conversions.Count > 0)
                {

                    try
                    {
                        DialogResult result = MessageBox.Show("This app consumes little of your computer power. If you exit now you won't be able to recieve currently converting files. Are you sure want to exit?", "Exit Zentatro app?", MessageBoxButtons.YesNo);
                        if (result == DialogResult.Yes)
                        {
                            Application.Exit();
                        }
                    }
                    catch (Exception)
                    {
                        Application.Exit();
                    }
                    
                }
                else
                {
                    Application.Exit();
                }
            }
        }

        /// <summary>
        /// Follows the same rules as TrayExit but signs out before exiting; the form is disabled
        /// and the wait cursor shown while SignOut runs on the UI thread. Answering No only hides
        /// the window again, and an exception from the dialog signs out and exits without the
        /// cursor change.
        /// </summary>
        void TraySignOut(Object sender, EventArgs e)
        {
            List<String> conversions = ConversionsController.GetActiveConversions();

            if (conversions == null)
            {
                Enabled = false;
                Cursor.Current = Cursors.WaitCursor;
                AuthenticationController.SignOut();
                Cursor.Current = Cursors.Default;
                Application.Exit();
            }
            else
            {
                if (conversions.Count > 0)
                {

                    try
                    {
                        DialogResult result = MessageBox.Show("If you sign out now you won't be able to recieve currently converting files. Are you sure want to sign out?", "Sign out from Zentatro?", MessageBoxButtons.YesNo);
                        if (result == DialogResult.Yes)
                        {
                            Enabled = false;
                            Cursor.Current = Cursors.WaitCursor;
                            AuthenticationController.SignOut();
                            Cursor.Current = Cursors.Default;
                            Application.Exit();
                        }
                        else
                        {
                            Hide();
                            WindowState = FormWindowState.Minimized;
                        }
                    }
                    catch (Exception)
                    {
                        AuthenticationController.SignOut();
                        Application.Exit();
                    }
                }
                else
                {
                    Enabled = false;
                    Cursor.Current = Cursors.WaitCursor;
                    AuthenticationController.SignOut();
                    Cursor.Current = Cursors.Default;
                    Application.Exit();
                }
            }
        }

        /// <summary>
        /// Same three-step launch as TrayVisitZentatro for the upgrade URL; here the fallback also
        /// passes the user token, while the message box shows the URL built with a null token.
        /// </summary>
        void TrayUpgradeAccount(Object sender, EventArgs e)
        {
            Hide();
            WindowState = FormWindowState.Minimized;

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
        /// Same launch pattern for the support URL; if neither start works, the message box gives
        /// the support mail address instead of a link.
        /// </summary>
        void TrayContactSupport(Object sender, EventArgs e)
        {
            Hide();
            WindowState = FormWindowState.Minimized;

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
        /// Only a close started by the user is cancelled and turned into a hide; Application.Exit
        /// raises FormClosing with CloseReason.ApplicationExitCall, which passes through so the app
        /// really exits.
        /// </summary>
        void OnCloseForm(Object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                Hide();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Loads one icon per supported extension from the Resources folder under
        /// SettingsController.GetCurrentPath, keyed by the extension with its dot, plus the .any
        /// fallback; the keys must match the strings GetIcon returns. All loads share one try, so a
        /// missing or unreadable file stops every later key from being added.
        /// </summary>
        void LoadImageList()
        {
            try
            {
                imageList = new ImageList();
                imageList.Images.Add(".bmp", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\bmp.png")));
                imageList.Images.Add(".doc", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\doc.png")));
                imageList.Images.Add(".docx", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\docx.png")));
                imageList.Images.Add(".dwg", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\dwg.png")));
                imageList.Images.Add(".dxf", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\dxf.png")));
                imageList.Images.Add(".gif", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\gif.png")));
                imageList.Images.Add(".html", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\html.png")));
                imageList.Images.Add(".jpeg", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\jpeg.png")));
                imageList.Images.Add(".jpg", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\jpg.png")));
                imageList.Images.Add(".odp", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\odp.png")));
                imageList.Images.Add(".ods", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\ods.png")));
                imageList.Images.Add(".odt", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\odt.png")));
                imageList.Images.Add(".pdf", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\pdf.png")));
                imageList.Images.Add(".png", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\png.png")));
                imageList.Images.Add(".ppt", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\ppt.png")));
                imageList.Images.Add(".pptx", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\pptx.png")));
                imageList.Images.Add(".pub", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\pub.png")));
                imageList.Images.Add(".tif", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\tif.png")));
                imageList.Images.Add(".tiff", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\tiff.png")));
                imageList.Images.Add(".txt", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\txt.png")));
                imageList.Images.Add(".xls", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\xls.png")));
                imageList.Images.Add(".xlsx", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\xlsx.png")));
                imageList.Images.Add(".xps", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\xps.png")));
                imageList.Images.Add(".zip", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\zip.png")));
                imageList.Images.Add(".any", Image.FromFile(Path.Combine(SettingsController.GetCurrentPath(), "Resources\\any.png")));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Maps a lower-cased extension to an image key: one of the 24 listed extensions is
        /// returned as is, anything else becomes .any. For example ".docx" stays ".docx", while
        /// ".md" or an empty extension gives ".any"; the comparison is case-sensitive, so callers
        /// lower-case first, and the list must stay in step with the keys in LoadImageList.
        /// </summary>
        String GetIcon(String extension)
        {
            if (extension == ".bmp" || extension == ".doc" || extension == ".docx" || extension == ".dwg" || extension == ".dxf" || extension == ".gif" || extension == ".html" || extension == ".jpeg" || extension == ".jpg" || extension == ".odp" || extension == ".ods" || extension == ".odt" || extension == ".pdf" || extension == ".png" || extension == ".ppt" || extension == ".pptx" || extension == ".pub" || extension == ".tif" || extension == ".tiff" || extension == ".txt" || extension == ".xls" || extension == ".xlsx" || extension == ".xps" || extension == ".zip")
            {
                return extension;
            }
            else
            {
                return ".any";
            }
        }

        /// <summary>
        /// Skips a tick while the previous pass is still running, since RunWorkerAsync throws on a
        /// busy worker; slow API calls therefore delay retrieval instead of stacking passes.
        /// </summary>
        void RetrieveConversionsOnTimer(Object sender, EventArgs e)
        {
             try {
                if (!worker.IsBusy)
                {
                    worker.RunWorkerAsync();
                }
            }
            catch (Exception){ }


        }

        /// <summary>
        /// Runs on the worker thread for every conversion id in the in-process stage: it asks the
        /// API for the status, leaves started or not-started conversions for a later pass, and for
        /// any other status records the outcome with MarkConversionAsRetrieved and calls
        /// ApiController.DeleteFile for the id. It touches no controls; the UI work happens in
        /// RefreshRetrievedConversions once the pass completes.
        /// </summary>
        void RetrieveConversions(object sender, DoWorkEventArgs e)
        {

            List<String> conversionsIds = ConversionsController.GetConversions(ConversionsController.StageInProcess);

            if (conversionsIds == null)
            {
                return;
            }

            foreach (String conversionId in conversionsIds)
            {
                
                // A conversion that cannot be loaded is skipped; the Loaded... properties used
                // below belong to the conversion just loaded.
                if(!ConversionsController.LoadConversion(conversionId)){
                    continue;
                }
           
                // This call sits outside the try, so an exception from it ends the whole pass; the
                // next timer tick starts a new one.
                Response<ConversionStatus> statusResponse = ApiController.GetConversionStatus(AuthenticationController.GetUserToken(), conversionId, ConversionsController.LoadedConversionType);
                
                try
                {
                    // Any message other than OK or InvalidParametars leaves the conversion as it
                    // is, so it is asked about again on the next pass; an exception inside this
                    // block, such as from a null value, is swallowed for this conversion only.
                    if (statusResponse.message == Messages.OK)
                    {
                        // Any status other than started or not started is treated as final.
                        if (statusResponse.value.conversionStatus != Messages.ConversionStarted && statusResponse.value.conversionStatus != Messages.ConversionNotStarted)
                        {
                            if (statusResponse.value.conversionStatus == Messages.ConversionSucceeded)
                            {
                                // The result goes next to the original with the original base name
                                // and the extension the server reports; e.g. C:\Docs\report.pdf
                                // with extension "docx" gives C:\Docs\report.docx, which
                                // GetPathWithNextAvailableName may alter if that name is taken.
                                String newPath = SettingsController.GetPathWithNextAvailableName(Path.Combine(Path.GetDirectoryName(ConversionsController.LoadedOriginalPath), Path.GetFileNameWithoutExtension(ConversionsController.LoadedOriginalPath) + "." + statusResponse.value.extension));

  
                                Response<String> fileDownloadResponse = ApiController.DownloadFile(AuthenticationController.GetUserToken(), statusResponse.value.id, newPath);

                                if(fileDownloadResponse.message == Messages.OK)
                                {
                                    ConversionsController.MarkConversionAsRetrieved(conversionId, Messages.ConversionSucceeded, newPath);
                                }
                                else
                                {
                                    // A failed download is recorded as a local application error
                                    // with the unadjusted target path rather than newPath.
                                    ConversionsController.MarkConversionAsRetrieved(conversionId, Messages.LocalApplicationError, Path.Combine(Path.GetDirectoryName(ConversionsController.LoadedOriginalPath), Path.GetFileNameWithoutExtension(ConversionsController.LoadedOriginalPath) + "." + statusResponse.value.extension));
                                }
                            }
                            else
                            {
                                // A final status other than success, such as a failure or an OCR
                                // requirement, is stored as is and later turned into text by
                                // GenerateStatus and NotifyUser.
                                ConversionsController.MarkConversionAsRetrieved(conversionId, statusResponse.value.conversionStatus);
                            }

                            // Called for every final status, successful or not, and whether or not
                            // the download worked.
                            ApiController.DeleteFile(AuthenticationController.GetUserToken(), conversionId);
                        }                    
                    }
                    else if (statusResponse.message == Messages.InvalidParametars)
                    {
                        // Rejected parameters end the conversion with that message; nothing is
                        // downloaded or deleted.
                        ConversionsController.MarkConversionAsRetrieved(conversionId, Messages.InvalidParametars);
                    }
                }
                catch (Exception) {}
                
            }
           
        }


        /// <summary>
        /// Runs every 500 ms on the UI thread: for each conversion in the uploading stage it shows
        /// a balloon that opens the window when clicked, moves the conversion on with
        /// MarkConversionAsToProcess and rebuilds the list. The balloon comes before the mark, so
        /// if the mark throws, the conversion stays in the uploading stage and is announced again
        /// on the next tick.
        /// </summary>
        void RefreshNewConversions(object sender, EventArgs e)
        {
            List<String> conversionsIds = ConversionsController.GetConversions(ConversionsController.StageUploading);

            if (conversionsIds == null)
            {
                return;
            }

            foreach (String conversionId in conversionsIds)
            {
                try{ 
                    if (!ConversionsController.LoadConversion(conversionId)){
                        continue;
                    }
                    
                    // The file name passes through GetTruncatedName with a limit of 30, and the
                    // balloon is asked to stay 7 seconds.
                    FireBalloon("PresentWindow", "\"" + SettingsController.GetTruncatedName(Path.GetFileName(ConversionsController.LoadedOriginalPath), 30) + "\" is being processed.","The result will be downloaded to the same location soon.", 7);
                    ConversionsController.MarkConversionAsToProcess(conversionId);
                    // The list is rebuilt from scratch after each conversion rather than once
                    // after the loop.
                    ReloadConversionsList();
                }
                catch (Exception){}

            }
        }

        /// <summary>
        /// RunWorkerCompleted fires whether or not DoWork threw, and this handler does not look at
        /// e.Error. For each retrieved conversion it marks it processed, then tells the user: a
        /// success is a balloon for subscribed users and a Form2 popup for others, OCR and
        /// weekly-limit outcomes always get a popup, and every other message goes to NotifyUser.
        /// </summary>
        void RefreshRetrievedConversions(object sender, RunWorkerCompletedEventArgs e)
        {
            List<String> conversionsIds = ConversionsController.GetConversions(ConversionsController.StageRetrieved);

            if (conversionsIds == null)
            {
                return;
            }

            foreach (String conversionId in conversionsIds)
            {
                try
                {
                    if (!ConversionsController.LoadConversion(conversionId))
                    {
                        continue;
                    }

                    // Marking happens first, so an exception while presenting below does not undo
                    // it.
                    ConversionsController.MarkConversionAsProcessed(conversionId);

                    // A success shows the converted file's name, anything else the original's;
                    // e.g. report.pdf converted to report.docx shows report.docx.
                    String fileToPresent = ConversionsController.LoadedMessage == Messages.ConversionSucceeded ? Path.GetFileName(ConversionsController.LoadedConvertedPath) : Path.GetFileName(ConversionsController.LoadedOriginalPath);

                    // Holds the path of the last conversion handled in this loop whatever its
                    // outcome, so after a pass with several results a SelectFile click opens the
                    // last one.
                    pathToPresent = ConversionsController.LoadedConvertedPath;

                    if (ConversionsController.LoadedMessage == Messages.ConversionSucceeded)
                    {
                        if (subscribed)
                        {
                            NotifyUser(fileToPresent, ConversionsController.LoadedMessage);
                        }
                        else
                        {
                            PresentUpgradePopup(fileToPresent, pathToPresent, 0, false, false);
                        }
                    }
                    else if (ConversionsController.LoadedMessage == Messages.ConversionRequiresOCR)
                    {
                        PresentUpgradePopup(fileToPresent, "", 0, true, false);
                    }
                    else if (ConversionsController.LoadedMessage == Messages.ConversionsLimitExceeded)
                    {
                        PresentUpgradePopup("", "", 0, false, true);
                    }
                    else
                    {
                        NotifyUser(fileToPresent, ConversionsController.LoadedMessage);
                    }


                    ReloadConversionsList();
                }
                catch (Exception) { }

            }
        }

        /// <summary>
        /// Opens a non-modal Form2 with the file details and the OCR or limit flag; the
        /// conversionsLeft argument is replaced by
        /// AuthenticationController.GetRemainingConversionsCount, so the 0 passed by each caller is
        /// not what Form2 receives.
        /// </summary>
        void PresentUpgradePopup(String filename, String filepath, Int32 conversionsLeft, bool ocrRelated, bool limitRelated)
        {
            conversionsLeft = AuthenticationController.GetRemainingConversionsCount();
            Form2 form = new Form2(filename, filepath, conversionsLeft, ocrRelated, limitRelated);
            form.Show();
            form.Activate();

        }

        /// <summary>
        /// Adds one row per processed conversion: the name chosen as in
        /// RefreshRetrievedConversions, the original file's directory as location, and the
        /// GenerateStatus text. Rows that fail to load or build are skipped one by one.
        /// </summary>
        void LoadProcessedConversions()
        {
            List<String> conversionsIds = ConversionsController.GetConversions(ConversionsController.StageProcessed);

            if (conversionsIds == null)
            {
                return;
            }

            foreach (String conversionId in conversionsIds)
            {

                try{ 
                    if (!ConversionsController.LoadConversion(conversionId))
                    {
                        continue;
                    }
                    
                    String fileToPresent = ConversionsController.LoadedMessage == Messages.ConversionSucceeded ? Path.GetFileName(ConversionsController.LoadedConvertedPath) : Path.GetFileName(ConversionsController.LoadedOriginalPath);
                    
                    
                    String location = Path.GetDirectoryName(ConversionsController.LoadedOriginalPath);
                    String status = GenerateStatus(ConversionsController.LoadedMessage);

                    // The icon comes from the shown name's extension, lower-cased so Report.PDF
                    // matches the .pdf key, and a converted report.docx gets the docx icon.
                    ListViewItem item = new ListViewItem(fileToPresent, GetIcon(Path.GetExtension(fileToPresent).ToLower()));
                    item.SubItems.Add(location);
                    item.SubItems.Add(status);
                    items.Add(item);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Lists conversions from GetActiveConversions with the original name and directory, with
        /// the status fixed to In progress through GenerateStatus(ConversionStarted).
        /// </summary>
        void LoadProcessingConversions()
        {
            List<String> conversionsIds = ConversionsController.GetActiveConversions();

            if (conversionsIds == null)
            {
                return;
            }

            foreach (String conversionId in conversionsIds)
            {
                try
                {
                    if (!ConversionsController.LoadConversion(conversionId))
                    {
                        continue;
                    }

                    String fileToPresent = Path.GetFileName(ConversionsController.LoadedOriginalPath);
                    String location = Path.GetDirectoryName(ConversionsController.LoadedOriginalPath);
                    String status = GenerateStatus(Messages.ConversionStarted);


                    ListViewItem item = new ListViewItem(fileToPresent, GetIcon(Path.GetExtension(fileToPresent).ToLower()));
                    item.SubItems.Add(location);
                    item.SubItems.Add(status);
                    items.Add(item);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch, active conversions first and processed ones after, so
        /// work in progress sits at the top; it runs on the UI thread from the constructor, the
        /// timer and worker handlers and the Clear button.
        /// </summary>
        void ReloadConversionsList()
        {
            try
            {
                items.Clear();
                LoadProcessingConversions();
                LoadProcessedConversions();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Turns a stored message into the Status column text; a message with no branch, such as
        /// InvalidParametars or ServerIsBusy, shows Unknown.
        /// </summary>
        String GenerateStatus(String message)
        {

            if (message == Messages.ConversionStarted)
            {
                return "In progress";
            }

            if (message == Messages.ConversionSucceeded)
            {
                return "Converted";
            }

            if (message == Messages.ConversionFailed)
            {
                return "Failed";
            }

            if (message == Messages.ConversionRequiresOCR)
            {
                return "Subscription required to convert scanned documents";
            }
            
            if (message == Messages.ConversionRejectedServerIsTooBusy)
            {
                return "Server was too busy to convert the file";
            }

            if (message == Messages.ConversionTimedout)
            {
                return "Conversions is timed out";
            }

            if (message == Messages.LocalApplicationError)
            {
                return "Error occured";
            }
            
            if (message == Messages.FileSizeLimitExceeded)
            {
                return "The file is too large";
            }

            if (message == Messages.ConversionsLimitExceeded)
            {
                return "Weekly conversions limit exceeded";
            }

            if (message == Messages.SimultaneousConversionsLimitExceeded)
            {
                return "Subscription required for simultaneous conversions";
            }
            return "Unknown";
        }

        /// <summary>
        /// Picks a click action, title and text for one message and shows them through FireBalloon
        /// for 15 seconds; the action names must match the strings FireBalloon compares. Failures
        /// differ by subscription: subscribed users get a support action, others a window action
        /// with a copy-protection hint, and messages with no branch fall to a generic text that
        /// opens the window.
        /// </summary>
        void NotifyUser(String fileName, String message)
        {
            


            String action = "PresentWindow";
            String title = "";
            String text = "";
            

            if (message == Messages.ConversionSucceeded)
            {
                // SelectFile relies on pathToPresent, which RefreshRetrievedConversions sets
                // before calling here.
                action = "SelectFile";
                title = "\""+SettingsController.GetTruncatedName(fileName,30) + "\" is converted.";
                text = "Click here to view the result";
            }
            else if (message == Messages.ConversionFailed)
            {
                if (subscribed)
                {
                    action = "ContactSupport";
                }
                else{
                    action = "PresentWindow";
                }

                title = "\"" + SettingsController.GetTruncatedName(fileName,30) + "\" conversion has failed.";
                if (subscribed)
                {
                    text = "We are sorry for the inconvenience. Please click here to contact support.";
                }
                else
                {
                    text = "We are sorry for the inconvenience. Perhaps your file is copy-protected or encrypted?";
                }
            }
            else if (message == Messages.ConversionRequiresOCR)
            {
                action = "UpgradeAccount";               
                title = "\"" + SettingsController.GetTruncatedName(fileName,30)+ "\" is scanned document.";
                text = "The conversion of scanned documents is for Zentatro premium users only. Click here to see our pricing.";
            }
            else if (message == Messages.ConversionRejectedServerIsTooBusy)
            {
                action = "UpgradeAccount";
                title = "\"" + SettingsController.GetTruncatedName(fileName,30) + "\" cannot be converted right now.";
                text = "Our servers are too busy at the moment to convert your file. Click here to upgrade your Zentatro account to receive high priority conversions.";
            }
            else if (message == Messages.ServerIsBusy)
            {
                action = "UpgradeAccount";
                title =  "\"" + SettingsController.GetTruncatedName(fileName,30) + "\" cannot be converted right now.";
                text = "Our servers are to busy at the moment. Click here to upgrade your account to get high priority conversions.";
            }
            else if (message == Messages.ConversionTimedout)
            {
                action = "UpgradeAccount";
                title = "\"" + SettingsController.GetTruncatedName(fileName,30) + "\" is taking too long to convert.";
                text = "Click here to upgrade your Zentatro account to be able to convert files that takes longer to convert.";
            }
            else if (message == Messages.FileSizeLimitExceeded)
            {
                action = "PresentWindow";
                title = "\"" + SettingsController.GetTruncatedName(fileName,30) + "\" is too large";
                text = "";
            }
            else if (message == Messages.AvailableSpaceExcedeed)
            {
                action = "UpgradeAccount";
                title = "You cannot convert \"" + SettingsController.GetTruncatedName(fileName,30) + "\" right now.";
                text = "You don't have enough Zentatro storage to temporarily store this file for conversion. Click here to upgrade your Zentatro account and get more storage or delete some of your files.";
            }
            else if (message == Messages.ConversionsLimitExceeded)
            {
                action = "UpgradeAccount";
                title = "You cannot convert \"" + SettingsController.GetTruncatedName(fileName,30) + "\" right now.";
                text = "You have reached your weekly conversion limit. Click here to upgrade your Zentatro account to get unlimited conversions or increase your limit by referring Zentatro to your friends.";
            }
            else if (message == Messages.SimultaneousConversionsLimitExceeded)
            {
                action = "UpgradeAccount";
                title = "You cannot convert \"" + SettingsController.GetTruncatedName(fileName,30) + "\" right now.";
                text = "You have a conversion already running. Click here to upgrade your Zentatro account and receive simultaneous conversions option.";
            }
            else if (message == Messages.LocalApplicationError)
            {
                action = "PresentWindow";
                title = "\"" + SettingsController.GetTruncatedName(fileName,30) + "\" cannot be converted right now.";
                text = "Please check your intenet connection or if the file location is writtable.";
            }
            else if (message == Messages.InternalServerError)
            {
                action = "PresentWindow";
                title = "\"" + SettingsController.GetTruncatedName(fileName,30) + "\" cannot be converted right now.";
                text = "An internal server error has occurred. Please try again.";
            }
            else if (message == Messages.InvalidUserToken)
            {
                // SignIn binds BallonAction_SignIn, which calls SignOut and then SignIn.
                action = "SignIn";
                title = "\"" + SettingsController.GetTruncatedName(fileName,30) + "\" cannot be converted right now.";
                text = "You must sign in first. Click here to sign in.";
            }
            else
            {
                action = "PresentWindow";
                title = "\"" + SettingsController.GetTruncatedName(fileName,30) + "\" cannot be converted right now.";
                text = "An unknown error has occurred. Please try again.";
            }



            try
            {
                FireBalloon(action, title, text, 15);
            }
            catch (Exception){ }
        }

        void SignInButton_Click(object sender, EventArgs e)
        {
     
        }

        /// <summary>
        /// Minimizing hides the window; with ShowInTaskbar off in the designer, the tray icon is
        /// then the way back.
        /// </summary>
        void Form1_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
                Hide();
        }

        void ZentatroNotifyIcon_MouseDoubleClick(object sender, MouseEventArgs e)       
             {
            Show();
            WindowState = FormWindowState.Normal;
        }

        void Form1_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Opens Explorer with the given file selected, quoting the path after the /select switch
        /// so spaces stay in one argument; a missing path, including null, or a failed start shows
        /// a balloon with no click action instead.
        /// </summary>
        void PresentFolderAndSelect(String path)
        {
            try{ 
                if(File.Exists(path)){
                    String argument = "/select, \"" + path + "\"";
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.Arguments = argument;
                    startInfo.WindowStyle = ProcessWindowStyle.Normal;
                    startInfo.FileName = "explorer.exe";
                    Process.Start(startInfo);
                }
                else
                {
                    FireBalloon("NoAction", "Unable to find the file.", "File is deleted, renamed or moved to another location.", 7);
                }
            }
            catch (Exception)
            {
                FireBalloon("NoAction", "Unable to find the file.", "File is deleted, renamed or moved to another location.", 7);
            }
        }

        void BallonAction_SignIn(Object sender, EventArgs e)
        {
            AuthenticationController.SignOut();
            AuthenticationController.SignIn();
        }

        /// <summary>
        /// Same launch fallback as labelUpgradeAccount_LinkClicked, and like it does not hide the
        /// window first.
        /// </summary>
        void BallonAction_UpgradeAccount(Object sender, EventArgs e)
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
        /// Unlike the tray and link handlers, the first attempt here already uses the support URL
        /// built with a null token.
        /// </summary>
        void BallonAction_ContactSupport(Object sender, EventArgs e)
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
        /// Opens whatever pathToPresent holds when the balloon is clicked, not a path captured when
        /// the balloon was shown.
        /// </summary>
        void BallonAction_SelectFile(Object sender, EventArgs e)
        {
            PresentFolderAndSelect(pathToPresent);
        }

        void BallonAction_PresentWindow(Object sender, EventArgs e)
        {
            Show();
            WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Rebinds the balloon click to the one handler named by action and shows it for seconds *
        /// 1000 ms, e.g. 15 gives 15000. Every action handler is detached first, so a click never
        /// runs an action left from an earlier balloon, and an unknown name such as NoAction leaves
        /// none bound; the designer's empty BalloonTipClicked handler stays attached. Errors,
        /// including those from ShowBalloonTip, are swallowed.
        /// </summary>
        void FireBalloon(String action, String title, String message, int seconds = 7)
        {
            try
            {

                ZentatroNotifyIcon.BalloonTipIcon = ToolTipIcon.Info;

                ZentatroNotifyIcon.BalloonTipClicked -= BallonAction_PresentWindow;
                ZentatroNotifyIcon.BalloonTipClicked -= BallonAction_SelectFile;
                ZentatroNotifyIcon.BalloonTipClicked -= BallonAction_SignIn;
                ZentatroNotifyIcon.BalloonTipClicked -= BallonAction_ContactSupport;
                ZentatroNotifyIcon.BalloonTipClicked -= BallonAction_UpgradeAccount;

                if (action == "UpgradeAccount")
                {
                    ZentatroNotifyIcon.BalloonTipClicked += BallonAction_UpgradeAccount;
                }
                else if (action == "PresentWindow")
                {
                    ZentatroNotifyIcon.BalloonTipClicked += BallonAction_PresentWindow;
                }
                else if (action == "SelectFile")
                {
                    ZentatroNotifyIcon.BalloonTipClicked += BallonAction_SelectFile;
                }
                else if (action == "SignIn")
                {
                    ZentatroNotifyIcon.BalloonTipClicked += BallonAction_SignIn;
                }
                else if (action == "ContactSupport")
                {
                    ZentatroNotifyIcon.BalloonTipClicked += BallonAction_ContactSupport;
                }

                
                ZentatroNotifyIcon.BalloonTipTitle = title;
                ZentatroNotifyIcon.BalloonTipText = message;
                ZentatroNotifyIcon.ShowBalloonTip(seconds*1000);
            }
            catch (Exception) { }
        }

        void conversionsUiList_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Clears only the processed stage, so in-progress rows come back after the rebuild.
        /// </summary>
        private void buttonClear_Click(object sender, EventArgs e)
        {
            ConversionsController.ClearConversions(ConversionsController.StageProcessed);
            ReloadConversionsList();
        }

        /// <summary>
        /// Restores the window from the tray on a click; it does not look at which button was used.
        /// </summary>
        void ZentatroNotifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            Activate();
            Show();
            WindowState = FormWindowState.Normal;
        }

        void ZentatroNotifyIcon_BalloonTipClicked(object sender, EventArgs e)
        {

        }

        void ZentatroNotifyIcon_BalloonTipClosed(object sender, EventArgs e)
        {

        }

        void ZentatroNotifyIcon_BalloonTipShown(object sender, EventArgs e)
        {

        }

        void ZentatroNotifyIcon_Click(object sender, EventArgs e)
        {

        }

        void ZentatroNotifyIcon_DoubleClick(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A double-click does the same as a single click.
        /// </summary>
        void ZentatroNotifyIcon_MouseDoubleClick_1(object sender, MouseEventArgs e)
        {
            Activate();
            Show();
            WindowState = FormWindowState.Normal;
        }

        void ZentatroNotifyIcon_MouseDown(object sender, MouseEventArgs e)
        {

        }

        void ZentatroNotifyIcon_MouseMove(object sender, MouseEventArgs e)
        {

        }

        void ZentatroNotifyIcon_MouseUp(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Same launch fallback as TrayUpgradeAccount, without hiding the window.
        /// </summary>
        void labelUpgradeAccount_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(SettingsController.GetUpgradeUrl(AuthenticationController.GetUserToken()));
            }
            catch(Exception)
            {
                try
                {
                    Process.Start("IExplore.exe", SettingsController.GetUpgradeUrl(AuthenticationController.GetUserToken()));
                }
                catch(Exception)
                {
                    MessageBox.Show("Please copy this link in your browser: " + SettingsController.GetUpgradeUrl(null), "Unable to start your browser");
                }
            }
        }

        /// <summary>
        /// Same launch fallback as TrayContactSupport, without hiding the window.
        /// </summary>
        void labelContactSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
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

        void Form1_Deactivate(object sender, EventArgs e)
        {

        }

        void conversionsUiList_MouseClick(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Keeps each column at a third of the width, e.g. 600 gives 200, 200 and 200; a zero width
        /// is ignored, and the count check skips any resize that happens before the constructor has
        /// added the three columns.
        /// </summary>
        void conversionsUiList_SizeChanged(object sender, EventArgs e)
        {
            if (conversionsUiList.Width > 0 && conversionsUiList.Columns.Count == 3)
            {
                conversionsUiList.Columns[0].Width = conversionsUiList.Width / 3;
                conversionsUiList.Columns[1].Width = conversionsUiList.Width / 3;
                conversionsUiList.Columns[2].Width = conversionsUiList.Width / 3;
            }
        }

        /// <summary>
        /// Cancels every attempt to drag a column edge and reports the current width as the new
        /// one, so the thirds set by conversionsUiList_SizeChanged stay fixed.
        /// </summary>
        void conversionsUiList_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            e.Cancel = true;
            if (e.ColumnIndex < 3)
            {
                e.NewWidth = conversionsUiList.Columns[e.ColumnIndex].Width;
            }
        }

        /// <summary>
        /// Rebuilds the file path from the Location column and the row text; for a converted row
        /// this is the original directory plus the converted name, e.g. C:\Docs and report.docx
        /// give C:\Docs\report.docx.
        /// </summary>
        void conversionsUiList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ListViewItem item = conversionsUiList.GetItemAt(e.X, e.Y);
            if (item == null)
            {
                return;
            }
            String path = Path.Combine(item.SubItems[1].Text, item.Text);
            PresentFolderAndSelect(path);
        }

        void conversionsUiList_Click(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Enter opens the selected row like a double-click; the local items is the current
        /// selection and hides the field of the same name, and with MultiSelect off it holds at
        /// most one row.
        /// </summary>
        void conversionsUiList_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                ListView.SelectedListViewItemCollection items = conversionsUiList.SelectedItems;

                foreach(ListViewItem item in items)
                {
                    String path = Path.Combine(item.SubItems[1].Text, item.Text);
                    PresentFolderAndSelect(path);
                }

                
            }
        }
    }
}
