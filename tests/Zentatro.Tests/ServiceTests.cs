/*
 * Runs the uploader program and the controllers end to end against one database and one signed-in
 * account. Each test signs in through AuthenticationController and starts uploads either by
 * running Uploader.exe or by calling ApiController directly. Jobs are recorded with
 * ConversionsController and moved forward by calling the tray window's private polling method. The
 * assertions read the stage lists and the Loaded* fields that LoadConversion fills. All three test
 * classes are in the "service" collection, so xUnit runs them one after another and they never
 * share the database at the same time.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Controllers;
using Xunit;

namespace Zentatro.Tests
{
    /// <summary>
    /// Sign-in, upload, conversion, download and account calls against the service's stand-in.
    /// </summary>
    [Collection("service")]
    public class ServiceTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a reset database.
        /// </summary>
        public ServiceTests()
        {
            Helpers.ResetDatabase();
        }

        /// <summary>
        /// Resets the database again because TrayTests and SignInTests call this from their own
        /// setup, not only from this class. The assertion stops the calling test at once if the
        /// sign-in is refused.
        /// </summary>
        internal static void SignIn(string username = "ana@zentatro.example", string password = "ana-secret")
        {
            Helpers.ResetDatabase();
            Assert.Equal(Messages.OK, AuthenticationController.Authenticate(username, password));
        }

        // runs the tray program's polling once, as its timer does
        static void Poll(RecentConversions form)
        {
            // Calls the private RetrieveConversions by reflection with a null sender and null
            // arguments. In these tests the first poll leaves an accepted job in process and the
            // second poll retrieves it, so tests poll twice.
            Helpers.Call(form, "RetrieveConversions", null, null);
        }

        static string OnlyJob(string stage)
        {
            // Assert.Single fails unless the stage holds exactly one job id, and returns that id.
            return Assert.Single(ConversionsController.GetConversions(stage));
        }

        [Fact]
        public void AuthenticateStoresTheAccountAndAWrongPasswordStoresNothing()
        {
            // A wrong password gets InvalidParametars back and leaves the process signed out.
            Assert.Equal(Messages.InvalidParametars, AuthenticationController.Authenticate("ana@zentatro.example", "wrong"));
            Assert.False(AuthenticationController.IsAuthenticated());

            Assert.Equal(Messages.OK, AuthenticationController.Authenticate("ana@zentatro.example", "ana-secret"));
            Assert.Equal("ana@zentatro.example", AuthenticationController.GetUserEmail());
            // A fresh account is unsubscribed and starts with no demo requests counted.
            Assert.False(AuthenticationController.IsSubscribed());
            Assert.Equal(0, ConversionsController.DemoConversionRequestsCount());
        }

        [Fact]
        public void UploadedFileIsConvertedAndDownloadedUnderTheNextFreeName()
        {
            SignIn();
            var original = Helpers.NewFile("report.pdf", Helpers.TextPdf);
            // Puts report.docx beside the original so the download cannot use that name and has to
            // take report (1).docx.
            var taken = Path.Combine(Path.GetDirectoryName(original), "report.docx");
            File.WriteAllText(taken, "an earlier result");

            // A successful upload prints nothing and leaves exactly one job in process.
            Assert.Equal("", Helpers.Run("Uploader.exe", "2DOCX \"" + original + "\""));
            var id = OnlyJob(ConversionsController.StageInProcess);
            // An accepted upload is keyed by the id the service returned, which is not a GUID.
            // Compare the missing-file test, where the id is a GUID.
            Assert.False(Guid.TryParse(id, out _));
            // LoadConversion fills the static Loaded* fields that the following assertions read.
            ConversionsController.LoadConversion(id);
            Assert.Equal(original, ConversionsController.LoadedOriginalPath);

            using (var form = new RecentConversions())
            {
                // The first poll keeps the job in process, and the second poll retrieves and
                // downloads it.
                Poll(form);
                Assert.Equal(id, OnlyJob(ConversionsController.StageInProcess));
                Poll(form);
            }
            Assert.Equal(id, OnlyJob(ConversionsController.StageRetrieved));
            ConversionsController.LoadConversion(id);
            Assert.Equal(Messages.ConversionSucceeded, ConversionsController.LoadedMessage);
            Assert.Equal(Path.Combine(Path.GetDirectoryName(original), "report (1).docx"), ConversionsController.LoadedConvertedPath);
            // The downloaded result holds the same text as the PDF fixture.
            Assert.Equal(Helpers.TextPdf, File.ReadAllText(ConversionsController.LoadedConvertedPath));
            // the upload is deleted once it is retrieved
            Assert.Equal(Messages.InvalidParametars, ApiController.DeleteFile(AuthenticationController.GetUserToken(), id).message);
        }

        [Fact]
        public void PollingKeepsItsOwnJobWhileAnotherThreadLoadsANewOne()
        {
            SignIn();
            var original = Helpers.NewFile("report.pdf", Helpers.TextPdf);
            // Uploads and converts directly, then records the job by hand so that polling finds it
            // in process.
            var id = ApiController.UploadFile(original).value;
            Assert.Equal(Messages.OK, ApiController.ConvertFile(id, "2DOCX").message);
            ConversionsController.CreateJob(id, original, "2DOCX", Messages.OK, ConversionsController.StageInProcess);
            // This second job is only there to be loaded over and over while the worker polls. Its
            // path is never read as a file.
            ConversionsController.CreateJob("new", "/docs/new.pdf", "2XLSX", Messages.OK, ConversionsController.StageUploading);

            using (var form = new RecentConversions())
            {
                // the worker polls on its own thread while the window's timer loads the new job
                var worker = new Thread(() => { Poll(form); Poll(form); });
                worker.Start();
                // The main thread keeps loading "new" for as long as the worker runs, so the
                // shared Loaded* fields keep changing under the polling.
                while (worker.IsAlive)
                    ConversionsController.LoadConversion("new");
            }
            ConversionsController.LoadConversion(id);
            Assert.Equal(Messages.ConversionSucceeded, ConversionsController.LoadedMessage);
            // Reloading the job shows that its result was stored under its own id and beside its
            // own original, not under new.pdf. No report.docx exists here, so only the extension
            // changes.
            Assert.Equal(Path.ChangeExtension(original, "docx"), ConversionsController.LoadedConvertedPath);
        }

        [Fact]
        public void RefusedConversionLeavesTheJobRetrievedAndDeletesTheUpload()
        {
            SignIn();
            var first = Helpers.NewFile("first.pdf", Helpers.TextPdf);
            var second = Helpers.NewFile("second.pdf", Helpers.TextPdf);
            Helpers.Run("Uploader.exe", "2DOCX \"" + first + "\"");
            // The first upload is accepted and stays in process, which occupies the account's one
            // conversion slot.
            var running = OnlyJob(ConversionsController.StageInProcess);

            // a free account converts one file at a time
            Helpers.Run("Uploader.exe", "2DOCX \"" + second + "\"");
            // The refused second job goes straight to retrieved and never waits in process.
            var refused = OnlyJob(ConversionsController.StageRetrieved);
            ConversionsController.LoadConversion(refused);
            Assert.Equal(Messages.SimultaneousConversionsLimitExceeded, ConversionsController.LoadedMessage);
            // The refused upload is already gone on the server, so deleting it again gets
            // InvalidParametars back.
            Assert.Equal(Messages.InvalidParametars, ApiController.DeleteFile(AuthenticationController.GetUserToken(), refused).message);
            // The running upload still exists. Deleting it returns OK and leaves nothing behind on
            // the server.
            Assert.Equal(Messages.OK, ApiController.DeleteFile(AuthenticationController.GetUserToken(), running).message);
        }

        [Fact]
        public void MissingFileLeavesTheJobRetrievedWithALocalError()
        {
            SignIn();
            // The path has no quotes and names no existing file, so nothing is uploaded.
            Helpers.Run("Uploader.exe", "2DOCX /no/such/file.pdf");
            var id = OnlyJob(ConversionsController.StageRetrieved);
            // The id is a GUID made locally, because the service never issued one.
            Assert.True(Guid.TryParse(id, out _));
            ConversionsController.LoadConversion(id);
            Assert.Equal(Messages.LocalApplicationError, ConversionsController.LoadedMessage);
        }

        [Fact]
        public void WeeklyLimitRefusesTheNextConversion()
        {
            // Uses the second test account, whose weekly allowance this test uses up.
            SignIn("ben@zentatro.example", "ben-secret");
            var token = AuthenticationController.GetUserToken();
            var id = ApiController.UploadFile(Helpers.NewFile("a.pdf", Helpers.TextPdf)).value;
            string message;
            // each conversion is asked about until it is finished, so that the next may start
            while ((message = ApiController.ConvertFile(id, "2TXT").message) == Messages.OK)
            {
                // Two status queries finish each conversion, just as two polls do, so the next
                // ConvertFile is not refused for running at the same time.
                ApiController.GetConversionStatus(token, id, "2TXT");
                ApiController.GetConversionStatus(token, id, "2TXT");
            }
            // The loop stops at the first message that is not OK, and that message must be the
            // weekly limit, not some other refusal.
            Assert.Equal(Messages.ConversionsLimitExceeded, message);
            Assert.Equal(0, AuthenticationController.GetRemainingConversionsCount());
        }

        [Fact]
        public void PollingRetrievesFailedScannedAndUnknownConversions()
        {
            SignIn();
            // This job's id was never issued by the service, so retrieving it has to fail.
            ConversionsController.CreateJob("unknown", "/docs/gone.pdf", "2DOCX", Messages.OK, ConversionsController.StageInProcess);
            using (var form = new RecentConversions())
            {
                // Each case pairs a file with the message it must end with: a plain text file
                // fails to convert, and a scanned PDF needs OCR.
                foreach (var test in new[] { Tuple.Create("notes.txt", "plain text", Messages.ConversionFailed), Tuple.Create("scan.pdf", Helpers.ScannedPdf, Messages.ConversionRequiresOCR) })
                {
                    var id = ApiController.UploadFile(Helpers.NewFile(test.Item1, test.Item2)).value;
                    Assert.Equal(Messages.OK, ApiController.ConvertFile(id, "2DOCX").message);
                    ConversionsController.CreateJob(id, "/docs/" + test.Item1, "2DOCX", Messages.OK, ConversionsController.StageInProcess);
                    Poll(form);
                    Poll(form);
                    ConversionsController.LoadConversion(id);
                    Assert.Equal(test.Item3, ConversionsController.LoadedMessage);
                    // Failed jobs are also moved to retrieved, so polling stops asking about them.
                    Assert.Equal(ConversionsController.StageRetrieved, ConversionsController.LoadedStage);
                }
            }
            ConversionsController.LoadConversion("unknown");
            // The unknown job is retrieved with InvalidParametars as its message.
            Assert.Equal(Messages.InvalidParametars, ConversionsController.LoadedMessage);
        }

        [Fact]
        public void RemainingCountIsTheAccountsAndSignOutClearsEverything()
        {
            SignIn();
            var token = AuthenticationController.GetUserToken();
            // A signed-in free account has between 1 and 10 conversions left.
            Assert.InRange(AuthenticationController.GetRemainingConversionsCount(), 1, 10);
            ConversionsController.CreateJob("f1", "/docs/a.pdf", "2DOCX", Messages.OK, ConversionsController.StageInProcess);

            Assert.True(AuthenticationController.SignOut());
            // Signing out invalidated the token on the server, so invalidating it again is
            // refused.
            Assert.Equal(Messages.InvalidUserToken, ApiController.InvalidateToken(token).message);
            Assert.Empty(ConversionsController.GetActiveConversions());
            Assert.False(AuthenticationController.IsAuthenticated());
            // With no account signed in, the remaining count is -1.
            Assert.Equal(-1, AuthenticationController.GetRemainingConversionsCount());
        }
    }
}
