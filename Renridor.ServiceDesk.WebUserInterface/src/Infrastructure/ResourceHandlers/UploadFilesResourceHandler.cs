/*
 * Accepts a POST carrying exactly one file and refuses file names whose extension is in
 * ActiveContentExtensions. It saves the bytes under the instance's DataFolder in
 * uploads/year/month, picking a numbered name when the plain one is taken. On success it sets 201
 * and returns a resource initialised from the file's URL; each refusal sets 400 and returns null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
	/// <summary>
	/// Provides methods for uploading files.
	/// </summary>
	[Component]
    [ResourceHandler(new Type[] { typeof(UploadFilesResourceURI) })]
    public class UploadFilesResourceHandler : ResourceHandlerBase
	{
		/// <summary>
		/// Stores the single posted file in the instance's uploads folder and returns its URL.
		/// </summary>
		[ResourcePostHandler]
		public object PostHandler()
		{
			// Zero files and more than one file are both rejected.
			if (1 != HttpContext.Current.Request.Files.Count)
			{
				SetStatusCode(HttpStatusCode.BadRequest);
				return null;
			}

			var resource = new UploadFilesResource();

			// The loop body returns on its first pass, so at most one key is handled; the 400
			// after the loop applies only if Keys yields none.
			foreach (var fileKey in HttpContext.Current.Request.Files.Keys)
			{
				var file = HttpContext.Current.Request.Files[fileKey as string];
				if (IsActiveContent(file.FileName))
				{
					SetStatusCode(HttpStatusCode.BadRequest);
					return null;
				}
				
				resource.Initialise(UploadFile(file));
				SetStatusCode(HttpStatusCode.Created);
				return new ExtendedResRep(resource);
			}

			SetStatusCode(HttpStatusCode.BadRequest);
			return null;
		}

		public override object GetEmptyResource()
		{
			return new UploadFilesResource();
		}

		private static readonly HashSet<string> ActiveContentExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			".htm", ".html", ".xhtml", ".shtml", ".shtm", ".stm",
			".js", ".mht", ".mhtml", ".swf", ".hta", ".htc", ".asp", ".aspx", ".ascx", ".ashx", ".asmx",
			".axd", ".cshtml", ".vbhtml", ".config", ".php", ".soap", ".rem", ".xamlx", ".svc"
		};

		private static bool IsActiveContent(string fileName)
		{
			// Trailing dots and spaces are trimmed first, so "page.html. " still gives ".html" and
			// is refused; a null name gives an empty extension and passes.
			var extension = Path.GetExtension((fileName ?? string.Empty).TrimEnd('.', ' '));
			return ActiveContentExtensions.Contains(extension);
		}

		private string UploadFile(HttpPostedFile file)
		{
			var gatherInstanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();
			var path = gatherInstanceInfo.DataFolder;
			path = Path.Combine(path, "uploads");
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			// The month is not zero-padded, so March gives the folder "3".
			var year = DateTime.Now.Year.ToString();
			path = Path.Combine(path, year);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			var month = DateTime.Now.Month.ToString();
			path = Path.Combine(path, DateTime.Now.Month.ToString());
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			var filenameBase = Path.GetFileNameWithoutExtension(file.FileName);
			var fileExtension = Path.GetExtension(file.FileName);

			string filename = filenameBase + fileExtension;
			string fullPath = Path.Combine(path, filename);

			// Example: if report.pdf exists, report0.pdf is tried, then report1.pdf and so on.
			// After 500 tries the loop stops on report499.pdf without checking it, and File.Create
			// replaces any file of that name.
			for (int copyIndex = 0; copyIndex < 500; ++copyIndex)
			{
				if (!File.Exists(fullPath))
					break;

				filename = filenameBase + copyIndex + fileExtension;
				fullPath = Path.Combine(path, filename);
			}

			using (var stream = File.Create(fullPath))
			using (var writer = new BinaryWriter(stream))
			{
				var buffer = new byte[file.ContentLength];

				file.InputStream.Read(buffer, 0, file.ContentLength);
				writer.Write(buffer);
			}

			var instanceInfo = IoC.Container.Resolve<IGatherInstanceInfo>();

			// DataFolder ends in instances\DatabaseName\, so this URL path of instances, database
			// name, uploads, year, month and encoded file name mirrors where the file was stored.
			return UrlHelper.GetUrl("/instances/" + instanceInfo.DatabaseName + "/uploads/" + year +"/"+ month +"/"+ HtmlTagConverter.HtmlEncode(filename));
		}
	}
}
