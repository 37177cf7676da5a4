/*
 * Maps a help-desk incident to and from a web resource built from typed Property fields. Most
 * constructors obtain an Incident and pass it to Initialise: a blank one from the entity factory,
 * one loaded by the "ID" URI variable, or one built from a template. Initialise fills the
 * properties and turns each related record into a nested fragment addressed by a normal or a
 * deleted-resource URI. CopyTo works the other way, writing the title and related-record IDs back
 * onto an Incident and resolving each ID through a repository. Every service comes from the IoC
 * container at call time, so the container must be configured before any of these members run.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    /// <summary>
    /// Related records are exposed as nested fragments rather than raw entities. A fragment built
    /// without a URI stands for an absent link.
    /// </summary>
    public class IncidentResourceFragment : ResourceRepresentation<IncidentResource>
    {
        public readonly Property<string> Title = new Property<string>();
        public readonly Property<ContactResourceFragment> Contact = new Property<ContactResourceFragment>();
        public readonly Property<UserResourceFragment> User = new Property<UserResourceFragment>();
        public readonly Property<StatusFragment> Status = new Property<StatusFragment>();
        public readonly Property<PriorityFragment> Priority = new Property<PriorityFragment>();
        public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
        public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();
        public readonly Property<AccountResourceFragment> Account = new Property<AccountResourceFragment>();
        public readonly Property<TeamResourceFragment> Team = new Property<TeamResourceFragment>();
        /// <summary>
        /// Filled from the account on the incident's template, separately from Account. CopyTo
        /// never reads it, so it only carries data outward.
        /// </summary>
        public readonly Property<AccountResourceFragment> AccountFromTemplate = new Property<AccountResourceFragment>();

        /// <summary>
        /// Starts from a new entity made by the entity factory rather than a stored one. The null
        /// branches in Initialise decide what each link shows when the new entity lacks it.
        /// </summary>
        public IncidentResourceFragment()
        {
            var entityFactory = IoC.Container.Resolve<IEntityFactory>();
            this.Initialise(entityFactory.CreateEntity<Incident>());
        }

        /// <summary>
        /// Each URI-typed constructor like this one reads only the long "ID" variable to load the
        /// incident through IncidentRepository. Other variables in the URI, such as a team or
        /// account ID, play no part in the lookup.
        /// </summary>
        public IncidentResourceFragment(IncidentIDTeamTeamIDResourceURI resourceURI) : base(resourceURI)
        {
            this.Initialise(IoC.Container.Resolve<IncidentRepository>().GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public IncidentResourceFragment(IncidentIDAccountAccountIDResourceURI resourceURI) : base(resourceURI)
        {         
            this.Initialise(IoC.Container.Resolve<IncidentRepository>().GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public IncidentResourceFragment(IncidentsAccountAccountIDResourceURI resourceURI) : base(resourceURI)
        {
            this.Initialise(IoC.Container.Resolve<IncidentRepository>().GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public IncidentResourceFragment(IncidentByIdDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            this.Initialise(IoC.Container.Resolve<IncidentRepository>().GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        /// <summary>
        /// Only hands the URI to the base. No incident is loaded and Initialise is not called, so
        /// every property keeps the value it was constructed with.
        /// </summary>
        public IncidentResourceFragment(ResourceDefinitions.ResourceUriBase resourceURI)
            : base(resourceURI)
        { }


        /// <summary>
        /// Here the ID names a template, not an incident. ConstructEntity builds the incident that
        /// is then initialised.
        /// </summary>
        public IncidentResourceFragment(IncidentFromTemplateByIdResourceURI resourceURI) : base(resourceURI)
        {
            IncidentTemplate incidentTemplate = IoC.Container.Resolve<IncidentTemplateRepository>().GetByID(resourceURI.GetLongUriVariableValue("ID"));
            if (incidentTemplate != null)
            {
                this.Initialise(incidentTemplate.ConstructEntity());
            }
            else
            {
                // A missing template fails construction with ArgumentException instead of giving
                // an empty fragment.
                throw new ArgumentException("Incident Template with given ID does not exist");
            }
        }

        public IncidentResourceFragment(IncidentIDTeamTeamIDDeletedResourceURI resourceURI) : base(resourceURI)
        {
            this.Initialise(IoC.Container.Resolve<IncidentRepository>().GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public IncidentResourceFragment(IncidentIDAccountAccountIDDeletedResourceURI resourceURI) : base(resourceURI)
        {
            this.Initialise(IoC.Container.Resolve<IncidentRepository>().GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public IncidentResourceFragment(IncidentByIdResourceURI resourceURI) : base(resourceURI)
        {
            this.Initialise(IoC.Container.Resolve<IncidentRepository>().GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        /// <summary>
        /// Status, Priority, AccountFromTemplate, CreatedBy and the dates are never read, so they
        /// cannot be changed through this method. Each link is replaced outright: a missing or zero
        /// ID clears it rather than keeping the entity's current value.
        /// </summary>
        public virtual void CopyTo(Incident entity)
        {
            var identityContext = IoC.Container.Resolve<IdentityContext>();
            // The modifier is always the current authenticated user, whatever the fragment's
            // ModifiedBy holds. The internal origin is reset to NotApplicable on every copy.
            entity.ModifiedBy = identityContext.AuthenticatedUser;
            entity.Data.InternalOrigin = IncidentInternalOrigin.NotApplicable;
            entity.Data.Title = System.Net.WebUtility.HtmlDecode(this.Title.Value);
            IDataRepository dataRepository = IoC.Container.Resolve<IDataRepository>();
            // ID.Value is a nullable long, and comparing null with 0 gives true, so HasValue is
            // the test that excludes a missing ID. For example, ID 42 loads record 42, while ID 0
            // or no ID sets Contact to null. The as-cast also leaves Contact null if record 42 is
            // not a ContactUser.
            if (this.Contact.Value != null && this.Contact.Value.ID.Value.HasValue && this.Contact.Value.ID.Value != 0)
            {
                entity.Data.Contact = dataRepository.GetByID(typeof(ContactUser), this.Contact.Value.ID.Value.Value) as ContactUser;
            }
            else
            {
                entity.Data.Contact = null;
            }
            UserRepository userRepository = IoC.Container.Resolve<UserRepository>();
            if (this.User.Value != null && this.User.Value.ID.Value.HasValue && this.User.Value.ID.Value != 0)
            {
                entity.Data.User = userRepository.GetByID(this.User.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.User = null;
            }
            // Both Account and Team are resolved through this BusinessUnitRepository.
            BusinessUnitRepository accountRepository = IoC.Container.Resolve<BusinessUnitRepository>();
            // The same test as for Contact, with the operands in another order. Short-circuit &&
            // still checks for a null fragment before its ID is read.
            if ((this.Account.Value != null) && (this.Account.Value.ID.Value != 0) && (this.Account.Value.ID.Value.HasValue))
            {
                entity.Data.Account = accountRepository.GetByID(this.Account.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.Account = null;
            }
            if (this.Team.Value != null && this.Team.Value.ID.Value.HasValue && this.Team.Value.ID.Value != 0)
            {
                entity.Data.Team = accountRepository.GetByID(this.Team.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.Team = null;
            }
        }

        /// <summary>
        /// The entity must be non-null, because its ID is read first. Each link follows one
        /// pattern: null gives an empty fragment, a deleted record gets a deleted-resource URI, and
        /// a live record gets a normal URI, so links to deleted records stay addressable.
        /// </summary>
        protected virtual void Initialise(Incident entity)
        {
            this.ID.Value = entity.ID;
            // The title is HTML-encoded for display, and CopyTo decodes Title.Value before writing
            // it back, so a title read here and copied back keeps its original form.
            this.Title.Value = HtmlTagConverter.HtmlEncode(entity.Data.Title);
            // Only a ContactUser counts as a contact here, and any other kind shows as an empty
            // fragment. CopyTo likewise accepts only a ContactUser.
            if ((entity.Data.Contact != null) && (entity.Data.Contact is ContactUser))
            {
                if (entity.Data.Contact.Deleted)
                {
                    this.Contact.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.Data.Contact.ID));
                }
                else
                {
                    this.Contact.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.Data.Contact.ID));
                }
            }
            else
            {
                this.Contact.Value = new ContactResourceFragment();               
            }

            // In the same way, only a RegularUser is exposed. Any other user kind gives an empty
            // fragment.
            if ((entity.Data.User != null) && (entity.Data.User is RegularUser))
            {
                if (entity.Data.User.Deleted)
                {
                    this.User.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.Data.User.ID));
                }
                else
                {
                    this.User.Value = new UserResourceFragment(new UserByIdResourceURI(entity.Data.User.ID));
                }
            }
            else
            {
                this.User.Value = new UserResourceFragment();
            }
            this.Status.Value = new StatusFragment(entity.Data.Status);
            // Priority carries both its numeric value, via Convert.ToInt64, and the label text
            // from PriorityLabels.
            this.Priority.Value = new PriorityFragment(Convert.ToInt64(entity.Data.Priority),PriorityLabels.GetLabel(entity.Data.Priority).ToString());
            this.ModifiedOn.Value = entity.ModifiedOn;
            this.CreatedOn.Value = entity.CreatedOn;
            // When the incident has no account of its own, the contact's primary business unit is
            // shown instead. Because CopyTo stores whatever Account ID it is given, copying this
            // fragment back would then set that business unit as the incident's account.
            if (entity.Data.Account != null)
            {
                if (entity.Data.Account.Deleted)
                {
                    this.Account.Value = new AccountResourceFragment(new AccountByIdDeletedResourceURI(entity.Data.Account.ID));
                }
                else
                {
                    this.Account.Value = new AccountResourceFragment(new AccountIDResourceURI(entity.Data.Account.ID));
                }
            }
            else if ((entity.Data.Contact != null) && (entity.Data.Contact.Data.PrimaryBusinessUnit != null))
            {
                if (entity.Data.Contact.Data.PrimaryBusinessUnit.Deleted)
                {
                    this.Account.Value = new AccountResourceFragment(new AccountByIdDeletedResourceURI(entity.Data.Contact.Data.PrimaryBusinessUnit.ID));
                }
                else
                {
                    this.Account.Value = new AccountResourceFragment(new AccountIDResourceURI(entity.Data.Contact.Data.PrimaryBusinessUnit.ID));
                }
            }
            else
            {
                this.Account.Value = new AccountResourceFragment();
            }

            // Both a template and an account on that template are needed. If either is missing,
            // AccountFromTemplate is an empty fragment.
            if (entity.IncidentTemplate!= null && entity.IncidentTemplate.Data.Account != null)
            {
                if (entity.IncidentTemplate.Data.Account.Deleted)
                {
                    this.AccountFromTemplate.Value = new AccountResourceFragment(new AccountByIdDeletedResourceURI(entity.IncidentTemplate.Data.Account.ID));
                }
                else
                {
                    this.AccountFromTemplate.Value = new AccountResourceFragment(new AccountIDResourceURI(entity.IncidentTemplate.Data.Account.ID));
                }
            }
            else
            {
                this.AccountFromTemplate.Value = new AccountResourceFragment();
            }

            // Same pattern as Account, without any fallback.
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
            this.ModifiedOn.Value = entity.ModifiedOn;
            this.CreatedOn.Value = entity.CreatedOn;
            // A creator can be an account user or a staff user. IsAccountUser chooses between a
            // ContactResourceFragment and a UserResourceFragment, and both fit the
            // PersonResourceFragment property. Within each kind, the Deleted flag chooses the URI
            // type.
            if (entity.CreatedBy == null)
            {
                this.CreatedBy.Value = new PersonResourceFragment();
            }
            else if (entity.CreatedBy.Deleted)
            {
                // A deleted account user still gets a contact fragment, just with the
                // deleted-contact URI.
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

            // Same four-way choice as CreatedBy. After a CopyTo and reload, this shows the
            // authenticated user that CopyTo set.
            if (entity.ModifiedBy == null)
            {
                this.ModifiedBy.Value = new PersonResourceFragment();
            }
            else if (entity.ModifiedBy.Deleted)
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
            else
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
}
