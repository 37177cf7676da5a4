using System.IO;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Reads the JSON documents the reports and the navigation keep as files of the instance.
    /// </summary>
    public static class ReportHandlerHelper
    {
        /// <summary>
        /// The text of the document at the given path, or null when there is none.
        /// </summary>
        public static string GetDocumentFromStorage(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }
}
