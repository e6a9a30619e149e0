using System;
using System.IO;

namespace Controllers
{
    /// <summary>
    /// Paths, addresses and limits shared by every part. The service and site addresses are
    /// application settings (Properties.Settings); a link built with a null token has no token.
    /// </summary>
    public class SettingsController
    {
        // The free account's demo conversions are part of its trial, so the maximum is no setting.
        private const int MaxDemoConversionRequestsCount = 3;
        private const int LocalVersion = 1;
        private const string ClientKey = "zentatro-desktop";

        // every program runs from the one shared folder
        public static string GetCurrentPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        public static string GetDataSource()
        {
            return Path.Combine(GetCurrentPath(), "ConversionsDatabase.sdf");
        }

        public static string GetApiUrl()
        {
            return Properties.Settings.Default.ApiUrl;
        }

        public static string GetClientKey()
        {
            return ClientKey;
        }

        public static string GetHomePageUrl(string token)
        {
            return GetSiteUrl("/", token);
        }

        public static string GetUpgradeUrl(string token)
        {
            return GetSiteUrl("/upgrade", token);
        }

        public static string GetSupportUrl(string token)
        {
            return GetSiteUrl("/support", token);
        }

        public static string GetOcrInfoLink()
        {
            return GetSiteUrl("/ocr", null);
        }

        public static string GetOnlineVersionPath()
        {
            return GetSiteUrl("/desktop/version.txt", null);
        }

        public static string GetOnlineUpdatePath()
        {
            return GetSiteUrl("/desktop/ZentatroSetup.exe", null);
        }

        public static string GetLocalUpdatePath()
        {
            return Path.Combine(Path.GetTempPath(), "ZentatroSetup.exe");
        }

        public static int GetLocalVersion()
        {
            return LocalVersion;
        }

        public static int GetMaxDemoConversionRequestsCount()
        {
            return MaxDemoConversionRequestsCount;
        }

        // e.g. a 40 character name shortened to 30 keeps its first 27 characters and "..."
        public static string GetTruncatedName(string name, int length)
        {
            if (name.Length <= length)
                return name;
            return name.Substring(0, length - 3) + "...";
        }

        // e.g. C:\docs\report.docx, when taken, becomes C:\docs\report (1).docx, then (2), ...
        public static string GetPathWithNextAvailableName(string path)
        {
            string newPath = path;
            for (int i = 1; File.Exists(newPath); i++)
            {
                newPath = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + " (" + i + ")" + Path.GetExtension(path));
            }
            return newPath;
        }

        private static string GetSiteUrl(string page, string token)
        {
            string url = Properties.Settings.Default.SiteUrl + page;
            return token == null ? url : url + "?token=" + Uri.EscapeDataString(token);
        }
    }
}
