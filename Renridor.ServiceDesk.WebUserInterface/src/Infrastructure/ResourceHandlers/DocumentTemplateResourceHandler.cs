/*
 * Serves document templates through GET, POST, PUT and DELETE for three URI shapes: the
 * collection, a template by ID, and a deleted template by ID. Each handler resolves the requested
 * resource and the repositories it needs from the IoC container on every call, and keeps no state
 * of its own. Failed lookups and failed validation do not throw; they return an ExtendedResRep
 * whose Errors array holds a localized message. Writes run inside a unit-of-work transaction that
 * is committed only after validation passes.
 */
using System;
using System.Net;
using Renridor.ServiceDesk.HelpDesk.Documents;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [ResourceHandler(typeof(DocumentTemplateResourceURI),
        typeof(DocumentTemplateByIdResourceURI),
        typeof(DocumentTemplateByIdDeletedResourceURI))]
    [Component]
    public class DocumentTemplateResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new DocumentTemplateResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            RequestedResource resource = IoC.Container.Resolve<RequestedResource>();
            // A by-ID request succeeds only for a template that exists and is not marked deleted.
            // The returned resource is built from the URI, not from the loaded entity, which
            // serves here only as an existence check.
            if (resource.IsResourceType(typeof(DocumentTemplateByIdResourceURI)))
            {
                DocumentTemplateByIdResourceURI template = resource.GetResource<DocumentTemplateByIdResourceURI>();

                DocumentTemplateRepository rep = IoC.Container.Resolve<DocumentTemplateRepository>();

				DocumentTemplate template1 = rep.GetByID(template.GetLongUriVariableValue("ID"));

				if (template1 != null && template1.Deleted == false)
				{
					return new ExtendedResRep(new DocumentTemplateResource(template));	
                }

                // Missing and deleted templates share one not-found-or-deleted message, so the
                // caller cannot tell them apart.
                DocumentTemplateResource res1 = new DocumentTemplateResource();
                return new ExtendedResRep(res1)
            	{
            		Errors = new[] {ResourceNotFoundLabels.DocumentTemplateNotFoundOrDeleted.ToString()}
            	};
            }

            // The deleted-by-ID shape is the mirror case: it succeeds only when the template
            // exists and is marked deleted.
            if (resource.IsResourceType(typeof(DocumentTemplateByIdDeletedResourceURI)))
            {
                DocumentTemplateByIdDeletedResourceURI template = resource.GetResource<DocumentTemplateByIdDeletedResourceURI>();

                DocumentTemplateRepository rep = IoC.Container.Resolve<DocumentTemplateRepository>();

				DocumentTemplate template1 = rep.GetByID(template.GetLongUriVariableValue("ID"));

				if (template1 != null && template1.Deleted)
				{
					return new ExtendedResRep(new DocumentTemplateResource(template));	
                }

                DocumentTemplateResource res2 = new DocumentTemplateResource();
                return new ExtendedResRep(res2)
            	{
            		Errors = new[] {ResourceNotFoundLabels.DocumentTemplateNotFoundOrUnDeleted.ToString()}
            	};
            }

            if (resource.IsResourceType(typeof(DocumentTemplateResourceURI)))
            {
                return new ExtendedResRep(new DocumentTemplateResource());
            }
            // Reached only for a URI type that none of the three checks matched.
            throw new ApplicationException("Cannot find proper initializer for resource: " + resource.Resource.ToString());
        }

        [ResourcePostHandler]
        public object PostHandler(DocumentTemplateResource data)
        {
            long newID;

            IUnitOfWork work = IoC.Container.Resolve<IUnitOfWork>();
            using (ITransaction t = work.BeginTransaction())
            {
                // Validation runs on the new entity after the submitted data is copied onto it. On
                // failure the method returns inside the using block, before Add and Commit, and
                // echoes the submitted data with the message.
                var fctory = IoC.Container.Resolve<IEntityFactory>();
               	var newTemplate = fctory.CreateEntity<DocumentTemplate>();
               	data.CopyTo(newTemplate);
               	var validationResult = newTemplate.ValidateForCheckin();
                if (validationResult.IsValid == false)
               	{
                    return new ExtendedResRep(data)
                    {
                        Errors = new string[] { new ValidationStringifier(validationResult).Message }
                    };
                }
                IDataRepository rep = IoC.Container.Resolve<IDataRepository>();
                rep.Add(newTemplate);
                t.Commit();
                // The ID is read only after Add and Commit, and the 201 response points to the
                // by-ID URI for that ID.
                newID = newTemplate.ID;
            }
            SetStatusCode(HttpStatusCode.Created);
            return
                 new ExtendedResRep(new DocumentTemplateResource(new DocumentTemplateByIdResourceURI(newID)));
        }

        [ResourcePutHandler]
        public object PutHandler(DocumentTemplateResource data)
        {
            RequestedResource resource = IoC.Container.Resolve<RequestedResource>();
            DocumentTemplateRepository rep = IoC.Container.Resolve<DocumentTemplateRepository>();
            IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();

            // Undelete checks that every ID exists before changing anything, so one unknown ID
            // rejects the whole request.
            if (resource.IsResourceType(typeof(DocumentTemplateByIdDeletedResourceURI)))
            {
                long[] ids = resource.GetResource<DocumentTemplateByIdDeletedResourceURI>().GetUriVariableValueArray("ID");
                foreach (long id in ids)
                {
                    if (rep.GetByID(id) == null)
                    {
                        return new ExtendedResRep(new DocumentTemplateResource())
                        {
                            Errors = new[] {ResourceNotFoundLabels.DocumentTemplateNotFoundOrUnDeleted.ToString()}
                        };
                    }
                }
                // Each template is restored in its own transaction, so a failure part-way through
                // leaves the earlier ones already committed.
                foreach (long  id in ids)
                {

                    DocumentTemplate template = rep.GetByID(id);
                    IUnitOfWork work = IoC.Container.Resolve<IUnitOfWork>();
                    using (ITransaction t = work.BeginTransaction())
                    {
                        template.Deleted = false;
                        dataRepository.Add(template);
                        t.Commit();
                    }
                }
            }

            else if (resource.IsResourceType(typeof(DocumentTemplateByIdResourceURI)))
            {
                // A plain update does the lookup, copy, validation and save in one transaction. An
                // unknown ID or failed validation returns early without Commit, and the validation
                // error carries no resource data.
                long id = resource.GetResource<DocumentTemplateByIdResourceURI>().GetLongUriVariableValue("ID");

                IUnitOfWork work = IoC.Container.Resolve<IUnitOfWork>();
                using (ITransaction t = work.BeginTransaction())
                {
                    DocumentTemplate template = rep.GetByID(id);
                    if (template == null)
                    {
                        return new ExtendedResRep(new DocumentTemplateResource())
                        {
                            Errors = new[] {ResourceNotFoundLabels.DocumentTemplateNotFoundOrDeleted.ToString()}
                        };
                    }
                    data.CopyTo(template);

                    var validationResult = template.ValidateForCheckin();
                    if (validationResult.IsValid == false)
                    {
                        return new ExtendedResRep
                        {
                            Errors = new string[] { new ValidationStringifier(validationResult).Message }
                        };
                    }
                    dataRepository.Add(template);
                    t.Commit();
                }
                SetStatusCode(HttpStatusCode.OK);

            }

            // Success in either branch, and any other URI type, returns no body; only the update
            // branch sets 200 explicitly.
            return null;
        }

        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            RequestedResource resource = IoC.Container.Resolve<RequestedResource>();

            // The ID array is always read in the by-ID URI shape, whichever registered type
            // matched, and the removal is left to DefaultDeleteHandler.
            long[] idArray = resource.GetResource<DocumentTemplateByIdResourceURI>().GetUriVariableValueArray("ID");
            return DefaultDeleteHandler<DocumentTemplate>(idArray);

        }
    }
}
