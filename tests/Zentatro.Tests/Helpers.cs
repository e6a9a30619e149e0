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

        // runs a program of the test folder under Mono, with the host stand-ins first on PATH
        public static string Run(string program, string arguments, bool display = false)
        {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(SettingsController.GetCurrentPath(), program) + "\" " + arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            if (!display)
                info.EnvironmentVariables.Remove("DISPLAY");
            var process = Process.Start(info);
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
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
            // ApiController leaves each upload's response open, which holds one of the two
            // connections a host gets; a test process uploads many times, a program once.
            System.Net.ServicePointManager.DefaultConnectionLimit = 100;
            var port = new Uri(SettingsController.GetApiUrl()).Port;
            var info = new ProcessStartInfo("python3", "\"" + Path.Combine(Helpers.Root, "stubs", "service", "server.py") + "\" " + port);
            info.UseShellExecute = false;
            process = Process.Start(info);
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
            process.Kill();
            process.WaitForExit();
        }
    }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<Service>
    {
    }
}
