namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    using Renridor.ServiceDesk.Infrastructure.Localization;

    /// <summary>
    /// This is labels class for settings library. Labels class contains label with there code and guid attributes 
    /// to indentify label on page for translation.
    /// </summary>
    public class SettingsLabels : LanguageLabelsContainer
    {
        /// <summary>
        /// Contains Title label for Settings page.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Title =
            Label("Settings").WithGuid("{4BA3B2DF-549C-4909-BD54-BD8B201E91C5}");

        /// <summary>
        /// Contains label for enable scheduler section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel EnableScheduler =
            Label("Enable scheduler").WithGuid("{3AFF8587-5B66-4BE0-8F43-AE10CBC02885}");
        
        /// <summary>
        /// Contains label for set logging section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel SetLogging =
            Label("Set Logging").WithGuid("{B887DAFA-470A-44A9-942F-DC2E867AB929}");

        /// <summary>
        /// Contains label for welcome message section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel WelcomeMessage =
            Label("Welcome Message").WithGuid("{11FE42E7-3E6D-49F2-9533-5E9B3CDB1A5D}");

        /// <summary>
        /// Contains label for contact registration template.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel registerContactTemplate =
            Label("Template to be used for contact registration").WithGuid("{A298CC67-190C-48A7-9D7F-A781367185CB}");
        
        /// <summary>
        /// Contains label for default language section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel DefaultLanguage =
            Label("Default Language").WithGuid("{683EB230-D726-413D-9117-EF41B3C5867F}");

        /// <summary>
        /// Contains label for DateTimeFormat section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel DateTimeFormat =
            Label("Date-Time Format").WithGuid("{E9B9BB87-9C68-46CE-8342-CC89FF9081B9}");

        /// <summary>
        /// Contains label for DefaultNamespace section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel DefaultNamespace =
            Label("Default Document Namespace").WithGuid("{6E60D2E4-EB4E-41E1-A935-2E85F31E9093}");

        /// <summary>
        /// Contains label for UseClientLocalDateTimeFormat section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel UseClientLocalDateTimeFormat =
            Label("Use client local date-time format for everyone").WithGuid("{CA3961B6-6021-4AE3-9033-87C6DEF22D8E}");

        /// <summary>
        /// Contains label for DefaultServiceLevel section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel DefaultServiceLevel =
            Label("Default Service Level").WithGuid("{0D8BD213-C61D-4513-ABAF-170392B953B5}");

        /// <summary>
        /// Contains label for time zone in result setting page.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel TimeZone =
            Label("Default Time Zone").WithGuid("{6FE21931-1FB2-45DF-A9DE-6C220C858420}");

        /// <summary>
        /// Contains label for email notification templates section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel EmailNotificationTemplates =
            Label("Email Notification Templates").WithGuid("{B4C713FC-3EEC-4A17-9B42-699B84391A97}");
        
        /// <summary>
        /// Contains label for email at time of Create Users.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel EmailSettings =
            Label("Email Notification Settings").WithGuid("{4FD2AE3A-986B-41f0-8656-8BFE969308C8}");
        
        /// <summary>
        /// Contains label(Register, Update user labels) to initiate email the notification.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel EnableRegisterContactNotification =
            Label("Send email when User/Contact is created").WithGuid("{4F12AE3B-986B-41f0-8656-8BFE969308C8}");

        /// <summary>
        /// Label(Register, Update user labels) to initiate email the notification.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel EnableNewUserRegisteredEmailNotification =
            Label("Send email when new Contact registers").WithGuid("{22D2AE3A-986B-41f0-8656-ABFE969308C8}");

        /// <summary>
        /// Contains label for New Contact Registered email template.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel NewUserRegisteredEmailTemplate =
            Label("New Contact Registered Email template").WithGuid("{54099891-73A9-471B-9E3A-C54F23FF88B7}");

        /// <summary>
        /// Contains label for Create User Email Template.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel CreateUserEmailTemplate =
            Label("Create User/Contact Email template").WithGuid("{ABAE5976-5774-4f3b-847B-AD89FE7D949A}");

        /// <summary>
        /// Contains label for Update User Email Template.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel UpdateUserEmailTemplate =
            Label("Update User/Contact Email template").WithGuid("{BD68EC65-1FBA-4854-B176-AEAB8B39EF3E}");

        /// <summary>
        /// Contains label for reset password email template.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel ResetPasswordEmailTemplate =
            Label("Reset Password Email Template").WithGuid("{BBF43D47-DA22-405F-8150-E07873A58307}");

        /// <summary>
        /// Contains label for Help Desk Title labels.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel HelpDeskTitle =
            Label("Help Desk Title").WithGuid("{1E84965B-4924-4922-9786-688E93FE75CD}");

        /// <summary>
        /// Contains label for Help Desk URL Section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel HelpDeskUrlSection =
            Label("Help Desk Instance Management").WithGuid("{C70D6293-3876-494E-BB08-61C87697AA20}"); 
        
        /// <summary>
        /// Contains label for Help Desk URL (URL sent with E-Mails).
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel HelpDeskUrl =
            Label("Help Desk URL (URL sent with E-Mails)").WithGuid("{C28EC2F1-C65B-4a07-B4CA-BABEFD192314}");

        /// <summary>
        /// Contains label for duplicate instance url's found.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel DuplicateInstanceUrl =
            Label("One or more duplicate instance URL's have been found.")
                .WithGuid("{C28EC2F1-C65B-4a07-B4CA-6764D1923141}");

        /// <summary>
        /// Contains label for invalid instance url's.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel InvalidInstanceUrl =
            Label("One of the instance URL's is invalid.").WithGuid("{C28EC2F1-C65B-4a07-B4CA-1234FD192314}");

        /// <summary>
        /// Contains label for view logs.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel ViewLogs =
            Label("View logs").WithGuid("{F6E1EFBB-36E9-4ebe-94F3-BB280F1D46D9}");

        /// <summary>
        /// Contains label for instance url.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel InstanceUrl =
            Label("Intsance URL").WithGuid("{231EC2F1-C65B-4a07-B4CA-BABEFD192314}");
    }
}
