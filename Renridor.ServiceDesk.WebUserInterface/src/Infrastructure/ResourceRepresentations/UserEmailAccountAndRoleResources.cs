/*
 * Maps help desk users, email accounts and roles between domain entities and web resource
 * representations. Each constructor picks where its entity comes from by the type of URI it
 * receives: the entity factory for a blank one, a repository for a stored or deleted one, or a
 * template that constructs one. It then hands that entity to Initialise, which copies it into the
 * public Property fields for output. For email accounts and roles the reverse path is CopyTo,
 * which writes posted property values back onto an entity supplied by the caller. Text goes out
 * HTML-encoded and is HTML-decoded on the way back, while stored mail passwords go out only as a
 * fixed mask.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    /// <summary>
    /// Represents a User
    /// </summary>
    public class UserResourceFragment : PersonResourceFragment
    {
        /// <summary>
        /// Without a URI the base is built with its default constructor, and the user shown is a
        /// fresh entity from the factory.
        /// </summary>
        public UserResourceFragment()
        {
            var entityfactory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(entityfactory.CreateEntity<User>());
        }

        public UserResourceFragment(UserByIdResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<IDataRepository>();
            // If GetByID returns something that is not a User, the as cast turns it into null here
            // rather than throwing an InvalidCastException.
            Initialise(repository.GetByID(typeof (User), resourceURI.GetLongUriVariableValue("ID")) as User);
        }

        public UserResourceFragment(UserByIdDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<UserRepository>();
            // UserRepository.GetDeletedByID is the only lookup in this class that is asked for
            // deleted users.
            Initialise(repository.GetDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public UserResourceFragment(UserFromTemplateByIdResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<UserTemplateRepository>();
            // template is dereferenced on the next line without a check, so the template lookup
            // must succeed. Initialise then receives the entity that ConstructEntity builds, not
            // one read by ID.
            UserTemplate template = repository.GetByID(resourceURI.GetLongUriVariableValue("ID"));
            Initialise(template.ConstructEntity());
        }

        public UserResourceFragment(UserByIdViewByIdIPersonMyIDResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<IDataRepository>();
            // Uses the same ID variable and repository as the by-ID constructor; only the URI
            // passed to the base differs.
            Initialise(repository.GetByID(typeof (User), resourceURI.GetLongUriVariableValue("ID")) as User);
        }
    }

    public class UserResource : PersonResource
    {
        /// <summary>
        /// Filled by Initialise from the user's business units. Every constructor calls Initialise,
        /// and an empty list becomes an empty array, so Teams is never null after construction.
        /// </summary>
        public readonly Property<TeamResourceFragment[]> Teams =
            new Property<TeamResourceFragment[]>();

        /// <summary>
        /// Instance field initialisers run before the base constructor is called, so this
        /// repository is already set when the by-ID constructor bodies below use it.
        /// </summary>
        private readonly IDataRepository _dataRepository =
            IoC.Container.Resolve<IDataRepository>();


        public UserResource()
        {
            var entityfactory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(entityfactory.CreateEntity<User>());
        }

        public UserResource(UserByIdResourceURI resourceURI)
            : base(resourceURI)
        {
            Initialise(_dataRepository.GetByID(typeof (User), resourceURI.GetLongUriVariableValue("ID")) as User);
        }

        public UserResource(UserByIdDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<UserRepository>();
            Initialise(repository.GetDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public UserResource(UserFromTemplateByIdResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<UserTemplateRepository>();
            UserTemplate template = repository.GetByID(resourceURI.GetLongUriVariableValue("ID"));
            Initialise(template.ConstructEntity());
        }

        public UserResource(UserByIdViewByIdIPersonMyIDResourceURI resourceURI)
            : base(resourceURI)
        {
            Initialise(_dataRepository.GetByID(typeof (User), resourceURI.GetLongUriVariableValue("ID")) as User);
        }

        /// <summary>
        /// A null entity is swapped for a fresh factory entity first, so base.Initialise and the
        /// loop below always get a non-null user.
        /// </summary>
        protected override void Initialise(User entity)
        {
            if (entity == null)
            {
                var entityfactory = IoC.Container.Resolve<IEntityFactory>();
                entity = entityfactory.CreateEntity<User>();
            }

            base.Initialise(entity);

            var teamList = new List<TeamResourceFragment>();
            var businessUnitRepository = IoC.Container.Resolve<BusinessUnitRepository>();

            // Keeps only units that are not deleted and whose type is Team. For example, a live
            // team, a deleted team and a live unit of another type give a Teams array of one
            // element.
            foreach (BusinessUnit businessUnit in entity.Data.BusinessUnits)
            {
                if (businessUnit.Deleted == false && businessUnit.BusinessUnitType == BusinessUnitType.Team)
                {
                    // Each fragment is built only from a TeamIDResourceURI carrying the unit's ID;
                    // no other field of the BusinessUnit is passed on.
                    teamList.Add(
                        new TeamResourceFragment(new TeamIDResourceURI(businessUnit.ID)));
                }
            }

            Teams.Value = teamList.ToArray();
        }
    }


    public class EmailAccountResource : ResourceRepresentation<EmailAccountResource>
    {
        /// <summary>
        /// Sent in place of any stored password, so the output length does not depend on the real
        /// one. CopyTo ignores any posted password that contains an asterisk.
        /// </summary>
        private const string _PasswordAsterisks = "**********";

        public readonly Property<string> Name =
            new Property<string>();

        public readonly Property<string> PopServer =
            new Property<string>();

        /// <summary>
        /// Ports and DeleteEmailsAfter travel as strings; Initialise writes them with ToString and
        /// CopyTo converts them back to int.
        /// </summary>
        public readonly Property<string> PopPort =
            new Property<string>();

        public readonly Property<string> PopUsername =
            new Property<string>();

        public readonly Property<string> PopPassword =
            new Property<string>();


        public readonly Property<string> ImapServer =
            new Property<string>();

        public readonly Property<string> ImapPort =
            new Property<string>();

        public readonly Property<string> ImapUsername =
            new Property<string>();

        public readonly Property<string> ImapPassword =
            new Property<string>();

        public readonly Property<string> ImapFolders =
            new Property<string>();



        /// <summary>
        /// Initialise writes 0 to both template IDs when the entity has no template.
        /// </summary>
        public readonly Property<long> ContactTemplateID =
            new Property<long>();

        public readonly Property<long> IncidentTemplateID =
            new Property<long>();

        /// <summary>
        /// Holds the numeric value of EmailAutomationMode; Initialise casts the enum to long for
        /// output.
        /// </summary>
        public readonly Property<long> AutomationMode =
            new Property<long>();

        public readonly Property<bool> DeleteEmails =
            new Property<bool>();

        public readonly Property<string> DeleteEmailsAfter =
            new Property<string>();

        public readonly Property<DateTime> ModifiedOn =
            new Property<DateTime>();

        public readonly Property<DateTime> CreatedOn =
            new Property<DateTime>();

        public readonly Property<bool> EnableSMTP =
            new Property<bool>();

        public readonly Property<bool> PopUseSsl =
            new Property<bool>();

        public readonly Property<bool> ImapUseSsl =
            new Property<bool>();

        public readonly Property<bool> SmtpUseSsl =
            new Property<bool>();

        public readonly Property<bool> SmtpUseTls =
            new Property<bool>();

        public readonly Property<string> SmtpServer =
            new Property<string>();

        public readonly Property<string> SmtpPort =
            new Property<string>();

        public readonly Property<string> SenderEmailAddress =
            new Property<string>();

        public readonly Property<string> SmtpUsername =
            new Property<string>();

        public readonly Property<string> SmtpPassword =
            new Property<string>();

        public readonly Property<bool> Deleted =
            new Property<bool>();

        /// <summary>
        /// EnablePOP3 and EnableIMAP together stand for the entity's single
        /// UseEmailDownloadProtocol value.
        /// </summary>
        public readonly Property<bool> EnablePOP3 =
            new Property<bool>();

        public readonly Property<bool> EnableIMAP =
            new Property<bool>();



        /// <summary>
        /// Shows a fresh factory entity under the plain EmailAccountResourceURI.
        /// </summary>
        public EmailAccountResource()
            : base(new EmailAccountResourceURI())
        {
            var entityfactory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(entityfactory.CreateEntity<EmailAccount>());
        }

        public EmailAccountResource(EmailAccountByIdResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<EmailAccountRepository>();
            // Initialise reads the entity's fields with no null check, so the repository must
            // return an account for this ID.
            Initialise(repository.GetByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public EmailAccountResource(EmailAccountByIdDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<EmailAccountRepository>();
            Initialise(repository.GetDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
        }


        /// <summary>
        /// Copies the posted values onto an existing entity. Text fields are HTML-decoded, as
        /// Initialise encodes them; only the three mail passwords are conditional, so a masked
        /// value sent back unchanged keeps the stored password.
        /// </summary>
        public void CopyTo(EmailAccount entity)
        {
            // CopyTo never writes ID, Deleted, ModifiedOn or CreatedOn, so those properties only
            // flow out.
            entity.Name = WebUtility.HtmlDecode(Name.Value);
            entity.DeleteEmails = DeleteEmails.Value;
            entity.EnableSMTP = EnableSMTP.Value;

            // A null, the mask, or any value with an asterisk in it leaves the stored password
            // alone. Any other value replaces it, including an empty string, so posting "" clears
            // it. Passwords are stored as posted, without HtmlDecode.
            if (PopPassword.Value != null && !PopPassword.Value.Trim().Contains("*"))
            {
                entity.PopPassword = PopPassword.Value;
            }


            // Convert.ToInt32 gives 0 for a null string. "993" stores 993, while text such as
            // "abc" or a number beyond Int32 such as "3000000000" throws, and the catch stores 0.
            try
            {
                entity.PopPort = Convert.ToInt32(PopPort.Value);
            }
            catch (Exception)
            {
                entity.PopPort = 0;
            }

            try
            {
                entity.ImapPort = Convert.ToInt32(ImapPort.Value);
            }
            catch (Exception)
            {
                entity.ImapPort = 0;
            }

            // Same rule as the ports: missing, unparsable or out-of-range text becomes 0.
            try
            {
                entity.DeleteEmailsAfter = Convert.ToInt32(DeleteEmailsAfter.Value);
            }
            catch (Exception)
            {
                entity.DeleteEmailsAfter = 0;
            }

            try
            {
                entity.SmtpPort = Convert.ToInt32(SmtpPort.Value);
            }
            catch (Exception)
            {
                entity.SmtpPort = 0;
            }


            // POP3 wins when both flags are posted true. When neither is true, the protocol
            // becomes None.
            if (EnablePOP3.Value)
            {
                entity.UseEmailDownloadProtocol = EmailDownloadProtocol.Pop3;
            }
            else if (EnableIMAP.Value)
            {
                entity.UseEmailDownloadProtocol = EmailDownloadProtocol.IMAP;
            }
            else
            {
                entity.UseEmailDownloadProtocol = EmailDownloadProtocol.None;
            }

            entity.PopServer = WebUtility.HtmlDecode(PopServer.Value);
            entity.PopUsername = WebUtility.HtmlDecode(PopUsername.Value);
            entity.PopUseSsl = PopUseSsl.Value;

            entity.SmtpServer = WebUtility.HtmlDecode(SmtpServer.Value);

            entity.ImapFolders = WebUtility.HtmlDecode(ImapFolders.Value);
            entity.ImapServer = WebUtility.HtmlDecode(ImapServer.Value);
            entity.ImapUsername = WebUtility.HtmlDecode(ImapUsername.Value);
            entity.ImapUseSsl = ImapUseSsl.Value;

            entity.SenderEmailAddress = WebUtility.HtmlDecode(SenderEmailAddress.Value);
            entity.SmtpUsername = WebUtility.HtmlDecode(SmtpUsername.Value);

            if (SmtpPassword.Value != null && !SmtpPassword.Value.Trim().Contains("*"))
            {
                entity.SmtpPassword = SmtpPassword.Value;
            }

            if (ImapPassword.Value != null && !ImapPassword.Value.Trim().Contains("*"))
            {
                entity.ImapPassword = ImapPassword.Value;
            }


            entity.SmtpUseSsl = SmtpUseSsl.Value;
            entity.SmtpUseTls = SmtpUseTls.Value;

            // The long is cast straight to EmailAutomationMode, so a number that matches no member
            // is stored as it is.
            entity.AutomationMode = (EmailAutomationMode) AutomationMode.Value;


            IncidentTemplateRepository incidentTemplateRepository = IoC.Container.Resolve<IncidentTemplateRepository>();
            // The posted ID goes to GetByID unchanged, including the 0 that Initialise writes for
            // a missing template. Whatever the repository returns replaces the entity's template.
            entity.IncidentTemplate = incidentTemplateRepository.GetByID(IncidentTemplateID.Value);


            ContactTemplateRepository contactTemplateRepository = IoC.Container.Resolve<ContactTemplateRepository>();
            entity.ContactTemplate = contactTemplateRepository.GetByID(ContactTemplateID.Value);
        }


        /// <summary>
        /// Requires a non-null entity. Each stored password becomes either the mask or an empty
        /// string, so no stored password text reaches the representation.
        /// </summary>
        private void Initialise(EmailAccount entity)
        {
            // ImapFolders is HTML-encoded like the other text fields.
            ImapFolders.Value = HtmlTagConverter.HtmlEncode(entity.ImapFolders);


            ID.Value = entity.ID;
            Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);

            PopServer.Value = HtmlTagConverter.HtmlEncode(entity.PopServer);
            PopPort.Value = (entity.PopPort).ToString();
            PopUsername.Value = HtmlTagConverter.HtmlEncode(entity.PopUsername);


            ImapServer.Value = HtmlTagConverter.HtmlEncode(entity.ImapServer);
            ImapPort.Value = (entity.ImapPort).ToString();
            ImapUsername.Value = HtmlTagConverter.HtmlEncode(entity.ImapUsername);

            if (!String.IsNullOrEmpty(entity.ImapPassword))
            {
                ImapPassword.Value = _PasswordAsterisks;
            }
            else
            {
                ImapPassword.Value = String.Empty;
            }

            if (!String.IsNullOrEmpty(entity.PopPassword))
            {
                PopPassword.Value = _PasswordAsterisks;
            }
            else
            {
                PopPassword.Value = String.Empty;
            }

            AutomationMode.Value = (long) entity.AutomationMode;

            DeleteEmails.Value = entity.DeleteEmails;
            DeleteEmailsAfter.Value = (entity.DeleteEmailsAfter).ToString();

            ModifiedOn.Value = entity.ModifiedOn;
            CreatedOn.Value = entity.CreatedOn;
            EnableSMTP.Value = entity.EnableSMTP;
            Deleted.Value = entity.Deleted;
            PopUseSsl.Value = entity.PopUseSsl;
            ImapUseSsl.Value = entity.ImapUseSsl;

            SmtpServer.Value = HtmlTagConverter.HtmlEncode(entity.SmtpServer);
            SmtpPort.Value = (entity.SmtpPort).ToString();

            // Only the matching flag is assigned true. The other flag is not assigned here and
            // keeps the Property's initial value, and None assigns neither.
            if (entity.UseEmailDownloadProtocol == EmailDownloadProtocol.Pop3)
            {
                EnablePOP3.Value = true;
            }
            else if (entity.UseEmailDownloadProtocol == EmailDownloadProtocol.IMAP)
            {
                EnableIMAP.Value = true;
            }

            SenderEmailAddress.Value = HtmlTagConverter.HtmlEncode(entity.SenderEmailAddress);
            SmtpUsername.Value = HtmlTagConverter.HtmlEncode(entity.SmtpUsername);

            if (!String.IsNullOrEmpty(entity.SmtpPassword))
            {
                SmtpPassword.Value = _PasswordAsterisks;
            }
            else
            {
                SmtpPassword.Value = String.Empty;
            }

            SmtpUseSsl.Value = entity.SmtpUseSsl;
            SmtpUseTls.Value = entity.SmtpUseTls;

            // A missing template is written as 0 rather than left unassigned.
            ContactTemplateID.Value = entity.ContactTemplate == null
                                          ? 0
                                          : entity.ContactTemplate.ID;
            IncidentTemplateID.Value = entity.IncidentTemplate == null
                                           ? 0
                                           : entity.IncidentTemplate.ID;
        }
    }



    /// <summary>
    /// For one named item, holds a flag per verb name (Post, Get, Put, Delete) and a second flag
    /// per verb prefixed with Allow. The class has no logic of its own.
    /// </summary>
    public class RoleResourcePermission : ResourceRepresentationFragment<RoleResourcePermission>
    {
        public readonly Property<string> Name =
            new Property<string>();

        public readonly Property<bool> Post =
            new Property<bool>();

        public readonly Property<bool> Get =
            new Property<bool>();

        public readonly Property<bool> Put =
            new Property<bool>();

        public readonly Property<bool> Delete =
            new Property<bool>();

        public readonly Property<bool> AllowPost =
            new Property<bool>();

        public readonly Property<bool> AllowGet =
            new Property<bool>();

        public readonly Property<bool> AllowPut =
            new Property<bool>();

        public readonly Property<bool> AllowDelete =
            new Property<bool>();
    }

    /// <summary>
    /// Initialise is virtual and is called from every constructor. A subclass override therefore
    /// runs before the subclass's own constructor body, when only its field initialisers have run.
    /// </summary>
    public class RoleResourceFragment : ResourceRepresentation<RoleResource>
    {
        public readonly Property<string> Name =
            new Property<string>();

        public readonly Property<string> Description =
            new Property<string>();

        public RoleResourceFragment()
            : base(new RoleResourceURI())
        {
            var entityfactory = IoC.Container.Resolve<IEntityFactory>();
            Initialise(entityfactory.CreateEntity<Role>());
        }

        /// <summary>
        /// The live URI reads through GetNotDeletedByID, and the deleted URI below reads through
        /// GetDeletedByID.
        /// </summary>
        public RoleResourceFragment(RoleByIdResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<RoleRepository>();
            Initialise(repository.GetNotDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        public RoleResourceFragment(RoleByIdDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var repository = IoC.Container.Resolve<RoleRepository>();
            Initialise(repository.GetDeletedByID(resourceURI.GetLongUriVariableValue("ID")));
        }

        /// <summary>
        /// Name and Description are HTML-decoded, as Initialise HTML-encodes them for output.
        /// </summary>
        public virtual void CopyTo(Role entity)
        {
            entity.Name = WebUtility.HtmlDecode(Name.Value);
            entity.Description = WebUtility.HtmlDecode(Description.Value);
        }

        /// <summary>
        /// Text is HTML-encoded for output, and CopyTo decodes it, so a round trip keeps the text.
        /// </summary>
        protected virtual void Initialise(Role entity)
        {
            ID.Value = entity.ID;
            Name.Value = HtmlTagConverter.HtmlEncode(entity.Name);
            Description.Value = HtmlTagConverter.HtmlEncode(entity.Description);
        }
    }
}
