/*
 * Maps a Service entity to and from a web resource representation. Each constructor gets an
 * entity, either a blank one from the IoC entity factory, a non-deleted one by ID or a deleted one
 * by ID, and passes it to Initialise. Initialise fills the name, description, deleted flag,
 * timestamps and creator and modifier fragments. CopyTo writes only the name and description back
 * onto an entity.
 */
using System;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;


namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class ServiceResource : ResourceRepresentation<ServiceResource>
    {
        /// <summary>
        /// Builds a resource for a new, unsaved service from a blank entity, so the properties hold
        /// an empty entity's values.
        /// </summary>
        public ServiceResource()
            : base(new ServiceResourceURI())
        {
            //--------------------------------------- initialise fragment schemas
            IEntityFactory entityFactory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(entityFactory.CreateEntity<Service>());
            //-----------------------------------------------------------
        }

        public ServiceResource(ServiceByIdResourceURI serviceByIdResource)
            : base(serviceByIdResource)
        {
            ServiceRepository serviceRepository = IoC.Container.Resolve<ServiceRepository>();

            // Reads the "ID" variable from the ResourceURI the base constructor stored, and loads
            // the service only if it is not deleted.
            this.Initialise(serviceRepository.GetNotDeletedByID(
                ResourceURI.GetLongUriVariableValue("ID")));
        }

            public ServiceResource(ServiceByIdDeletedResourceURI serviceByIdDeletedResource)
            : base(serviceByIdDeletedResource)
        {
            ServiceRepository serviceRepository = IoC.Container.Resolve<ServiceRepository>();

            // Same lookup as the by-ID constructor, but it loads only a deleted service.
            this.Initialise(serviceRepository.GetDeletedByID(
                ResourceURI.GetLongUriVariableValue("ID")));
        }

        public void CopyTo(Service entity)
        {
            // A null or empty value becomes an empty string; any other value is trimmed and then
            // HTML-decoded, so "  A&amp;B " is stored as "A&B".
            entity.Name = String.IsNullOrEmpty(this.Name.Value) ? String.Empty : WebUtility.HtmlDecode(this.Name.Value.Trim());
            entity.Description = String.IsNullOrEmpty(this.Description.Value) ? String.Empty : WebUtility.HtmlDecode(this.Description.Value.Trim());
        }

        private void Initialise(Service entity)
        {
            this.ID.Value = entity.ID;
            // Text is HTML-encoded on the way out, and CopyTo decodes it, so a value read here
            // and posted back is stored as it was.
            this.Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
            this.Description.Value = HtmlTagConverter.HtmlEncode(entity.Description);
            // The deleted flag is output only; CopyTo does not write it back.
            this.Deleted.Value = entity.Deleted;

            this.ModifiedOn.Value = entity.ModifiedOn;
            this.CreatedOn.Value = entity.CreatedOn;

            // With no creator the property gets an empty person fragment. Otherwise Deleted picks
            // the deleted or normal URI kind, and IsAccountUser picks a contact fragment over a
            // user fragment.
            if (entity.CreatedBy == null)
            {
                this.CreatedBy.Value = new PersonResourceFragment();
            }
            else
            {
                if (entity.CreatedBy.Deleted)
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
            }

            // Same four-way choice as for the creator, applied to the modifier.
            if (entity.ModifiedBy == null)
            {
                this.ModifiedBy.Value = new PersonResourceFragment();
            }
            else//modifiedBy != null
            {
                if (entity.ModifiedBy.Deleted)
                {
                    if (entity.ModifiedBy.IsAccountUser)
                    {
                        this.ModifiedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.ModifiedBy.ID));
                    }
                    else
                    {
                        this.ModifiedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.ModifiedBy.ID));
                    }
                }

                else//modifiedBy is not deleted
                {
                    if (entity.ModifiedBy.IsAccountUser)
                    {
                        this.ModifiedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.ModifiedBy.ID));
                    }
                    else
                    {
                        this.ModifiedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.ModifiedBy.ID));
                    }
                }
            }
        }

#pragma warning disable 0649
        /// <summary>
        /// Only Name and Description are read by CopyTo; the other properties are output only.
        /// </summary>
        public readonly Property<string> Name = new Property<string>();
        public readonly Property<string> Description = new Property<string>();
        public readonly Property<bool> Deleted = new Property<bool>();
        public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
        public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();
#pragma warning restore 0649
    }
}
