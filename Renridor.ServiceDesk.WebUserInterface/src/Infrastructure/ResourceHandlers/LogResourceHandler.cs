/*
 * Streams a named log file to the browser as a download. The file name comes from the request URI
 * and is looked up in the logs directory of the instance's data folder. The instance independent
 * log is the exception: it is read from the application's instances folder. Missing files and
 * names that are not plain get a 404. The file is written straight to the response, so the handler
 * always returns null.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    using System;
    using System.IO;
    using System.Net;
    using System.Web;

    using Renridor.ServiceDesk.Infrastructure.Core;
    using Renridor.ServiceDesk.Infrastructure.DataAccess;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

    [Component]
    [ResourceHandler(typeof(LogFilenameResourceURI))]
    public class LogResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            RequestedResource resource = IoC.Container.Resolve<RequestedResource>();
            
            if (resource.IsResourceType(typeof(LogFilenameResourceURI)))
            {
                IGatherInstanceInfo archivePath = IoC.Container.Resolve<IGatherInstanceInfo>();
                string baseLogDirectory = archivePath.DataFolder + "/logs";

                string filename = resource.GetResource<LogFilenameResourceURI>().GetUriVariableValue("filename");

                // Check if the log we need is the instance independent log
                string instanceIndependentLogPath = Logger.InstanceIndenpendetLogPath;
                // LastIndexOf returns -1 when there is no backslash, so the whole path is kept;
                // for "a\b\app.log" this yields "app.log".
                string instanceIndependentLogFilename = instanceIndependentLogPath.Substring(instanceIndependentLogPath.LastIndexOf('\\') + 1);
                if (filename == instanceIndependentLogFilename)
                {
                    baseLogDirectory = AppDomain.CurrentDomain.BaseDirectory + "instances";
                }

                // Build the log path
                string logFilePath = baseLogDirectory + '/' + filename;

                // If the log exists
                if (IsPlainFileName(filename) && File.Exists(logFilePath))
                {
                    try
                    {
                        // Get the binary content from the log file
                        byte[] logContent = File.ReadAllBytes(logFilePath);

                        // Clear any previous content
                        HttpContext.Current.Response.Clear();

                        // Set the Content-Type header
                        HttpContext.Current.Response.ContentType = "application/octet-stream;";

                        // Set the Content-Disposition header so the user is prompted for "save as"
                        HttpContext.Current.Response.AddHeader("content-disposition", "attachment; filename=\"" + filename + "\"");

                        // Set the Content-Length header
                        HttpContext.Current.Response.AddHeader("content-length", logContent.Length.ToString());

                        // Return the file content
                        HttpContext.Current.Response.BinaryWrite(logContent);
                    }
                    catch (Exception ex)
                    {
                        // A read or write failure is only logged; no status code is set and null
                        // is still returned.
                        Logger.Error(this, ex, "Error while attempting to read log file: [{0}]", logFilePath);
                    }
                }
                else
                {
                    // log file not found
                    SetStatusCode(HttpStatusCode.NotFound);
                }
            }

            return null;
        }

        private static bool IsPlainFileName(string name)
        {
            // Path.GetFileName drops everything up to the last directory separator, so equality
            // holds only when the name has none; for "logs/x.log" it returns "x.log" and the check
            // fails.
            return !string.IsNullOrEmpty(name) && name != "." && name != ".." && Path.GetFileName(name) == name;
        }

        public override object GetEmptyResource()
        {
            throw new NotImplementedException("no resource needed, logs are downloaded through http response by streaming");
        }
    }
}
