namespace Controllers
{
    /// <summary>
    /// The state of one conversion; id, parentId and extension describe the result and are set
    /// only for Messages.ConversionSucceeded.
    /// </summary>
    public class ConversionStatus
    {
        public string conversionStatus;
        public string id;
        public string parentId;
        public string extension;

        public ConversionStatus(string conversionStatus)
        {
            this.conversionStatus = conversionStatus;
        }

        public ConversionStatus(string conversionStatus, string id, string parentId, string extension)
        {
            this.conversionStatus = conversionStatus;
            this.id = id;
            this.parentId = parentId;
            this.extension = extension;
        }
    }
}
