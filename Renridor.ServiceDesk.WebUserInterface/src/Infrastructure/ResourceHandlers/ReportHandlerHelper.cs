using System.IO;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Reads the JSON documents the reports and the navigation keep as files of the instance.
    /// </summary>
    public static class ReportHandlerHelper
    {
        /// <summary>
        /// The text of the document at the given path, or an empty string when there is none
        /// (the report handlers treat both as a missing document).
        /// </summary>
        public static string GetDocumentFromStorage(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }
    }
}
