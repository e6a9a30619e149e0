using System;
using System.Data.SqlServerCe;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Controllers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zentatro.Tests
{
    static class Helpers
    {
        public static readonly string Root = FindRoot();
        public static readonly string OpenedLog = Path.Combine(Path.GetTempPath(), "zentatro-opened.log");

        static Helpers()
        {
            // Explorer's and the browser's stand-ins come first, as in the README's start command
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Root, "stubs", "hosts") + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        static string FindRoot()
        {
            var dir = SettingsController.GetCurrentPath();
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        // empties the test folder's database
        public static void ResetDatabase()
        {
            Sql("delete from Account");
            Sql("delete from Conversions");
            Sql("delete from AutoCompleteCollection");
        }

        public static void Sql(string text)
        {
            var connection = new SqlCeConnection("Data Source=" + SettingsController.GetDataSource());
            connection.Open();
            var command = new SqlCeCommand();
            command.Connection = connection;
            command.CommandText = text;
            command.ExecuteNonQuery();
            connection.Close();
        }

        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, args);
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        static ProcessStartInfo Mono(string program, string arguments)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(SettingsController.GetCurrentPath(), program) + "\" " + arguments);
            info.UseShellExecute = false;
            return info;
        }

        // runs a program of the test folder under Mono off the display, so that a tray program it
        // starts ends at once, and returns what it printed
        public static string Run(string program, string arguments)
        {
            var info = Mono(program, arguments);
            info.RedirectStandardOutput = true;
            info.EnvironmentVariables.Remove("DISPLAY");
            var process = Process.Start(info);
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        // starts a program of the test folder under Mono on the display
        public static Process Start(string program, string arguments = "")
        {
            return Process.Start(Mono(program, arguments));
        }

        // ends the programs that a test started
        public static void EndPrograms()
        {
            foreach (var program in new[] { "Zentatro.exe", "Authenticator.exe" })
                Process.Start("pkill", "-f \"" + Path.Combine(SettingsController.GetCurrentPath(), program) + "\"").WaitForExit();
        }

        // signs in through the sign-in window once it shows, as a user types
        public static void SignInThroughWindow(string username, string password)
        {
            Process.Start("xdotool", "search --sync --onlyvisible --name \"Sign in to Zentatro\" sleep 1 windowfocus --sync %1 type \"" + username + "\"").WaitForExit();
            Process.Start("xdotool", "key Tab type \"" + password + "\"").WaitForExit();
            Process.Start("xdotool", "key Return").WaitForExit();
        }

        // the lines that the Explorer and browser stand-ins record while the action runs
        public static string Opened(Action action, int lines = 1)
        {
            long start = File.Exists(OpenedLog) ? new FileInfo(OpenedLog).Length : 0;
            action();
            string opened = "";
            for (int i = 0; i < 100 && opened.Split('\n').Length <= lines; i++)
            {
                Thread.Sleep(100);
                if (File.Exists(OpenedLog))
                    opened = File.ReadAllText(OpenedLog).Substring((int)start);
            }
            return opened;
        }

        public static string NewFile(string name, string text)
        {
            var dir = Path.Combine(Path.GetTempPath(), "zentatro-tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        public const string TextPdf = "%PDF-1.4\n1 0 obj << /Type /Font /Subtype /Type1 /BaseFont /Helvetica >> endobj\n%%EOF\n";
        public const string ScannedPdf = "%PDF-1.4\n1 0 obj << /Type /XObject /Subtype /Image >> endobj\n%%EOF\n";
    }

    /// <summary>
    /// The conversion service's stand-in, started on the programs' address for the tests that
    /// need it.
    /// </summary>
    public class Service : IDisposable
    {
        private readonly Process process;

        public Service()
        {
            var port = new Uri(SettingsController.GetApiUrl()).Port;
            var info = new ProcessStartInfo("python3", "\"" + Path.Combine(Helpers.Root, "stubs", "service", "server.py") + "\" " + port);
            info.UseShellExecute = false;
            // its request log is read and dropped, so that a full pipe never stops it
            info.RedirectStandardError = true;
            process = Process.Start(info);
            process.ErrorDataReceived += (sender, e) => { };
            process.BeginErrorReadLine();
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("localhost", port).Close();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
        }
    }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<Service>
    {
    }
}
