/*
 * Adds a team's parent, e-mail notification and e-mail account to the base team representation.
 * Initialise turns each linked record into a resource by ID, or into an empty resource when there
 * is none. CopyTo resolves each one back by ID after the base fields are copied, and clears the
 * link when the ID is missing or zero.
 */
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Emails;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class TeamResourceWithParentFragment : TeamResourceFragment
    {
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<TeamResourceFragment> ParentTeam = new Renridor.ServiceDesk.Infrastructure.Core.Property<TeamResourceFragment>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<EmailNotificationResource> EmailNotification = new Renridor.ServiceDesk.Infrastructure.Core.Property<EmailNotificationResource>();
        public readonly Renridor.ServiceDesk.Infrastructure.Core.Property<EmailAccountResource> EmailAccount = new Renridor.ServiceDesk.Infrastructure.Core.Property<EmailAccountResource>();

        /// <summary>
        /// Constructors only forward; the base loads the entity, and its virtual Initialise call
        /// reaches this override.
        /// </summary>
        public TeamResourceWithParentFragment()
        {
        }

        public TeamResourceWithParentFragment(TeamIDResourceURI resourceURI) : base(resourceURI)
        {
        }

        public TeamResourceWithParentFragment(TeamByIdDeletedResourceURI resourceURI) : base(resourceURI)
        {
        }

        public TeamResourceWithParentFragment(TeamTemplateIDResourceURI resourceURI) : base(resourceURI)
        {
        }

        public override void CopyTo(BusinessUnit entity)
        {
            base.CopyTo(entity);

            EmailNotificationRepository emailNotificationRepo = IoC.Container.Resolve<EmailNotificationRepository>();
            if (EmailNotification.Value != null && EmailNotification.Value.ID.Value != null && EmailNotification.Value.ID.Value != 0)
            {
                entity.Data.EmailNotification = emailNotificationRepo.GetByID(EmailNotification.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.EmailNotification = null;
            }

            var businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();
            // The parent is looked up without the deleted filter, so a deleted team can still be
            // set as parent. A null or zero ID calls ClearParentBusinessUnit instead of assigning
            // null.
            if (ParentTeam.Value != null && ParentTeam.Value.ID.Value != null && ParentTeam.Value.ID.Value != 0)
            {
                entity.Data.SetParentBusinessUnit(businessUnitRepository.GetByIDWithoutDeletedFilter(ParentTeam.Value.ID.Value.Value, BusinessUnitType.Team));
            }
            else
            {
                entity.Data.ClearParentBusinessUnit();
            }

            var emailAccountRepository = IoC.Container.Resolve<EmailAccountRepository>();


            // The e-mail account is resolved the same way; a null or zero ID leaves the team with
            // no account.
            if (EmailAccount.Value != null && EmailAccount.Value.ID != null && EmailAccount.Value.ID.Value != null && EmailAccount.Value.ID.Value != 0)
            {
                entity.Data.EmailAccount = emailAccountRepository.GetByID(EmailAccount.Value.ID.Value.Value);
            }
            else
            {
                entity.Data.EmailAccount = null;
            }
        }

        protected override void Initialise(BusinessUnit entity)
        {
            base.Initialise(entity);

            if (entity.Data.EmailNotification != null)
            {
                // Only the notification's ID goes into the URI; the resource is built from that
                // URI.
                EmailNotification.Value = new EmailNotificationResource(new EmailNotificationIDResourceURI(entity.Data.EmailNotification.ID));
            }
            else
            {
                EmailNotification.Value = new EmailNotificationResource();
            }

            if (entity.Data.ParentBusinessUnit != null)
            {
                // The parent goes through ResolveTeamResourceFragment, so a deleted parent is
                // still shown and a parent the repository cannot find gives a blank fragment.
                ParentTeam.Value = ResolveTeamResourceFragment(entity.Data.ParentBusinessUnit.ID);
            }
            else
            {
                ParentTeam.Value = new TeamResourceFragment();
            }
            if (entity.Data.EmailAccount != null)
            {
                // The account always links through the by-ID URI, with no deleted form as used for
                // categories and people.
                EmailAccount.Value = new EmailAccountResource(
                    new EmailAccountByIdResourceURI(entity.Data.EmailAccount.ID));
            }
            else
            {
                EmailAccount.Value = new EmailAccountResource();
            }
        }
    }
}
