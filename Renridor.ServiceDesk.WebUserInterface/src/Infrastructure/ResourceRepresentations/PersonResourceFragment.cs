/*
 * Holds the basic view of a person: ID, user name, display name, email and modified date.
 * Initialise fills these from a User, HTML-encoding the strings, and uses a new User from the
 * entity factory when given null. CopyTo writes only the user name and email back, decoded, and
 * sets the notification mode by the entity's state. Name and ModifiedOn are display-only.
 */
using System;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class PersonResourceFragment : ResourceRepresentation<PersonResourceFragment>
    {
        #region Properties

        public readonly Property<string> UserName = new Property<string>();
        public readonly Property<string> Name = new Property<string>();
        public readonly Property<string> Email = new Property<string>();
        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();

        #endregion

        #region Constructors

        /// <summary>
        /// Sends an empty person, as used when there is no creator or modifier; no entity is
        /// loaded.
        /// </summary>
        public PersonResourceFragment()
        {
        }

        public PersonResourceFragment(ResourceUriBase resourceURI)
            : base(resourceURI)
        {
            // Each derived constructor loads its person by its own URI's variables (not every URI
            // has an {ID}, and a template's {ID} is no user's) and initialises the view.
        }

        #endregion

        #region Public methods

        public virtual void CopyTo(User entity)
        {
            // A new user gets No, an existing live user gets DoNotChange, and a deleted user keeps
            // its current setting.
            if (entity.IsNew)
            {
                entity.InternalSendNotification = SendUserNotificationType.No;
            }
            else if (!entity.IsDeleted)
            {
                entity.InternalSendNotification = SendUserNotificationType.DoNotChange;
            }

            // Values are HTML-decoded, since Initialise encodes them on the way out.
            entity.Username = WebUtility.HtmlDecode(UserName.Value);
            entity.Data.Email = WebUtility.HtmlDecode(Email.Value);
        }

        #endregion

        #region Protected methods

        protected virtual void Initialise(User entity)
        {
            if (entity == null)
            {
                var factory = IoC.Container.Resolve<IEntityFactory>();
                entity = factory.CreateEntity<User>();
            }

            // ID comes from the base representation; for a new entity it is whatever ID the
            // factory gave it.
            ID.Value = entity.ID;
            UserName.Value = HtmlTagConverter.HtmlEncode(entity.Username);
            Email.Value = HtmlTagConverter.HtmlEncode(entity.Data.Email);
            // Name is filled here but never copied back by CopyTo.
            Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
            ModifiedOn.Value = entity.ModifiedOn;
        }

        #endregion
    }
}
