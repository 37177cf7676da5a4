/*
 * Builds the API representation of a file attachment, holding its HTML-encoded name, its size and
 * its GUID. The parameterless constructor fills those fields from a newly created Attachment
 * entity. The GUID constructor parses the URI's "GUID" variable and loads the matching attachment
 * through the repository. A static helper builds the URL of the directory that holds the current
 * database instance's embedded email resources.
 */
using System;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class AttachmentResource : ResourceRepresentation<AttachmentResource>
    {
        public readonly Property<string> Name = new Property<string>();
        public readonly Property<string> GUID = new Property<string>();
        public readonly Property<Int32> Size = new Property<int>();


        public AttachmentResource()
            : base(new AttachmentResourceURI())
        {
            IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(entityFactory.CreateEntity<Attachment>());
        }

        public AttachmentResource(AttachmentGUIDResourceURI uri)
            : base(uri)
        {
            AttachmentRepository rep = IoC.Container.Resolve<AttachmentRepository>();
            // The "GUID" variable must be parseable by the Guid constructor.
            Initialise(rep.GetByGuid(new Guid(uri.GetUriVariableValue("GUID"))));
        }

        public static string GetEmbeddedAttachmentsUrl()
        {
            // The directory path is keyed by the database name, giving
            // "/instances/{database}/{directory}/" before UrlHelper turns it into a full URL.
            string instance = IoC.Container.Resolve<IGatherInstanceInfo>().DatabaseName;
            string relativeUrl = string.Format("/instances/{0}/{1}/", instance,
                                               EmailConversionHelper.EmailResourceDirectoryName);
            return UrlHelper.GetUrl(relativeUrl);
        }

        private void Initialise(Attachment entity)
        {
            // The name is HTML-encoded here, so consumers receive markup-safe text and should not
            // encode it again.
            Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
            Size.Value = entity.Length;
            // Any curly braces at either end of the GUID string are trimmed, so the value matches
            // the bare form that the GUID constructor reads back from URIs.
            GUID.Value = entity.GUID.ToString().Trim(new char[] { '{', '}' });
            ID.Value = entity.ID;
        }





    }
}
