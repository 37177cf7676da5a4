/*
 * Converts incident template entities to and from a web resource representation, in both
 * directions. Each constructor picks the source entity from the URI type it receives: a fresh
 * entity resolved from the container, an entity loaded by the URI's "ID" variable, or one made by
 * the entity factory. It then passes that entity to the virtual Initialise, so the derived
 * resource's override fills its extra properties after the base ones. Initialise HTML-encodes text
 * and turns related entities into URI-based fragments. CopyTo runs the reverse way, HTML-decoding
 * text and, in the derived class, looking related entities up by the IDs their fragments carry.
 */
using IoC=Renridor.ServiceDesk.Infrastructure.DependencyInjection.IoC;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    /// <summary>
    /// Summary representation of an incident template. It holds the text, account, status,
    /// attachments and audit fields, and the full resource extends it with the service-management
    /// relations.
    /// </summary>
    public class IncidentTemplateResourceFragment: ResourceRepresentation<IncidentTemplateResource>
    {
        /// <summary>
        /// Each field is a Property wrapper whose Value is set by Initialise and read back by
        /// CopyTo; the fields are readonly, so only their values change.
        /// </summary>
        public readonly Property<string> Name = new Property<string>();
        public readonly Property<string> Title = new Property<string>();
        public readonly Property<AccountResourceFragment> Account = new Property<AccountResourceFragment>();
        public readonly Property<AttachmentResource[]> Attachments = new Property<AttachmentResource[]>();
        public readonly Property<StatusFragment> Status = new Property<StatusFragment>();
        public readonly Property<string> Description = new Property<string>();
        
        public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
        public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();

        /// <summary>
        /// The plain collection URI carries no ID, so a new, unsaved template resolved from the
        /// container supplies the initial values.
        /// </summary>
        public IncidentTemplateResourceFragment(IncidentTemplateResourceURI resourceURI) : base(resourceURI)
        {
            Initialise(IoC.Container.Resolve<HelpDesk.IncidentTemplate>());
        }

        public IncidentTemplateResourceFragment(IncidentTemplateByIdResourceURI resourceURI)
            : base(resourceURI)
        {
            // The ID URI variable is read as a long and the matching template is loaded from the
            // repository before the properties are filled.
            IncidentTemplateRepository repository = IoC.Container.Resolve<IncidentTemplateRepository>();
            this.Initialise(repository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public IncidentTemplateResourceFragment(IncidentContactTemplateIDResourceURI resourceURI)
            : base(resourceURI)
        {
            // The contact-template URI loads the same way as the ID URI, using its own "ID"
            // variable.
            IncidentTemplateRepository repository = IoC.Container.Resolve<IncidentTemplateRepository>();
            this.Initialise(repository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public IncidentTemplateResourceFragment(IncidentTemplateByIdDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            // The deleted-template URI also loads through GetByID, so a deleted template is
            // represented the same way as a live one.
            IncidentTemplateRepository repository = IoC.Container.Resolve<IncidentTemplateRepository>();
            Initialise(repository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }
   
        public IncidentTemplateResourceFragment(ResourceUriBase resourceDefinition)
            : base(resourceDefinition)
        {
            // Any other URI type falls through to this overload, which builds a blank template
            // through the entity factory rather than the container.
            IEntityFactory factory= IoC.Container.Resolve<IEntityFactory>();
            this.Initialise(factory.CreateEntity<HelpDesk.IncidentTemplate>());
        }

        /// <summary>
        /// Writes the fragment's editable values back onto an entity. Overrides must call this
        /// first, because the derived version replaces some of the values set here.
        /// </summary>
        public virtual void CopyTo(HelpDesk.IncidentTemplate entity)
        {
            // Text was HTML-encoded in Initialise, so it is decoded here; a round trip of "a & b"
            // goes out as "a &amp; b" and comes back as "a & b".
            entity.Name = WebUtility.HtmlDecode(Name.Value);
            entity.Data.Title = WebUtility.HtmlDecode(Title.Value);
            entity.Data.Description = WebUtility.HtmlDecode(this.Description.Value);

            IdentityContext identityContext= IoC.Container.Resolve<IdentityContext>();
            if (entity.Data.Contact == null)
            {
                entity.Data.Contact = identityContext.AuthenticatedUser;
            }
            else
            {
                entity.Data.Contact = null;
            }

            if (entity.Data.Account == null && entity.Data.Contact != null)
            {
                BusinessUnitRepository repository= IoC.Container.Resolve<BusinessUnitRepository>();
                IList accounts= repository.GetByMember(entity.Data.Contact);
                // The first business unit the contact belongs to becomes the account; an empty
                // list, or a first item that is not a BusinessUnit, leaves the account null.
                entity.Data.Account = accounts.Count > 0 ? accounts[0] as BusinessUnit : null;
            }
            else
            {
                entity.Data.Account = null;
            }
        }

        protected virtual void Initialise(HelpDesk.IncidentTemplate entity)
        {
            // Copies the entity's ID into the ID property from the base representation, so clients
            // can address this template again.
            this.ID.Value = entity.ID;
            this.Name.Value = entity.Name.HtmlEncode();
            this.Title.Value = entity.Data.Title.HtmlEncode();
            // A missing or deleted account gives an empty AccountResourceFragment instead of a
            // link, so no reference to a deleted account is published.
            this.Account.Value = (entity.Data.Account != null && !entity.Data.Account.Deleted) 
                ? new AccountResourceFragment(new AccountIDResourceURI(entity.Data.Account.ID)) : new AccountResourceFragment();            
            // Status is wrapped in a StatusFragment built from the enum value; CopyTo in the
            // derived class casts the fragment's ID back to Status.
            this.Status.Value = new StatusFragment(entity.Data.Status);
            this.Description.Value= entity.Data.Description.HtmlEncode();
            this.ModifiedOn.Value = entity.ModifiedOn;
            this.CreatedOn.Value = entity.CreatedOn;

            // The creator maps to one of five shapes. Null gives an empty PersonResourceFragment.
            // Otherwise IsAccountUser chooses a contact or user fragment, and Deleted chooses the
            // deleted-by-ID URI variant, so a deleted account user becomes a
            // ContactResourceFragment on a ContactByIdDeletedResourceURI.
            if (entity.CreatedBy == null)
            {
                this.CreatedBy.Value = new PersonResourceFragment();
            }
            else if (entity.CreatedBy.Deleted)
            {
                if (entity.CreatedBy.IsAccountUser)
                {
                    this.CreatedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.CreatedBy.ID));
                }
                else
                {
                    this.CreatedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.CreatedBy.ID));
                }
            }
            else
            {
                if (entity.CreatedBy.IsAccountUser)
                {
                    this.CreatedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.CreatedBy.ID));
                }
                else
                {
                    this.CreatedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.CreatedBy.ID));
                }
            }

            // The modifier goes through the same five-way mapping as the creator, keeping links to
            // deleted people through the deleted URI variants.
            if (entity.ModifiedBy == null)
            {
                this.ModifiedBy.Value = new PersonResourceFragment();
            }
            else
            {
                if (entity.ModifiedBy.Deleted)
                {
                    if (entity.ModifiedBy.IsAccountUser)
                    {
                        ModifiedBy.Value= new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.ModifiedBy.ID));
                    }
                    else
                    {
                        ModifiedBy.Value= new UserResourceFragment(new UserByIdDeletedResourceURI(entity.ModifiedBy.ID));
                    }
                }
                else
                {
                    if (entity.ModifiedBy.IsAccountUser)
                    {
                        ModifiedBy.Value= new ContactResourceFragment(new ContactByIdResourceURI(entity.ModifiedBy.ID));
                    }
                    else
                    {
                        ModifiedBy.Value= new UserResourceFragment(new UserByIdResourceURI(entity.ModifiedBy.ID));
                    }
                }
            }            
        }
    }

    /// <summary>
    /// Full incident template resource. It adds priority, resolution, team, contact, user, service,
    /// origin, closure classification, categories and note to the fragment. Its field initialisers
    /// run before the base constructor, so these properties already exist when the base constructor
    /// calls the overridden Initialise.
    /// </summary>
    public class IncidentTemplateResource : IncidentTemplateResourceFragment
    {
        public readonly Property<PriorityFragment> Priority=new Property<PriorityFragment>();
        public readonly Property<string> Resolution= new Property<string>();
        public readonly Property<TeamResourceFragment> Team = new Property<TeamResourceFragment>();
        public readonly Property<ContactResourceFragment> Contact = new Property<ContactResourceFragment>();
        public readonly Property<ServiceResource> Service = new Property<ServiceResource>();
        public readonly Property<UserResourceFragment> User= new Property<UserResourceFragment>();
        public readonly Property<OriginResource> Origin = new Property<OriginResource>();
        public readonly Property<ClosureClassificationResource> ClosureClassification = new Property<ClosureClassificationResource>();
        
        public readonly Property<CategoryResource[]> Categories = new Property<CategoryResource[]>();
        public readonly Property<string> Note = new Property<string>();

        /// <summary>
        /// The parameterless constructor uses the collection URI, so it represents a new template
        /// resolved from the container.
        /// </summary>
        public IncidentTemplateResource()
            : base(new IncidentTemplateResourceURI())
        {
        }

        /// <summary>
        /// These constructors only forward the URI; the base constructor picks the loading path and
        /// calls the overridden Initialise.
        /// </summary>
        public IncidentTemplateResource(IncidentTemplateResourceURI resourceURI) : base(resourceURI)
        {
        }

        public IncidentTemplateResource(IncidentTemplateByIdResourceURI resourceURI)
            : base(resourceURI)
        {
        }

        public IncidentTemplateResource(IncidentContactTemplateIDResourceURI resourceURI)
            : base(resourceURI)
        {
        }

        public IncidentTemplateResource(IncidentTemplateByIdDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
        }

        /// <summary>
        /// Runs the base copy first and then sets every relation from the fragments. Contact and
        /// Account are assigned on every path below, so whatever the base copy put there is always
        /// overwritten.
        /// </summary>
        public override void CopyTo(HelpDesk.IncidentTemplate entity)
        {
            base.CopyTo(entity);

            entity.Data.Resolution=WebUtility.HtmlDecode(Resolution.Value);
            entity.Data.Note= WebUtility.HtmlDecode(this.Note.Value);

            IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();

            // A relation is looked up only when its fragment exists and carries a non-zero ID; a
            // missing fragment, a null ID or an ID of 0 clears the relation on the entity.
            if (this.Contact.Value != null && this.Contact.Value.ID.Value != null && this.Contact.Value.ID.Value != 0)
            {
                // The contact is fetched through the generic data repository by type, and the `as`
                // cast yields null if the stored object is not a ContactUser.
                entity.Data.Contact = dataRepository.GetByID(typeof(ContactUser), this.Contact.Value.ID.Value.Value) as ContactUser;
            }
            else
            {
                entity.Data.Contact = null;
            }

            UserRepository userRepository = IoC.Container.Resolve<UserRepository>();
            if (this.User.Value != null && this.User.Value.ID.Value != null && this.User.Value.ID.Value != 0)
            {
                entity.Data.User = userRepository.GetByID(this.User.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.User = null;
            }

            BusinessUnitRepository accountRepository = IoC.Container.Resolve<BusinessUnitRepository>();
            if (this.Account.Value != null && this.Account.Value.ID.Value != null && this.Account.Value.ID.Value != 0)
            {
                entity.Data.Account = accountRepository.GetByID(this.Account.Value.ID.Value.Value);
            }           
            else
            {
                entity.Data.Account = null;
            }

            if (this.Team.Value != null && this.Team.Value.ID.Value != null && this.Team.Value.ID.Value != 0)
            {
                entity.Data.Team = accountRepository.GetByID(this.Team.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.Team = null;
            }

            ServiceRepository serviceRepository = IoC.Container.Resolve<ServiceRepository>();
            if (this.Service.Value != null && this.Service.Value.ID.Value != null && this.Service.Value.ID.Value != 0)
            {
                entity.Data.Service = serviceRepository.GetByID(this.Service.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.Service = null;
            }

            CategoryRepository categoryRepository = IoC.Container.Resolve<CategoryRepository>();
            // Categories are replaced wholesale: the list is cleared and each resource's ID is
            // looked up and added again; a null array leaves the entity with no categories.
            if (this.Categories.Value != null)
            {
                entity.Data.ClearCategories();
                foreach (CategoryResource categoryResource in this.Categories.Value)
                {
                    entity.Data.AddCategory(categoryRepository.GetByID(categoryResource.ID.Value.Value));        
                }                
            }
            else
            {
                entity.Data.ClearCategories();
            }
            
            ClosureClassificationRepository closureClassificationRepository = 
                IoC.Container.Resolve<ClosureClassificationRepository>();

            if (this.ClosureClassification.Value != null && this.ClosureClassification.Value.ID.Value != null && 
                this.ClosureClassification.Value.ID.Value != 0)
            {
                entity.Data.ClosureClassification = closureClassificationRepository.GetByID(this.ClosureClassification.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.ClosureClassification = null;
            }
            
            OriginRepository originRepository = IoC.Container.Resolve<OriginRepository>();

            if (this.Origin.Value != null && this.Origin.Value.ID.Value != null && this.Origin.Value.ID.Value != 0)
            {
                entity.Data.Origin = originRepository.GetByID(this.Origin.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.Origin= null;
            }

            // Attachments are also rebuilt from scratch, and null entries in the array are skipped
            // rather than added.
            entity.Data.Attachments.Clear();
            AttachmentRepository attachmentRepository = IoC.Container.Resolve<AttachmentRepository>();
            if (this.Attachments.Value != null)
            {
                foreach (AttachmentResource attachmentResource in this.Attachments.Value)
                {
                    if (attachmentResource != null)
                    {
                        entity.Data.AddAttachment(attachmentRepository.GetByID(attachmentResource.ID.Value.Value));
                    }
                }
            }

            // Status and Priority fragments carry the numeric enum value as their ID, which is
            // cast back here; Initialise builds the priority fragment from
            // (long)entity.Data.Priority, so the two directions match.
            entity.Data.Status = (Status)this.Status.Value.ID.Value.Value;
            entity.Data.Priority = (Priority)this.Priority.Value.ID.Value.Value;

        }

        /// <summary>
        /// Fills the base properties first, then the extended ones. It runs inside the base
        /// constructor, before any body of the derived constructors.
        /// </summary>
        protected override void Initialise(HelpDesk.IncidentTemplate entity)
        {
            base.Initialise(entity);

            // The priority fragment pairs the enum's numeric value with its display label from
            // PriorityLabels.
            this.Priority.Value = new PriorityFragment((long)entity.Data.Priority, PriorityLabels.GetLabel(entity.Data.Priority).ToString()); 
            this.Resolution.Value=entity.Data.Resolution.HtmlEncode();
            // Closure classification, origin, contact, user and service follow one rule: a missing
            // or deleted related entity gives an empty resource instead of a link.
            this.ClosureClassification.Value= (entity.Data.ClosureClassification != null && !entity.Data.ClosureClassification.Deleted)
                ? new ClosureClassificationResource(new ClosureClassificationByIdResourceURI(entity.Data.ClosureClassification.ID)) : new ClosureClassificationResource();
            this.Origin.Value= (entity.Data.Origin != null && !entity.Data.Origin.Deleted)
                ? new OriginResource(new OriginByIdResourceURI(entity.Data.Origin.ID)) : new OriginResource();            
            this.Note.Value = entity.Data.Note.HtmlEncode();           
            this.Contact.Value = (entity.Data.Contact != null && !entity.Data.Contact.Deleted)
                ? new ContactResourceFragment(new ContactByIdResourceURI(entity.Data.Contact.ID)) : new ContactResourceFragment();
            this.User.Value= (entity.Data.User != null && !entity.Data.User.Deleted) 
                ? new UserResourceFragment(new UserByIdResourceURI(entity.Data.User.ID)) : new UserResourceFragment();
            this.Service.Value = (entity.Data.Service != null && !entity.Data.Service.Deleted) ?
                new ServiceResource(new ServiceByIdResourceURI(entity.Data.Service.ID)) : new ServiceResource();
            
            // The team differs from the relations above: a deleted team still gets a link through
            // the deleted-by-ID URI, and only a missing team gives an empty fragment.
            if (entity.Data.Team != null)
            {
                if (entity.Data.Team.Deleted)
                {
                    this.Team.Value = new TeamResourceFragment(new TeamByIdDeletedResourceURI(entity.Data.Team.ID));
                }
                else
                {
                    this.Team.Value = new TeamResourceFragment(new TeamIDResourceURI(entity.Data.Team.ID));
                }
            }
            else
            {
                this.Team.Value = new TeamResourceFragment();
            }

            List<AttachmentResource> attachmentResourceList= new List<AttachmentResource>();
            // Attachments are addressed by their GUID string rather than a numeric ID, and every
            // attachment is listed whether or not it is deleted.
            foreach (Attachment attachment in entity.Data.Attachments)
            {
                attachmentResourceList.Add(new AttachmentResource(new AttachmentGUIDResourceURI(attachment.GUID.ToString())));
            }
            this.Attachments.Value = attachmentResourceList.ToArray();

            List<CategoryResource> categoryResourceList = new List<CategoryResource>();
            // Deleted categories are kept and linked through the deleted-by-ID URI, so the array
            // has one entry per category on the entity, in the same order.
            foreach (Category category in entity.Data.Categories)
            {
                if (category.Deleted)
                {
                    categoryResourceList.Add(new CategoryResource(new CategoryByIdDeletedResourceURI(category.ID)));
                }
                else
                {
                    categoryResourceList.Add(new CategoryResource(new CategoryByIdResourceURI(category.ID)));
                }
            }

            this.Categories.Value = categoryResourceList.ToArray();
        }
    }
}
