/*
 * Each test adds rows through the controllers or through raw SQL, then checks what the controllers
 * read back, so it relies only on its own inserts. The tests trace one job through every stage,
 * check loading, clearing and the demo counter, count open descriptors on the database file around
 * account reads, and run the uploader and the log directly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Controllers;
using Xunit;

namespace Zentatro.Tests
{
    /// <summary>
    /// The local database calls of the controllers, through the SQL Server Compact stand-in, on the
    /// test folder's database.
    /// </summary>
    public class ControllersTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so the three tables are emptied before each
        /// one. Because Helpers turns off parallel runs, no test sees another test's rows.
        /// </summary>
        public ControllersTests()
        {
            Helpers.ResetDatabase();
        }

        [Fact]
        public void JobMovesThroughItsStages()
        {
            // The job starts under the id "ticket" in the uploading stage, and ReplaceTempoaryId
            // renames it so that the later calls use f1.
            Assert.True(ConversionsController.CreateJob("ticket", "/docs/a.pdf", "2DOCX", Messages.OK, ConversionsController.StageUploading));
            Assert.Equal(new[] { "ticket" }, ConversionsController.GetConversions(ConversionsController.StageUploading));
            Assert.True(ConversionsController.ReplaceTempoaryId("ticket", "f1"));
            Assert.Equal(new[] { "f1" }, ConversionsController.GetConversions(ConversionsController.StageUploading));

            // After MarkConversionAsToProcess the job counts as active. After
            // MarkConversionAsProcessing it is listed under StageInProcess, and
            // MarkConversionAsInProcess keeps it active.
            Assert.True(ConversionsController.MarkConversionAsToProcess("f1"));
            Assert.Equal(new[] { "f1" }, ConversionsController.GetActiveConversions());
            Assert.True(ConversionsController.MarkConversionAsProcessing("f1"));
            Assert.Equal(new[] { "f1" }, ConversionsController.GetConversions(ConversionsController.StageInProcess));
            Assert.True(ConversionsController.MarkConversionAsInProcess("f1"));
            Assert.Equal(new[] { "f1" }, ConversionsController.GetActiveConversions());

            // A retrieve with a converted path takes the job out of the active list.
            // LoadConversion then fills the static Loaded fields, which are compared as one array
            // in field order.
            Assert.True(ConversionsController.MarkConversionAsRetrieved("f1", Messages.ConversionSucceeded, "/docs/a.docx"));
            Assert.Empty(ConversionsController.GetActiveConversions());
            Assert.True(ConversionsController.LoadConversion("f1"));
            Assert.Equal(new[] { Messages.ConversionSucceeded, "/docs/a.pdf", "2DOCX", "/docs/a.docx", ConversionsController.StageRetrieved },
                new[] { ConversionsController.LoadedMessage, ConversionsController.LoadedOriginalPath, ConversionsController.LoadedConversionType, ConversionsController.LoadedConvertedPath, ConversionsController.LoadedStage });

            // the two-argument form keeps the converted path
            Assert.True(ConversionsController.MarkConversionAsRetrieved("f1", Messages.ConversionFailed));
            // Marking the job processed after the second retrieve changes only its stage; the
            // message stays the failed one and the path stays the one from the first retrieve.
            Assert.True(ConversionsController.MarkConversionAsProcessed("f1"));
            Assert.True(ConversionsController.LoadConversion("f1"));
            Assert.Equal(Messages.ConversionFailed, ConversionsController.LoadedMessage);
            Assert.Equal("/docs/a.docx", ConversionsController.LoadedConvertedPath);
            Assert.Equal(ConversionsController.StageProcessed, ConversionsController.LoadedStage);
        }

        [Fact]
        public void LoadingAnUnknownJobFailsAndANewJobHasNoConvertedPath()
        {
            // The job is created directly in StageInProcess with no converted path, so its loaded
            // path is expected to be null. An unknown id makes LoadConversion return false.
            ConversionsController.CreateJob("f1", "/docs/a.pdf", "2DOCX", Messages.OK, ConversionsController.StageInProcess);
            Assert.False(ConversionsController.LoadConversion("unknown"));
            Assert.True(ConversionsController.LoadConversion("f1"));
            Assert.Null(ConversionsController.LoadedConvertedPath);
            Assert.Equal(ConversionsController.StageInProcess, ConversionsController.LoadedStage);
        }

        [Fact]
        public void ClearingByStageKeepsTheOthersAndClearingAllEmptiesTheList()
        {
            ConversionsController.CreateJob("done", "/docs/a.pdf", "2DOCX", Messages.ConversionSucceeded, ConversionsController.StageProcessed);
            ConversionsController.CreateJob("running", "/docs/b.pdf", "2DOCX", Messages.OK, ConversionsController.StageInProcess);

            // Clearing one stage removes only that stage's rows, so the running job stays;
            // ClearConversions with no argument then removes it too.
            Assert.True(ConversionsController.ClearConversions(ConversionsController.StageProcessed));
            Assert.Empty(ConversionsController.GetConversions(ConversionsController.StageProcessed));
            Assert.Equal(new[] { "running" }, ConversionsController.GetActiveConversions());

            Assert.True(ConversionsController.ClearConversions());
            Assert.Empty(ConversionsController.GetActiveConversions());
        }

        [Fact]
        public void DemoCountStartsAtZeroAndIsRaisedByOne()
        {
            // With no Account row the count reads 0. After a row with count '0' is added, each
            // DemoConversionRequested call raises it by one, which gives 2.
            Assert.Equal(0, ConversionsController.DemoConversionRequestsCount());
            Helpers.Sql("insert into Account (token, email, name, type, demoConversionCount) values ('t', 'a@zentatro.example', NULL, 'Registered', '0')");
            Assert.True(ConversionsController.DemoConversionRequested());
            Assert.True(ConversionsController.DemoConversionRequested());
            Assert.Equal(2, ConversionsController.DemoConversionRequestsCount());
        }

        // the descriptors that this process holds open on the test folder's database
        static int OpenOnDatabase()
        {
            // Lists /proc/<pid>/fd, where each open descriptor shows as a link to its file, and
            // counts the lines that name the database path, so it needs a /proc file system.
            var info = new ProcessStartInfo("ls", "-l /proc/" + Process.GetCurrentProcess().Id + "/fd");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            var process = Process.Start(info);
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output.Split('\n').Count(line => line.Contains(SettingsController.GetDataSource()));
        }

        [Fact]
        public void AccountIsReadFromItsRowAndEachReadLetsTheDatabaseGo()
        {
            // Running collection and finalizers first releases handles left by earlier tests, so
            // the count taken after the insert is this test's baseline.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.False(AuthenticationController.IsAuthenticated());
            Assert.False(AuthenticationController.IsSubscribed());
            Helpers.Sql("insert into Account (token, email, name, type, demoConversionCount) values ('t', 'a@zentatro.example', NULL, 'Subscribed', '0')");
            int open = OpenOnDatabase();

            Assert.Equal("t", AuthenticationController.GetUserToken());
            Assert.Equal("a@zentatro.example", AuthenticationController.GetUserEmail());
            Assert.Null(AuthenticationController.GetUserName());
            Assert.True(AuthenticationController.IsSubscribed());
            Assert.True(AuthenticationController.IsAuthenticated());
            // The account reads must not leave more descriptors open on the database than before;
            // for example, a baseline of 2 allows 0 to 2 afterwards.
            Assert.InRange(OpenOnDatabase(), 0, open);

            Assert.Empty(AuthenticationController.LoadAutoCompleteCollection());
            Assert.True(AuthenticationController.StoreToAutoCompleteCollection("a@zentatro.example"));
            Assert.True(AuthenticationController.StoreToAutoCompleteCollection("b@zentatro.example"));
            Assert.Equal(new[] { "a@zentatro.example", "b@zentatro.example" }, AuthenticationController.LoadAutoCompleteCollection());
        }

        [Fact]
        public void UploaderWithAWrongArgumentCountExitsWithNoOutput()
        {
            // Helpers.Run removes DISPLAY and captures the output. With only one argument, the
            // uploader is expected to print nothing and create no job.
            Assert.Equal("", Helpers.Run("Uploader.exe", "2DOCX"));
            Assert.Empty(ConversionsController.GetActiveConversions());
        }

        [Fact]
        public void LogAppendsItsLine()
        {
            new Log("first");
            new Log("second");
            // Each Log appends its text and a newline to the file, so the two entries end the file
            // in the order they were made.
            Assert.EndsWith("first\nsecond\n", File.ReadAllText(@"C:\ContextConversions\log.txt"));
        }
    }
}
