/*
 * Maps the help desk's OptionsService settings to and from a resource representation. The
 * constructor resolves OptionsService and calls Initialise, which copies the scalar options and
 * turns each stored ID into a linked sub-resource. That sub-resource is empty when the ID is 0 or,
 * for four of the links, when the repository lookup finds nothing. CopyTo goes the other way: it
 * writes scalar values back and reduces each linked resource to its ID, with 0 standing for none.
 * Instance URLs are read for display only and CopyTo never writes them back.
 */
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk.Configuration;
using Renridor.ServiceDesk.HelpDesk.Documents;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;
using System;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class SettingsResource : ResourceRepresentation<SettingsResource>
    {
        public readonly Property<bool> SchedulerEnabled = new Property<bool>();
        public readonly Property<bool> OverrideDateTimeFormat = new Property<bool>();
        public readonly Property<long> LogLevel = new Property<long>();
        public readonly Property<string> WelcomeMessage = new Property<string>();
        public readonly Property<string> DateTimeFormat = new Property<string>();
        public readonly Property<string> TimeZone = new Property<string>();
        public readonly Property<string> HelpDeskTitle = new Property<string>();
        public readonly Property<string> HelpDeskUrl = new Property<string>();
        /// <summary>
        /// Filled in Initialise with the Url of each Instance from InstanceRepository. It has no
        /// counterpart in CopyTo.
        /// </summary>
        public readonly Property<string[]> Instances = new Property<string[]>();
        /// <summary>
        /// The linked-resource properties hold whole sub-resources, but CopyTo reads only each
        /// one's ID property.
        /// </summary>
        public readonly Property<ContactTemplateResource> RegisterContactTemplate = new Property<ContactTemplateResource>();
        public readonly Property<NamespaceResource> DefaultNamespace = new Property<NamespaceResource>();
        public readonly Property<LanguageResourceFragment> DefaultLanguage = new Property<LanguageResourceFragment>();
        public readonly Property<EmailAccountResource> DefaultEmailAccount = new Property<EmailAccountResource>();
        public readonly Property<ServiceLevelResource> DefaultServiceLevel = new Property<ServiceLevelResource>();
        public readonly Property<EmailTemplateResource> CreateUserEmailTemplate = new Property<EmailTemplateResource>();
        public readonly Property<EmailTemplateResource> UpdateUserEmailTemplate = new Property<EmailTemplateResource>();
        public readonly Property<EmailTemplateResource> ResetPasswordEmailTemplate = new Property<EmailTemplateResource>();
        public readonly Property<UserResourceFragment> ReportUser = new Property<UserResourceFragment>();
        public readonly Property<bool> EnableRegisterContactNotification = new Property<bool>();
        public readonly Property<bool> EnableResetPasswordEmailNotification = new Property<bool>();
        public readonly Property<bool> EnableNewUserRegisteredEmailNotification = new Property<bool>();

        /// <summary>
        /// The resource reflects the options as stored when it is constructed; later changes to
        /// OptionsService are not picked up.
        /// </summary>
        public SettingsResource():base(new SettingsResourceURI())
        {
            OptionsService service = IoC.Container.Resolve<OptionsService>();
            Initialise(service);
        }

        /// <summary>
        /// Assigns values onto the given OptionsService: scalars as they are, each linked resource
        /// as its ID, and 0 wherever the link is absent. The report user and the three email
        /// templates are checked through their repositories. The remaining five links are cast and
        /// copied without any lookup. Nothing here saves or returns a value; the changes exist only
        /// on the passed OptionsService.
        /// </summary>
        public void CopyTo(OptionsService entity)
        {
            entity.SchedulerEnabled = SchedulerEnabled.Value;
            entity.WelcomeMessage = WelcomeMessage.Value;
            entity.DateTimeFormat = DateTimeFormat.Value;
            entity.TimeZone = TimeZone.Value;

            entity.HelpDeskTitle = HelpDeskTitle.Value;
            entity.HelpDeskUrl = HelpDeskUrl.Value;
            entity.OverrideDateTimeFormat = OverrideDateTimeFormat.Value;
            entity.EnableRegisterContactNotification = EnableRegisterContactNotification.Value;
            entity.EnableResetPasswordEmailNotification = EnableResetPasswordEmailNotification.Value;
            entity.EnableNewUserRegisteredEmailNotification = EnableNewUserRegisteredEmailNotification.Value;
            entity.LogLevel = LogLevel.Value;
            // Resolved up front even when ReportUser turns out empty and the repository is never
            // used.
            UserRepository userRepo = IoC.Container.Resolve<UserRepository>();

            // A missing fragment, a null ID or an ID of 0 all mean no report user. Otherwise the
            // ID is looked up and the stored user's own ID is written. For example, a submitted ID
            // of 42 writes the ID of the user that GetByID(42) returns.
            if(null != ReportUser.Value &&
               null != ReportUser.Value.ID.Value &&
               0 != ReportUser.Value.ID.Value)
            {
                entity.ReportUser = userRepo.GetByID((long) ReportUser.Value.ID.Value).ID;
            }
            else
            {
                entity.ReportUser = 0;
            }
            
            EmailTemplateRepository emailTemplateRepository = IoC.Container.Resolve<EmailTemplateRepository>();

            // Same three-part test as the report user. Each template ID goes through
            // EmailTemplateRepository, and 0 is written when no template is chosen.
            if (null != CreateUserEmailTemplate.Value &&
                null != CreateUserEmailTemplate.Value.ID.Value &&
                0 != CreateUserEmailTemplate.Value.ID.Value)
            {
                entity.CreateUserEmailTemplate = emailTemplateRepository.GetByID((long)CreateUserEmailTemplate.Value.ID.Value).ID;
            }
            else
            {
                entity.CreateUserEmailTemplate = 0;
            }

            // Same rule as above, applied to the update-user template.
            if (null != UpdateUserEmailTemplate.Value &&
                null != UpdateUserEmailTemplate.Value.ID.Value &&
                0 != UpdateUserEmailTemplate.Value.ID.Value)
            {
                entity.UpdateUserEmailTemplate = emailTemplateRepository.GetByID((long)UpdateUserEmailTemplate.Value.ID.Value).ID;
            }
            else
            {
                entity.UpdateUserEmailTemplate = 0;
            }

            // Same rule as above, applied to the reset-password template.
            if (null != ResetPasswordEmailTemplate.Value &&
                null != ResetPasswordEmailTemplate.Value.ID.Value &&
                0 != ResetPasswordEmailTemplate.Value.ID.Value)
            {
                entity.ResetPasswordEmailTemplate = emailTemplateRepository.GetByID((long)ResetPasswordEmailTemplate.Value.ID.Value).ID;
            }
            else
            {
                entity.ResetPasswordEmailTemplate = 0;
            }


            // From here on, the checks test only for null and do no repository lookup. A submitted
            // ID of 0 therefore passes through as 0, the same value the else branch writes.
            if (null != RegisterContactTemplate.Value && null != RegisterContactTemplate.Value.ID.Value)
            {
                entity.RegisterContactTemplate = (long)RegisterContactTemplate.Value.ID.Value;
            }
            else
            {
                entity.RegisterContactTemplate = 0;
            }

            // The namespace ID is copied as submitted. Initialise looks it up as a Document on the
            // way back out.
            if (null != DefaultNamespace.Value && null != DefaultNamespace.Value.ID.Value)
            {
                entity.DefaultNamespace = (long)DefaultNamespace.Value.ID.Value;
            }
            else
            {
                entity.DefaultNamespace = 0;
            }

            // The language's numeric ID is stored, even though its outgoing URI is built from the
            // language name.
            if (null != DefaultLanguage.Value && null != DefaultLanguage.Value.ID.Value)
            {
                entity.DefaultLanguage = (long)DefaultLanguage.Value.ID.Value;
            }
            else
            {
                entity.DefaultLanguage = 0;
            }

            if (null != DefaultEmailAccount.Value && null != DefaultEmailAccount.Value.ID.Value)
            {
                entity.DefaultEmailAccount = (long)DefaultEmailAccount.Value.ID.Value;
            }
            else
            {
                entity.DefaultEmailAccount = 0;
            }

            if (null != DefaultServiceLevel.Value && null != DefaultServiceLevel.Value.ID.Value)
            {
                entity.DefaultServiceLevel = (long)DefaultServiceLevel.Value.ID.Value;
            }
            else
            {
                entity.DefaultServiceLevel = 0;
            }
        }

        /// <summary>
        /// Builds the representation from the options. Every linked property ends up non-null:
        /// either a resource built from a by-ID or by-name URI, or an empty resource. The user and
        /// template links are built straight from any nonzero ID. The namespace, language, email
        /// account and service level are first fetched by ID and fall back to an empty resource
        /// when the fetch returns null.
        /// </summary>
        private void Initialise(OptionsService entity)
        {
            this.SchedulerEnabled.Value = entity.SchedulerEnabled;
            this.WelcomeMessage.Value = entity.WelcomeMessage;
            this.DateTimeFormat.Value = entity.DateTimeFormat;
            this.TimeZone.Value = entity.TimeZone;
            this.OverrideDateTimeFormat.Value = entity.OverrideDateTimeFormat;
            this.EnableRegisterContactNotification.Value = entity.EnableRegisterContactNotification;
            this.EnableResetPasswordEmailNotification.Value = entity.EnableResetPasswordEmailNotification;
            this.EnableNewUserRegisteredEmailNotification.Value = entity.EnableNewUserRegisteredEmailNotification;  
            this.HelpDeskUrl.Value = entity.HelpDeskUrl;
            this.HelpDeskTitle.Value = entity.HelpDeskTitle;
            this.LogLevel.Value = entity.LogLevel;

            // Collects the Url of every instance in the order GetAll yields them. An empty
            // repository gives an empty array rather than null.
            InstanceRepository instanceRepository = IoC.Container.Resolve<InstanceRepository>();
            List<string> instances = new List<string>();
            foreach (Instance instance in instanceRepository.GetAll())
            {
                instances.Add(instance.Url);
            }

            this.Instances.Value = instances.ToArray();
            // 0 is the stored marker for no report user. The else branch assigns an empty
            // fragment, so ReportUser.Value is never null after Initialise.
            if(0 != entity.ReportUser)
            {
                ReportUser.Value = new UserResourceFragment(new UserByIdResourceURI(entity.ReportUser));
            }
            else
            {
                ReportUser.Value = new UserResourceFragment();
            }

            // Nonzero template IDs are not checked against a repository here; the by-ID URI is
            // built from the stored value as is.
            if (0 != entity.CreateUserEmailTemplate)
            {
                CreateUserEmailTemplate.Value = new EmailTemplateResource(new EmailTemplateByIdResourceURI(entity.CreateUserEmailTemplate));
            }
            else
            {
                CreateUserEmailTemplate.Value = new EmailTemplateResource();
            }

            if (0 != entity.UpdateUserEmailTemplate)
            {
                UpdateUserEmailTemplate.Value = new EmailTemplateResource(new EmailTemplateByIdResourceURI(entity.UpdateUserEmailTemplate));
            }
            else
            {
                UpdateUserEmailTemplate.Value = new EmailTemplateResource();
            }

            if (0 != entity.ResetPasswordEmailTemplate)
            {
                ResetPasswordEmailTemplate.Value = new EmailTemplateResource(new EmailTemplateByIdResourceURI(entity.ResetPasswordEmailTemplate));
            }
            else
            {
                ResetPasswordEmailTemplate.Value = new EmailTemplateResource();
            }

            // The contact template follows the same pattern, again without a lookup.
            if (0 != entity.RegisterContactTemplate)
            {
                RegisterContactTemplate.Value = new ContactTemplateResource(new ContactTemplateByIdResourceURI(entity.RegisterContactTemplate));
            }
            else
            {
                RegisterContactTemplate.Value = new ContactTemplateResource();
            }

            DocumentRepository documentRepository = IoC.Container.Resolve<DocumentRepository>();
            // The namespace is fetched as a Document, and its URI is built from the found
            // document's ID. A stored ID that matches no document yields an empty
            // NamespaceResource.
            Document ns = documentRepository.GetByID(entity.DefaultNamespace);
            if (null != ns)
            {
                DefaultNamespace.Value = new NamespaceResource(new NamespaceNamespaceNameResourceURI(ns.ID));
            }
            else
            {
                DefaultNamespace.Value = new NamespaceResource();
            }

            LanguageRepository languageRepository = IoC.Container.Resolve<LanguageRepository>();
            // The language URI is keyed by name, not ID. The stored DefaultLanguage ID is resolved
            // to a Language, and that Language's Name fills the URI path. An unknown ID gives an
            // empty fragment.
            Language lang = languageRepository.GetByID(entity.DefaultLanguage);
            if (null != lang)
            {
                DefaultLanguage.Value = new LanguageResourceFragment(new LanguageLanguageNameResourceURI(lang.Name));
            }
            else
            {
                DefaultLanguage.Value = new LanguageResourceFragment();
            }
            
            EmailAccountRepository emailAccountRepository = IoC.Container.Resolve<EmailAccountRepository>();
            // Same lookup-then-fallback pattern, keyed by the found account's ID.
            EmailAccount email = emailAccountRepository.GetByID(entity.DefaultEmailAccount);
            if (null != email)
            {
                DefaultEmailAccount.Value = new EmailAccountResource(new EmailAccountByIdResourceURI(email.ID));
            }
            else
            {
                DefaultEmailAccount.Value = new EmailAccountResource();
            }

            ServiceLevelRepository serviceLevelRepository = IoC.Container.Resolve<ServiceLevelRepository>();
            // Same lookup-then-fallback pattern for the default service level.
            ServiceLevel serviceLevel = serviceLevelRepository.GetByID(entity.DefaultServiceLevel);
            if (null != serviceLevel)
            {
                DefaultServiceLevel.Value = new ServiceLevelResource(new ServiceLevelByIdResourceURI(serviceLevel.ID));
            }
            else
            {
                DefaultServiceLevel.Value = new ServiceLevelResource();
            }



        }

    }
}
