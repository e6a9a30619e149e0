/*
 * Drives the RecentConversions tray window inside the test process. The constructor signs in a
 * free account and builds one window per test. Tests call its private handlers with Helpers.Call,
 * read its private controls with Helpers.Field, and record which link or program a handler opens
 * with Helpers.Opened. Jobs are put straight into a chosen stage with ConversionsController, and
 * Announce then runs the refresh the window would run. The assertions check stage moves, balloon
 * titles and pop-up forms. Account type and demo count are changed with SQL. Dispose releases the
 * window and every form still open, so pop-ups from one test are not counted in the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Controllers;
using Xunit;

namespace Zentatro.Tests
{
    /// <summary>
    /// The tray program's window, pop-ups and links, through their own handlers on the display.
    /// </summary>
    [Collection("service")]
    public class TrayTests : IDisposable
    {
        readonly RecentConversions form;
        /// <summary>
        /// Keeps the token from the start of the test so tests can check afterwards that sign-out
        /// invalidated it.
        /// </summary>
        readonly string token;

        public TrayTests()
        {
            ServiceTests.SignIn();
            token = AuthenticationController.GetUserToken();
            // The window is built after the sign-in, so it sees a signed-in free account.
            form = new RecentConversions();
        }

        public void Dispose()
        {
            form.Dispose();
            // Copies the collection first, because disposing a form removes it from
            // Application.OpenForms while the loop is still going through it.
            foreach (var popUp in Application.OpenForms.Cast<Form>().ToList())
                popUp.Dispose();
        }

        NotifyIcon Tray
        {
            get { return Helpers.Field<NotifyIcon>(form, "ZentatroNotifyIcon"); }
        }

        ListView List
        {
            get { return Helpers.Field<ListView>(form, "conversionsUiList"); }
        }

        static void SetDemoCount(int count)
        {
            // The update has no WHERE clause, so it sets the count on every Account row.
            Helpers.Sql("update Account set demoConversionCount = '" + count + "'");
        }

        static void Subscribe()
        {
            // Tests build a new RecentConversions after this call to see how a subscribed account
            // behaves.
            Helpers.Sql("update Account set type = '" + User.Subscribed + "'");
        }

        string ClickBalloon()
        {
            // Raises the balloon click through the NotifyIcon's protected OnBalloonTipClicked and
            // returns what the handler opened.
            return Helpers.Opened(() => Helpers.Call(Tray, "OnBalloonTipClicked", EventArgs.Empty));
        }

        void Announce(string stage)
        {
            // The uploading stage runs RefreshNewConversions. Any other stage runs
            // RefreshRetrievedConversions.
            Helpers.Call(form, stage == ConversionsController.StageUploading ? "RefreshNewConversions" : "RefreshRetrievedConversions", null, null);
        }

        [Fact]
        public void WindowListsActiveJobsFirstAndClearRemovesTheProcessedOnes()
        {
            ConversionsController.CreateJob("done", "/docs/a.pdf", "2DOCX", Messages.OK, ConversionsController.StageProcessed);
            // The job is walked through retrieved to processed so that it carries a converted path
            // for its row.
            ConversionsController.MarkConversionAsRetrieved("done", Messages.ConversionSucceeded, "/docs/a.docx");
            ConversionsController.MarkConversionAsProcessed("done");
            // A processed upload-only job, which the list must leave out.
            ConversionsController.CreateJob("stored", "/docs/s.pdf", "2UPLOAD", Messages.OK, ConversionsController.StageProcessed);
            ConversionsController.CreateJob("running", "/docs/b.pdf", "2DOCX", Messages.OK, ConversionsController.StageInProcess);

            using (var tray = new RecentConversions())
            {
                // shown as Application.Run shows it, it hides itself
                tray.Show();
                // Show is called the way Application.Run calls it, and the window hides itself so
                // it starts in the tray.
                Assert.False(tray.Visible);
                var list = Helpers.Field<ListView>(tray, "conversionsUiList");
                // Each row holds the file name, the folder and the status. The active job comes
                // first, the converted job's row shows the result's name, and the upload-only job
                // has no row.
                Assert.Equal(new[] { "b.pdf|/docs|In progress", "a.docx|/docs|Converted" },
                    list.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))));
                Assert.All(list.Items.Cast<ListViewItem>(), i => Assert.True(list.SmallImageList.Images.ContainsKey(i.ImageKey)));

                // Clicking the tray icon shows the window.
                Helpers.Call(tray, "ZentatroNotifyIcon_MouseClick", null, null);
                Assert.True(tray.Visible);

                Helpers.Call(tray, "buttonClear_Click", null, null);
                // Clear removes the processed row and keeps the running one.
                Assert.Equal(new[] { "b.pdf" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
            }
        }

        [Fact]
        public void NewConversionIsAnnouncedAndPastTheDemoMaximumThePopUpShows()
        {
            ConversionsController.CreateJob("a", "/docs/a.pdf", "2DOCX", Messages.OK, ConversionsController.StageUploading);
            Announce(ConversionsController.StageUploading);
            // Announcing moves the job from uploading to the to-process stage, and the demo
            // request count goes from 0 to 1.
            Assert.Equal(new[] { "a" }, ConversionsController.GetConversions(ConversionsController.StageToProcess));
            Assert.Equal("\"a.pdf\" is being processed.", Tray.BalloonTipTitle);
            Assert.Equal(1, ConversionsController.DemoConversionRequestsCount());

            ConversionsController.CreateJob("s", "/docs/s.pdf", "2UPLOAD", Messages.OK, ConversionsController.StageUploading);
            Announce(ConversionsController.StageUploading);
            Assert.Equal("\"s.pdf\" is being uploaded.", Tray.BalloonTipTitle);
            // An upload-only job does not count as a demo request.
            Assert.Equal(1, ConversionsController.DemoConversionRequestsCount());

            // Puts the count exactly at the maximum M.
            SetDemoCount(SettingsController.GetMaxDemoConversionRequestsCount());
            ConversionsController.CreateJob("b", "/docs/b.pdf", "2DOCX", Messages.OK, ConversionsController.StageUploading);
            Announce(ConversionsController.StageUploading);
            // The count still rises, from M to M+1, and the pre-conversion pop-up opens. The
            // balloon title keeps the earlier text, so no new balloon was shown.
            Assert.Equal(SettingsController.GetMaxDemoConversionRequestsCount() + 1, ConversionsController.DemoConversionRequestsCount());
            Assert.Single(Application.OpenForms.OfType<PreConversionPopUp>());
            Assert.Equal("\"s.pdf\" is being uploaded.", Tray.BalloonTipTitle);
        }

        [Fact]
        public void RetrievedJobsAreAnnouncedWithTheirClickActions()
        {
            // A real file is needed so the balloon click has something to select.
            var converted = Helpers.NewFile("a.docx", "result");
            ConversionsController.CreateJob("a", "/docs/a.pdf", "2DOCX", Messages.OK, ConversionsController.StageInProcess);
            ConversionsController.MarkConversionAsRetrieved("a", Messages.ConversionSucceeded, converted);
            Announce(ConversionsController.StageRetrieved);
            // Announcing a retrieved job moves it to processed.
            Assert.Equal(new[] { "a" }, ConversionsController.GetConversions(ConversionsController.StageProcessed));
            Assert.Equal("\"a.docx\" is converted.", Tray.BalloonTipTitle);
            // Clicking the balloon asks explorer to select the converted file.
            Assert.Contains("explorer.exe /select, " + converted, ClickBalloon());

            ConversionsController.CreateJob("s", "/docs/s.pdf", "2UPLOAD", Messages.OK, ConversionsController.StageRetrieved);
            Announce(ConversionsController.StageRetrieved);
            Assert.Equal("\"s.pdf\" is uploaded.", Tray.BalloonTipTitle);

            // This job was refused for the limit. Its balloon says so, and clicking it opens the
            // upgrade link with the token.
            ConversionsController.CreateJob("l", "/docs/l.pdf", "2DOCX", Messages.ConversionsLimitExceeded, ConversionsController.StageRetrieved);
            Announce(ConversionsController.StageRetrieved);
            Assert.Equal("You cannot convert \"l.pdf\" right now.", Tray.BalloonTipTitle);
            Assert.Contains(SettingsController.GetUpgradeUrl(token), ClickBalloon());
        }

        [Fact]
        public void SubscribedUsersFailedConversionOffersSupport()
        {
            // A new window is built after subscribing, so it sees the subscribed account.
            Subscribe();
            using (var subscribed = new RecentConversions())
            {
                ConversionsController.CreateJob("f", "/docs/f.pdf", "2DOCX", Messages.ConversionFailed, ConversionsController.StageRetrieved);
                Helpers.Call(subscribed, "RefreshRetrievedConversions", null, null);
                var tray = Helpers.Field<NotifyIcon>(subscribed, "ZentatroNotifyIcon");
                Assert.Equal("\"f.pdf\" conversion has failed.", tray.BalloonTipTitle);
                // A failed conversion of a subscribed account links to support, and the link
                // carries no token.
                Assert.Contains(SettingsController.GetSupportUrl(null), Helpers.Opened(() => Helpers.Call(tray, "OnBalloonTipClicked", EventArgs.Empty)));
            }
        }

        [Fact]
        public void PastTheDemoMaximumFreeUsersGetThePostConversionPopUps()
        {
            // Puts the count one past the maximum, so every retrieved job after this counts as
            // past it.
            SetDemoCount(SettingsController.GetMaxDemoConversionRequestsCount() + 1);
            ConversionsController.CreateJob("a", "/docs/a.pdf", "2DOCX", Messages.OK, ConversionsController.StageInProcess);
            ConversionsController.MarkConversionAsRetrieved("a", Messages.ConversionSucceeded, "/docs/a.docx");
            ConversionsController.CreateJob("o", "/docs/o.pdf", "2DOCX", Messages.ConversionRequiresOCR, ConversionsController.StageRetrieved);
            Announce(ConversionsController.StageRetrieved);
            // Each retrieved job gets a post-conversion pop-up: the success shows its file name,
            // and the OCR refusal shows its OCR picture. Both jobs leave the retrieved stage.
            var popUps = Application.OpenForms.OfType<PostConversionPopUp>().ToList();
            Assert.Equal(2, popUps.Count);
            Assert.Contains(popUps, p => Helpers.Field<Label>(p, "labelFileName").Text == "a.docx");
            Assert.Contains(popUps, p => Helpers.Field<PictureBox>(p, "pictureBoxOCR").Visible);
            Assert.Empty(ConversionsController.GetConversions(ConversionsController.StageRetrieved));
        }

        [Fact]
        public void OnlyFreeUsersGetUpgradeSuggestions()
        {
            // The window built for the free account runs upgrade suggestions, while a window for a
            // subscribed account does not.
            Assert.True(Helpers.Field<Timer>(form, "upgradeSuggestionsTimer").Enabled);
            Subscribe();
            using (var subscribed = new RecentConversions())
                Assert.False(Helpers.Field<Timer>(subscribed, "upgradeSuggestionsTimer").Enabled);
        }

        [Fact]
        public void SignOutAsksOnlyWhileAJobIsActiveAndClearsTheAccount()
        {
            // An active job makes sign-out ask for confirmation first.
            ConversionsController.CreateJob("a", "/docs/a.pdf", "2DOCX", Messages.OK, ConversionsController.StageInProcess);
            // the confirmation is answered Yes as soon as it shows
            var answer = new Timer { Interval = 200 };
            bool asked = false;
            answer.Tick += (s, e) =>
            {
                // Collects the buttons first, because clicking Yes closes the box and changes
                // Application.OpenForms.
                foreach (var yes in Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.OfType<Button>()).Where(b => b.Text == "Yes").ToList())
                {
                    asked = true;
                    yes.PerformClick();
                }
            };
            answer.Start();
            // Returns only after the confirmation box has been answered.
            Helpers.Call(form, "TraySignOut", null, null);
            answer.Stop();
            Assert.True(asked);
            Assert.False(AuthenticationController.IsAuthenticated());
            // Signing out removes the active job and invalidates the token on the server.
            Assert.Empty(ConversionsController.GetActiveConversions());
            Assert.Equal(Messages.InvalidUserToken, ApiController.InvalidateToken(token).message);

            // with nothing active the program exits at once
            using (var idle = new RecentConversions())
            {
                // Shows the window first so that hiding it on exit can be checked.
                Helpers.Call(idle, "ZentatroNotifyIcon_MouseClick", null, null);
                // Sign-out already removed the job, so exit does not ask for confirmation.
                Helpers.Call(idle, "TrayExit", null, null);
                Assert.False(idle.Visible);
            }
        }

        [Fact]
        public void DisposingTheWindowDisposesItsTrayIcon()
        {
            // left to the finalizer, the icon keeps the process from ending after Exit or Sign out
            bool disposed = false;
            // Subscribes before disposing, so the event records the icon's disposal.
            Tray.Disposed += (s, e) => disposed = true;
            form.Dispose();
            Assert.True(disposed);
        }

        [Fact]
        public void PopUpsShowTheirViewsAndCloseFromTheirCloseButton()
        {
            var pre = new PreConversionPopUp();
            pre.Show();
            // The pre-conversion pop-up shows exactly one of its three pictures.
            Assert.Single(new[] { "pictureBoxOCR", "pictureBoxSpeed", "pictureBoxMulti" }, n => Helpers.Field<PictureBox>(pre, n).Visible);
            Helpers.Call(pre, "pictureBoxClose_Click", null, null);
            Assert.True(pre.IsDisposed);

            // The success pop-up takes the file name, its path and the number of conversions left,
            // and shows the number as text.
            var success = new PostConversionPopUp("a.docx", "/docs/a.docx", 3);
            success.Show();
            Assert.Equal("3", Helpers.Field<Label>(success, "labelConversionsLeft").Text);
            Assert.Equal("a.docx", Helpers.Field<Label>(success, "labelFileName").Text);
            Helpers.Call(success, "pictureBoxClose_Click", null, null);
            Assert.True(success.IsDisposed);

            // Each refusal message shows its own picture, with the file name in the label that
            // cannot be clicked.
            foreach (var view in new[] { Tuple.Create(Messages.ConversionRequiresOCR, "pictureBoxOCR"), Tuple.Create(Messages.ConversionsLimitExceeded, "pictureBoxLimit"),
                Tuple.Create(Messages.ConversionTimedout, "pictureBoxQueue"), Tuple.Create(Messages.SimultaneousConversionsLimitExceeded, "pictureBoxMulti") })
            {
                var notice = new PostConversionPopUp("a.pdf", view.Item1);
                notice.Show();
                Assert.Equal("a.pdf", Helpers.Field<Label>(notice, "labelFileNameNonClickable").Text);
                Assert.True(Helpers.Field<PictureBox>(notice, view.Item2).Visible);
                Helpers.Call(notice, "pictureBoxClose_Click", null, null);
                Assert.True(notice.IsDisposed);
            }
        }

        [Fact]
        public void RowAsksExplorerToSelectItsFileUnlessTheFileIsGone()
        {
            var converted = Helpers.NewFile("a.docx", "result");
            ConversionsController.CreateJob("a", "/docs/a.pdf", "2DOCX", Messages.OK, ConversionsController.StageInProcess);
            ConversionsController.MarkConversionAsRetrieved("a", Messages.ConversionSucceeded, converted);
            ConversionsController.MarkConversionAsProcessed("a");
            // the row's folder is the original's, which is where the result is downloaded
            Helpers.Sql("update Conversions set originalPath = '" + Path.ChangeExtension(converted, ".pdf") + "'");
            // Rebuilds the list so it holds the job with the changed path.
            Helpers.Call(form, "ReloadConversionsList");
            // The window is shown so the row gets real bounds for the double-click point.
            form.Show();
            var row = List.Items[0];
            row.Selected = true;

            // Pressing Enter on the selected row asks explorer to select the file.
            Assert.Contains("explorer.exe /select, " + converted, Helpers.Opened(() => Helpers.Call(form, "conversionsUiList_KeyPress", null, new KeyPressEventArgs('\r'))));
            // A point 5 pixels in from the row's left edge and halfway down its height, so
            // hit-testing finds the row.
            var center = new System.Drawing.Point(row.Bounds.X + 5, row.Bounds.Y + row.Bounds.Height / 2);
            Assert.Contains("explorer.exe /select, " + converted, Helpers.Opened(() => Helpers.Call(form, "conversionsUiList_MouseDoubleClick", null, new MouseEventArgs(MouseButtons.Left, 2, center.X, center.Y, 0))));

            File.Delete(converted);
            Helpers.Call(form, "conversionsUiList_KeyPress", null, new KeyPressEventArgs('\r'));
            // Once the file is gone, a balloon says it cannot be found and nothing is opened.
            Assert.Equal("Unable to find the file.", Tray.BalloonTipTitle);
        }

        [Fact]
        public void LinksOpenWithTheSignedInUsersToken()
        {
            // The upgrade link carries the signed-in account's token.
            var upgrade = SettingsController.GetUpgradeUrl(token);
            // Mono can't open a link through the desktop, so the programs fall back to Internet
            // Explorer, where the support and home links leave the token out.
            var support = SettingsController.GetSupportUrl(null);
            // The tray menu items and the window's links open the matching pages.
            Assert.Contains(upgrade, Helpers.Opened(() => Helpers.Call(form, "TrayUpgradeAccount", null, null)));
            Assert.Contains(support, Helpers.Opened(() => Helpers.Call(form, "TrayContactSupport", null, null)));
            Assert.Contains(SettingsController.GetHomePageUrl(null), Helpers.Opened(() => Helpers.Call(form, "TrayVisitZentatro", null, null)));
            Assert.Contains(upgrade, Helpers.Opened(() => Helpers.Call(form, "labelUpgradeAccount_LinkClicked", null, null)));
            Assert.Contains(support, Helpers.Opened(() => Helpers.Call(form, "labelContactSupport_LinkClicked", null, null)));

            using (var pre = new PreConversionPopUp())
                Assert.Contains(upgrade, Helpers.Opened(() => Helpers.Call(pre, "pictureBoxUpgrade_Click", null, null)));
            using (var post = new PostConversionPopUp("a.pdf", Messages.ConversionRequiresOCR))
            {
                Assert.Contains(upgrade, Helpers.Opened(() => Helpers.Call(post, "pictureBoxUpgrade_Click", null, null)));
                // The OCR help picture opens the OCR information link.
                Assert.Contains(SettingsController.GetOcrInfoLink(), Helpers.Opened(() => Helpers.Call(post, "pictureBoxOcrHelp_Click", null, null)));
            }
        }
    }
}
