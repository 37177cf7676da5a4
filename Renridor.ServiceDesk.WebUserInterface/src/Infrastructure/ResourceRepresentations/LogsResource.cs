/*
 * Lists log files as resources with download URLs. The LogsResource constructor looks in the
 * "logs" folder under the instance's data folder. It lists the instance-independent log first, if
 * that file exists, and then each file in the folder. Each file is wrapped in a FileResource whose
 * URL is the site URL of "/api/log" plus "/" and the file name. FileResource reads the file's
 * name, size and times and falls back to placeholder values when it cannot.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    using System;
    using ResourceDefinitions;
    using System.Collections.Generic;
    using Renridor.ServiceDesk.Infrastructure.DataAccess;
    using System.IO;
    using Renridor.ServiceDesk.Infrastructure;
    using Renridor.ServiceDesk.Infrastructure.Core;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using System.Linq;

    public class LogsResource : ResourceRepresentation<LogsResource>
    {
        public LogsResource()
        {
        }

        public LogsResource(LogsResourceURI logsResourceUri)
            : base()
        {
            var instanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();
            string dir = @instanceInfo.DataFolder + @"/logs";

            // When the folder is missing the constructor only logs a warning and returns, so Items
            // stays unset rather than holding an empty array.
            if (!Directory.Exists(dir))
            {
                Logger.Warn(this, @"Logs directory for current instance does not exist, requested path: [{0}]", dir);
                return;
            }

            List<FileResource> fileReources = new List<FileResource>();

            // The instance-independent log is added before the folder's files, so it comes first
            // in Items.
            if (File.Exists(Logger.InstanceIndenpendetLogPath))
            {
                FileResource fileResource = new FileResource(Logger.InstanceIndenpendetLogPath);
                fileResource.URL.Value = UrlHelper.GetUrl(@"/api/log") + @"/" + fileResource.FileName;
                fileReources.Add(fileResource);
            }

            // Directory.GetFiles returns only the files at the top level of the folder, not those
            // in subfolders.
            string[] files = Directory.GetFiles(dir);

            foreach (string file in files)
            {
                FileResource fileResource = new FileResource(file);
                fileResource.URL.Value = UrlHelper.GetUrl(@"/api/log") + @"/" + fileResource.FileName;
                fileReources.Add(fileResource);
            }

            this.Items.Value = fileReources.ToArray();
        }

#pragma warning disable 0649
        public readonly Property<FileResource[]> Items = new Property<FileResource[]>();
#pragma warning restore 0649
    }

    public class FileResource : ResourceRepresentation<FileResource>
    {

        public FileResource(string filePath)
        {
            // File.Exists also returns false for a null path or one the process cannot check, so
            // those cases get placeholders too.
            if (File.Exists(filePath))
            {
                // Errors that occur while reading metadata are logged, and the resource gets
                // placeholders instead of failing.
                try
                {
                    var fileInfo = new FileInfo(filePath);

                    this.ModifiedOn.Value = fileInfo.LastWriteTimeUtc;
                    this.CreatedOn.Value = fileInfo.CreationTimeUtc;
                    this.FileName.Value = fileInfo.Name;
                    this.FileSize.Value = fileInfo.Length;
                }
                catch (Exception e)
                {
                    Logger.Warn(this, e,
                         @"Error while trying to acces log file, path: [{0}]", filePath);
                    SetUnknownValues();
                }
            }
            else
            {
                SetUnknownValues();
            }
        }

        /// <summary>
        /// Placeholders are the name "unknown", size 0 and the current time. FileInfo gives UTC
        /// times, while these times are local.
        /// </summary>
        private void SetUnknownValues()
        {
            this.FileName.Value = @"unknown";
            this.FileSize.Value = 0;
            this.ModifiedOn.Value = System.DateTime.Now;
            this.CreatedOn.Value = System.DateTime.Now;
        }

#pragma warning disable 0649
        public readonly Property<string> FileName = new Property<string>();
        public readonly Property<long> FileSize = new Property<long>();
        public readonly Property<System.DateTime> ModifiedOn = new Property<System.DateTime>();
        public readonly Property<System.DateTime> CreatedOn = new Property<System.DateTime>();
#pragma warning restore 0649
    }
}
