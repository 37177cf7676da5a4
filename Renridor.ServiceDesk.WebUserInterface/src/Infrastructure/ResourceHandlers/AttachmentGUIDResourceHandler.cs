/*
 * Streams a stored attachment back as a file download. The GUID in the requested URI selects the
 * attachment from the repository, and its bytes are written straight to the current HTTP response
 * with headers that make the browser save it under its stored name.
 */
using System;
using System.Text;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(false,false,typeof(AttachmentGUIDResourceURI))]
    public class AttachmentGUIDResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            var req = IoC.Container.Resolve<RequestedResource>();
            // Only a request for the GUID resource is served; any other resource type falls
            // through to the final null return with nothing written.
            if (req.IsResourceType(typeof(AttachmentGUIDResourceURI)))
            {
                var rep = IoC.Container.Resolve<AttachmentRepository>();
                var attachment = rep.GetByGuid(new Guid(req.GetResource<AttachmentGUIDResourceURI>().GetUriVariableValue("GUID")));
                System.Web.HttpContext.Current.Response.Clear();
                System.Web.HttpContext.Current.Response.ContentType = "application/octet-stream;";
                // The name goes through QuoteFileName first, so a quote or backslash in it cannot
                // end the quoted filename parameter early.
                System.Web.HttpContext.Current.Response.AddHeader("content-disposition", "attachment; filename=\"" + QuoteFileName(attachment.Name) + "\"");
                System.Web.HttpContext.Current.Response.AddHeader("content-length", attachment.Data.Length.ToString());
                System.Web.HttpContext.Current.Response.BinaryWrite(attachment.Data);
                return null;//don't relaese response here.
            }

            return null;
        }

        /// <summary>
        /// The get empty resource.
        /// </summary>
        public override object GetEmptyResource()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Drops control characters and puts a backslash before each double quote and backslash; a
        /// null name yields an empty string. Example: a"b becomes a\"b.
        /// </summary>
        private static string QuoteFileName(string name)
        {
            var builder = new StringBuilder();
            foreach (char c in name ?? string.Empty)
            {
                if (char.IsControl(c))
                    continue;
                if (c == '"' || c == '\\')
                    builder.Append('\\');
                builder.Append(c);
            }
            return builder.ToString();
        }
    }


}
