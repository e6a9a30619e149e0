using System.Collections.Generic;

namespace Controllers
{
    /// <summary>
    /// The messages that every part compares against, and the service's codes for them: Statuses
    /// for a request's status, ConversionStatuses for a conversion's state. The service's stand-in
    /// (stubs/service) reads its codes from these two tables.
    /// </summary>
    public class Messages
    {
        public const string OK = "OK";
        public const string LocalApplicationError = "LocalApplicationError";
        public const string LocalDatabaseAccessError = "LocalDatabaseAccessError";
        public const string InvalidParametars = "InvalidParametars";
        public const string InvalidUserToken = "InvalidUserToken";
        public const string InternalServerError = "InternalServerError";
        public const string ServerIsBusy = "ServerIsBusy";
        public const string FileSizeLimitExceeded = "FileSizeLimitExceeded";
        public const string AvailableSpaceExcedeed = "AvailableSpaceExcedeed";
        public const string UnsupportedFileExtension = "UnsupportedFileExtension";
        public const string ConversionsLimitExceeded = "ConversionsLimitExceeded";
        public const string SimultaneousConversionsLimitExceeded = "SimultaneousConversionsLimitExceeded";

        public const string ConversionNotStarted = "ConversionNotStarted";
        public const string ConversionStarted = "ConversionStarted";
        public const string ConversionSucceeded = "ConversionSucceeded";
        public const string ConversionFailed = "ConversionFailed";
        public const string ConversionRequiresOCR = "ConversionRequiresOCR";
        public const string ConversionRejectedServerIsTooBusy = "ConversionRejectedServerIsTooBusy";
        public const string ConversionTimedout = "ConversionTimedout";

        private static readonly Dictionary<int, string> Statuses = new Dictionary<int, string>
        {
            { 0, OK },
            { 1, InvalidParametars },
            { 2, InvalidUserToken },
            { 3, InternalServerError },
            { 4, ServerIsBusy },
            { 5, FileSizeLimitExceeded },
            { 6, AvailableSpaceExcedeed },
            { 7, UnsupportedFileExtension },
            { 8, ConversionsLimitExceeded },
            { 9, SimultaneousConversionsLimitExceeded },
        };

        private static readonly Dictionary<int, string> ConversionStatuses = new Dictionary<int, string>
        {
            { 0, ConversionNotStarted },
            { 1, ConversionStarted },
            { 2, ConversionSucceeded },
            { 3, ConversionFailed },
            { 4, ConversionRequiresOCR },
            { 5, ConversionRejectedServerIsTooBusy },
            { 6, ConversionTimedout },
        };

        // a code the table does not know is the server's error
        public static string ParseStatus(int status)
        {
            string message;
            return Statuses.TryGetValue(status, out message) ? message : InternalServerError;
        }

        // a state the table does not know is taken as a failed conversion
        public static string ParseConversionStatus(int conversionStatus)
        {
            string message;
            return ConversionStatuses.TryGetValue(conversionStatus, out message) ? message : ConversionFailed;
        }
    }
}
