/*
 * Maps a help-desk Document to an editable web resource and back. Each constructor picks the
 * source entity from the URI type it receives: a fresh entity, a new entity built from a template
 * inside a namespace, an existing document, or a deleted document. Every constructor then calls
 * Initialise to fill the properties. CopyTo writes the edited values back onto an entity and
 * resolves status, parent, attachment and category IDs through repositories from the IoC
 * container. The title is encoded in Initialise and decoded in CopyTo, so a load-and-save round
 * trip keeps the stored title as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Documents;
using System.Web;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    /// <summary>
    /// Properties are read-only fields whose Value is set in Initialise and read back in CopyTo; ID
    /// comes from the base representation.
    /// </summary>
    public class DocumentEditResource : ResourceRepresentation<DocumentEditResource>
    {
        public readonly Property<string> Title = new Property<string>();
        public readonly Property<DocumentTypeFragment> Type = new Property<DocumentTypeFragment>();
        public readonly Property<string> Body = new Property<string>();
        public readonly Property<CategoryResource[]> Categories = new Property<CategoryResource[]>();
        public readonly Property<long> StatusID = new Property<long>();
        public readonly Property<long> NamespaceID = new Property<long>();
        public readonly Property<AttachmentResource[]> Attachments = new Property<AttachmentResource[]>();
        public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
        public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();

        /// <summary>
        /// Used when no URI is given: the resource describes a brand-new, unsaved Document produced
        /// by the entity factory.
        /// </summary>
        public DocumentEditResource()
        {
            var ef = IoC.Container.Resolve<IEntityFactory>();
            Initialise(ef.CreateEntity<Document>());
        }


        /// <summary>
        /// Builds a new document from a template, with NamespaceID and TemplateID both read from
        /// the URI. The parent is set after ConstructEntity, so the template's entity ends up under
        /// the namespace named in the URI.
        /// </summary>
        public DocumentEditResource(DocumentEditNamespaceNameResourceURI resourceURI)
            : base(resourceURI)
        {
            var rep = IoC.Container.Resolve<DocumentRepository>();
            var parntId = resourceURI.GetLongUriVariableValue("NamespaceID");
            var parentEntity = rep.FindNamespaceByID(parntId);

            var templateRep = IoC.Container.Resolve<DocumentTemplateRepository>();
            var template = templateRep.GetByID(resourceURI.GetLongUriVariableValue("TemplateID"));
            var newEntity = template.ConstructEntity();
            newEntity.Data.Parent = parentEntity;
            Initialise(newEntity);
        }


        /// <summary>
        /// Loads an existing document by namespace and document ID; the repository method returns a
        /// default document when no match is found.
        /// </summary>
        public DocumentEditResource(DocumentEditNamespaceNameDocumentNameResourceURI resourceURI)
            : base(resourceURI)
        {
            var rep = IoC.Container.Resolve<DocumentRepository>();
            var parntId = resourceURI.GetLongUriVariableValue("NamespaceID");
            var documentId = resourceURI.GetLongUriVariableValue("DocumentID");
            Initialise(rep.FindByNamespaceAndDocumentOrReturnDefault(parntId, documentId));
        }

        /// <summary>
        /// Same lookup as the previous constructor, but only among deleted documents, for the
        /// deleted-document URI form.
        /// </summary>
        public DocumentEditResource(DocumentEditNamespaceNameDocumentNameDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var rep = IoC.Container.Resolve<DocumentRepository>();
            var parntId = resourceURI.GetLongUriVariableValue("NamespaceID");
            var documentId = resourceURI.GetLongUriVariableValue("DocumentID");
            Initialise(rep.FindDeletedByNamespaceAndDocument(parntId, documentId));
        }


        /// <summary>
        /// Writes the edited values onto the given entity, replacing its status, parent, body,
        /// attachments and categories rather than merging them.
        /// </summary>
        public virtual void CopyTo(Document entity)
        {
            // Title is HTML-encoded on load, so it is trimmed and HTML-decoded on save.
            entity.Data.Title = WebUtility.HtmlDecode(Title.Value.Trim());
            // Initialise stores the enum as a long in the fragment ID, so the ID is cast back to
            // DocumentType here.
            entity.Data.DocumentType = (DocumentType)Type.Value.ID.Value.Value;
            var documentStatusRepository = IoC.Container.Resolve<DocumentStatusRepository>();
            // A StatusID of 0 means no status was chosen, so the status with ID 1 is loaded
            // instead.
            if (StatusID.Value != 0)
            {
                entity.Data.Status = documentStatusRepository.GetByID(StatusID.Value);
            }
            else
            {
                // Get default status.
                entity.Data.Status = documentStatusRepository.GetByID(1);
            }

            var helpDeskRepository = IoC.Container.Resolve<DocumentRepository>();
            // Initialise sets NamespaceID to 0 when the document has no parent, so a parentless
            // document loaded and saved again is placed in namespace 1.
            if (NamespaceID.Value != 0)
            {
                entity.Data.Parent = helpDeskRepository.FindNamespaceByID(NamespaceID.Value);
            }
            else
            {
                // Parent is default namespace.
                entity.Data.Parent = helpDeskRepository.FindNamespaceByID(1);
            }

            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            entity.Data.Body = Body.Value;

            // The attachment list is rebuilt from scratch. A null array leaves the entity with no
            // attachments, and null entries in the array are skipped.
            entity.Data.Attachments.Clear();
            var attachmentRepository = IoC.Container.Resolve<AttachmentRepository>();
            if (Attachments.Value != null)
            {
                foreach (var attachment in Attachments.Value)
                {
                    if (attachment != null)
                    {
                        entity.Data.AddAttachment(
                            attachmentRepository.GetByID(attachment.ID.Value.Value));
                    }
                }
            }

            {
                var repository = IoC.Container.Resolve<CategoryRepository>();

                // Both branches clear the categories first, so a null list removes every category
                // and a non-null list replaces them with the listed IDs.
                if (Categories.Value != null)
                {
                    entity.Data.ClearCategories();
                    foreach (var referenceResource in Categories.Value)
                    {
                        entity.Data.AddCategory(
                            repository.GetByID(referenceResource.ID.Value.Value));
                    }
                }
                else
                {
                    entity.Data.ClearCategories();
                }
            }
        }

        /// <summary>
        /// Fills every property from the entity; constructors call this once their source entity is
        /// chosen.
        /// </summary>
        protected virtual void Initialise(Document entity)
        {
            ID.Value = entity.ID;
            // Encoded here and decoded in CopyTo, so the two methods must stay paired.
            Title.Value = HtmlTagConverter.HtmlEncode(entity.Data.Title);
            Type.Value = new DocumentTypeFragment(
                    (long)entity.Data.DocumentType,
                    DocumentTypeLabels.GetLabel(entity.Data.DocumentType).ToString());
            Body.Value = entity.Data.Body;
            StatusID.Value = entity.Data.Status.ID;
            // A missing parent is shown as namespace 0, which CopyTo maps back to namespace 1.
            NamespaceID.Value = (entity.Data.Parent == null ? 0 : entity.Data.Parent.ID);


            var links = new List<CategoryResource>();
            foreach (var category in entity.Data.Categories)
            {
                // Deleted categories get the deleted-category URI form so that the link points at
                // a resource that can still resolve them.
                if (category.Deleted == true)
                {
                    links.Add(new CategoryResource(new CategoryByIdDeletedResourceURI(category.ID)));
                }
                else
                {
                    links.Add(new CategoryResource(new CategoryByIdResourceURI(category.ID)));
                }
            }
            Categories.Value = links.ToArray();

            {
                List<AttachmentResource> attachments = new List<AttachmentResource>();
                // Attachments are addressed by their GUID rather than their numeric ID.
                foreach (var attachment in entity.Data.Attachments)
                {
                    attachments.Add(
                        new AttachmentResource(new AttachmentGUIDResourceURI(attachment.GUID.ToString()))
                        );
                }
                Attachments.Value = attachments.ToArray();
                ModifiedOn.Value = entity.ModifiedOn;
                CreatedOn.Value = entity.CreatedOn;
                // The creator is chosen in four ways. A null creator gives an empty
                // PersonResourceFragment. An account user becomes a contact fragment and any other
                // person becomes a user fragment, and each of these uses the deleted URI form when
                // the person is deleted.
                if (entity.CreatedBy == null)
                {
                    CreatedBy.Value = new PersonResourceFragment();
                }
                else if (entity.CreatedBy.Deleted)
                {
                    if (entity.CreatedBy.IsAccountUser)
                    {
                        CreatedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.CreatedBy.ID));
                    }
                    else
                    {
                        CreatedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.CreatedBy.ID));
                    }
                }
                else if (entity.CreatedBy.IsAccountUser)
                {
                    CreatedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.CreatedBy.ID));
                }
                else
                {
                    CreatedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.CreatedBy.ID));
                }
                // Same four-way choice as for CreatedBy, applied to the last modifier.
                if (entity.ModifiedBy == null)
                {
                    ModifiedBy.Value = new PersonResourceFragment();
                }
                else if (entity.ModifiedBy.Deleted)
                {
                    if (entity.ModifiedBy.IsAccountUser)
                    {
                        ModifiedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.ModifiedBy.ID));
                    }
                    else
                    {
                        ModifiedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.ModifiedBy.ID));
                    }
                }
                else if (entity.ModifiedBy.IsAccountUser)
                {
                    ModifiedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.ModifiedBy.ID));
                }
                else
                {
                    ModifiedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.ModifiedBy.ID));
                }
            }
        }
    }
}
