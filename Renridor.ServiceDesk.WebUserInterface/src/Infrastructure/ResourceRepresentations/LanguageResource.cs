/*
 * Exposes a Language together with its label containers as a web resource.
 * GetActualResourceFromRequestedResource picks the result from the requested URI type. The
 * language collection URI is served from the embedded JSON resource. A name URI or a deleted-name
 * URI is served from the repository, or an error result is returned when no matching language
 * exists. ToXml flattens the labels of every container into a single XML document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class LanguageResource : LanguageResourceFragment
    {
        /// <summary>
        /// One fragment per language container, filled by the Initialise override below.
        /// </summary>
        public readonly Property<LanguageContainerFragment[]> LanguageContainers = new Property<LanguageContainerFragment[]>();


        public LanguageResource()
        {}

        public LanguageResource(LanguageResourceURI resourceURI) : base(resourceURI)
        {}

        public LanguageResource(LanguageLanguageNameResourceURI resourceURI)
            : base(resourceURI)
        {
        }

        public LanguageResource(LanguageLanguageNameDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
        }

        /// <summary>
        /// True only for the deleted-language-by-name URI form.
        /// </summary>
        public static bool IsRequestedResourceUriForDeletedResource(RequestedResource requestedResource)
        {
            return requestedResource.IsResourceType(typeof(LanguageLanguageNameDeletedResourceURI));
        }
        
        /// <summary>
        /// Dispatches on the requested URI type; each branch returns an ExtendedResRep, and a URI
        /// type matched by no branch raises ApplicationException.
        /// </summary>
        public static ExtendedResRep GetActualResourceFromRequestedResource(RequestedResource requestedResource)
        {
            var rep = IoC.Container.Resolve<LanguageRepository>();

            // The collection URI is answered from the embedded JSON resource. The name is blanked
            // and URI and URL are pointed at the collection, with URI prefixed by "api" and URL
            // without it.
            if (requestedResource.IsResourceType(typeof(LanguageResourceURI)))
            {
                LanguageEmbeddedResourceHandler languageEmbeddedResourceHandler = new LanguageEmbeddedResourceHandler();

				var ExtendetResRep = languageEmbeddedResourceHandler.GetJsonResource() as ExtendedResRep;
				var Resource = (LanguageResource)ExtendetResRep.Resource;
				Resource.LanguageName.Value = string.Empty;
				Resource.URI.Value = UrlHelper.GetUrl("api" + new LanguageResourceURI().Uri);
				Resource.URL.Value = UrlHelper.GetUrl(new LanguageResourceURI().Uri);

				return ExtendetResRep;
            }


            if (requestedResource.IsResourceType(typeof(LanguageLanguageNameResourceURI)))
            {
                var language = (Language)rep.GetNotDeletedByName(requestedResource.GetResource<LanguageLanguageNameResourceURI>().GetUriVariableValue("LanguageName"));
                // The language is checked here before construction, so a missing or deleted name
                // returns an empty resource carrying a not-found error. The base constructor's
                // fallback to the first language is therefore not reached through this path.
                if (language != null && language.Deleted == false)
                {
                    return new ExtendedResRep(
                        new LanguageResource(requestedResource.GetResource<LanguageLanguageNameResourceURI>())
                        );
                }
                else
                {
                    return new ExtendedResRep(
                        new LanguageResource()
                        )
                    {
                        Errors = new string[] { ResourceNotFoundLabels.LanguageNotFoundOrDeleted.ToString() }
                    };
                }
            }

            if (requestedResource.IsResourceType(typeof(LanguageLanguageNameDeletedResourceURI)))
            {

                var language = (Language)rep.GetDeletedByName(requestedResource.GetResource<LanguageLanguageNameDeletedResourceURI>().GetUriVariableValue("LanguageName"));
                // Mirror of the branch above. It requires the language to exist and be deleted,
                // and otherwise returns the not-found-or-undeleted error.
                if (language != null && language.Deleted == true)
                {
                    return new ExtendedResRep(
                        new LanguageResource(requestedResource.GetResource<LanguageLanguageNameDeletedResourceURI>())
                        );
                }
                else
                {
                    return new ExtendedResRep(
                        new LanguageResource()
                        )
                    {
                        Errors = new string[] { ResourceNotFoundLabels.LanguageNotFoundOrUnDeleted.ToString() }
                    };
                }
            }

            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource.ToString());
        }


        public override void CopyTo(Language entity)
        {
            base.CopyTo(entity);
        }


        /// <summary>
        /// Produces a root element named "language" with a name attribute. Each label of every
        /// container becomes a "label" child holding "guid" and "value" elements, in container
        /// order and then label order.
        /// </summary>
        public XmlDocument ToXml()
        {
            XmlDocument doc = new XmlDocument();

            XmlElement elmLanguage = doc.CreateElement("language");
            elmLanguage.SetAttribute("name", LanguageName.Value);
            doc.AppendChild(elmLanguage);

            foreach (var cont in LanguageContainers.Value)
            {
                foreach (var label in cont.Labels.Value)
                {
                    XmlElement child = doc.CreateElement("label");

                    XmlElement guidelm = doc.CreateElement("guid");
                    guidelm.InnerText = label.Guid.Value;
                    child.AppendChild(guidelm);

                    XmlElement valuelm = doc.CreateElement("value");
                    valuelm.InnerText = label.Text.Value;
                    child.AppendChild(valuelm);

                    elmLanguage.AppendChild(child);
                }
            }
            return doc;
        }

        /// <summary>
        /// The base constructors call this override. C# runs LanguageResource's field initializers
        /// before the base constructor, so LanguageContainers already exists when this runs.
        /// </summary>
        protected override void Initialise(Language entity)
        {
            base.Initialise(entity);

            // Builds one container fragment for each container info that LanguageService reports,
            // each bound to this language entity.
            LanguageContainers.Value = LanguageService.GetAllLanguageContainerInfos().Select((containerInfo) =>
            {
                return new LanguageContainerFragment(containerInfo, entity);
            }).ToArray();
        }
    }
}
