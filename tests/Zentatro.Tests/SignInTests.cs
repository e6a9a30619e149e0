/*
 * Tests the sign-in flow both through separate programs and through a SignInForm built inside the
 * test process. Tests that start Zentatro.exe or Uploader.exe wait for the sign-in window those
 * programs open and type into it with Helpers.SignInThroughWindow. The other tests fill the form's
 * private text boxes and call its click handler by reflection. Dispose ends the started programs
 * after every test, so a window left open is never found by the next test's search.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Authenticator;
using Controllers;
using Xunit;

namespace Zentatro.Tests
{
    /// <summary>
    /// The sign-in program that AuthenticationController.SignIn starts, against the service's
    /// stand-in; a user's typing is played by xdotool on the display.
    /// </summary>
    [Collection("service")]
    public class SignInTests : IDisposable
    {
        public SignInTests()
        {
            Helpers.ResetDatabase();
        }

        public void Dispose()
        {
            // xUnit calls this after every test, including a failed one, so no program outlives
            // its test.
            Helpers.EndPrograms();
        }

        // signs in through a window of this process, kept off the display so that xdotool finds only
        // the sign-in program's: the message it shows, or null once it closed
        static string SignInWith(string username, string password)
        {
            using (var form = new SignInForm())
            {
                Helpers.Field<TextBox>(form, "textBoxUsername").Text = username;
                Helpers.Field<TextBox>(form, "textBoxPassword").Text = password;
                Helpers.Call(form, "buttonSignIn_Click", null, EventArgs.Empty);
                // A successful sign-in disposes the form, which gives null here. A refusal leaves
                // the form open, and its message label is read instead.
                return form.IsDisposed ? null : Helpers.Field<Label>(form, "labelMessage").Text;
            }
        }

        [Fact]
        public void SignedOutZentatroStartsAfterASignInAndEndsWhenTheWindowIsClosed()
        {
            var tray = Helpers.Start("Zentatro.exe");
            // xdotool waits until a visible window with this title exists and then kills it. That
            // closes the sign-in without answering it.
            System.Diagnostics.Process.Start("xdotool", "search --sync --onlyvisible --name \"Sign in to Zentatro\" windowkill").WaitForExit();
            // Left signed out, the tray program ends within 20 seconds.
            Assert.True(tray.WaitForExit(20000));
            Assert.False(AuthenticationController.IsAuthenticated());

            tray = Helpers.Start("Zentatro.exe");
            Helpers.SignInThroughWindow("ana@zentatro.example", "ana-secret");
            // After a good sign-in the tray program keeps running; it is still alive after 5
            // seconds.
            Assert.False(tray.WaitForExit(5000));
            Assert.Equal("ana@zentatro.example", AuthenticationController.GetUserEmail());
        }

        [Fact]
        public void SignedOutUploaderSignsInThenUploads()
        {
            var uploader = Helpers.Start("Uploader.exe", "2DOCX \"" + Helpers.NewFile("a.pdf", Helpers.TextPdf) + "\"");
            Helpers.SignInThroughWindow("ana@zentatro.example", "ana-secret");
            // The uploader goes on with its upload after the sign-in and then exits.
            Assert.True(uploader.WaitForExit(30000));
            var id = Assert.Single(ConversionsController.GetActiveConversions());
            // Deletes the upload so that nothing is left on the server for later tests.
            Assert.True(ApiController.DeleteFile(AuthenticationController.GetUserToken(), id).message == Messages.OK);
        }

        [Fact]
        public void RefusalIsShownAndTheWindowStaysOpen()
        {
            Assert.Equal(Messages.InvalidParametars, SignInWith("ana@zentatro.example", "wrong"));
            // Empty fields are refused with the same message as a wrong password.
            Assert.Equal(Messages.InvalidParametars, SignInWith("", ""));
            Assert.False(AuthenticationController.IsAuthenticated());
            // Refused usernames are never added to the autocomplete list.
            Assert.Empty(AuthenticationController.LoadAutoCompleteCollection());
        }

        [Fact]
        public void GoodSignInClosesTheWindowAndTheUsernameIsOfferedNextTime()
        {
            Assert.Null(SignInWith("ana@zentatro.example", "ana-secret"));
            Assert.True(AuthenticationController.IsAuthenticated());
            // the username is offered next time, and is not stored again
            using (var next = new SignInForm())
                Assert.Equal(new[] { "ana@zentatro.example" }, Helpers.Field<TextBox>(next, "textBoxUsername").AutoCompleteCustomSource.Cast<string>());
            Helpers.ResetDatabase();
            // Stores the username beforehand so that the next successful sign-in would add a
            // duplicate if it stored it again.
            AuthenticationController.StoreToAutoCompleteCollection("ana@zentatro.example");
            Assert.Null(SignInWith("ana@zentatro.example", "ana-secret"));
            Assert.Single(AuthenticationController.LoadAutoCompleteCollection());
        }

        [Fact]
        public async Task SignInBalloonSignsOutAndOpensTheWindowAgain()
        {
            // Signs in as the first account, whose token must end up invalidated.
            ServiceTests.SignIn();
            var oldToken = AuthenticationController.GetUserToken();
            using (var form = new RecentConversions())
            {
                // Typing runs on another task so that the balloon handler can be called on this
                // thread while the sign-in window it opens gets answered.
                var typing = Task.Run(() => Helpers.SignInThroughWindow("ben@zentatro.example", "ben-secret"));
                Helpers.Call(form, "BallonAction_SignIn", null, null);
                await typing;
            }
            // The first account's token has been invalidated on the server, and the second account
            // is now signed in.
            Assert.Equal(Messages.InvalidUserToken, ApiController.InvalidateToken(oldToken).message);
            Assert.Equal("ben@zentatro.example", AuthenticationController.GetUserEmail());
        }
    }
}
