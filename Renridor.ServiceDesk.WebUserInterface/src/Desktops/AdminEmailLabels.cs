/*
 * Defines the localizable captions for the administrator's email views: the email grid and its
 * columns, the email page title, and the actions and texts that link an email to an incident. Each
 * field is created once, when the type is initialized, from a default English text and a fixed
 * GUID string through the inherited Label and WithGuid helpers.
 */
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    using Infrastructure = Renridor.ServiceDesk.Infrastructure;
    public class AdminEmailLabels : LanguageLabelsContainer
    {
        /// <summary>
        /// GridCaption and Title share the default text "Emails" but carry different GUIDs, so they
        /// stay separate labels and can be translated independently.
        /// </summary>
        public static readonly Infrastructure.Domain.ILabel GridCaption = Label("Emails").WithGuid("{FE7CBF29-181F-4B08-80C7-A768D41D55BD}");
        public static readonly Infrastructure.Domain.ILabel FromEmail = Label("From (email)").WithGuid("{D24FF92B-BEB2-42F7-8C7B-4F67376EB3F7}");
        public static readonly Infrastructure.Domain.ILabel FromName = Label("From (name)").WithGuid("{49F3E7E2-0BFE-4301-B2F1-ED4EADB9EC5B}");
        public static readonly Infrastructure.Domain.ILabel Subject = Label("Subject").WithGuid("{F65436FB-C29B-443D-BD91-783C5C458CDF}");
        public static readonly Infrastructure.Domain.ILabel ReceivedOn = Label("Received on").WithGuid("{FD2FB315-7FAB-4A6D-87D5-43E8A68EED13}");
        public static readonly Infrastructure.Domain.ILabel SentOn = Label("Sent on").WithGuid("{E0E2A311-1FD5-4E29-B6B6-5A21DC207623}");
        public static readonly Infrastructure.Domain.ILabel Spam = Label("Is spam").WithGuid("{2D114081-D1CA-428F-B05E-D6E8C61DECC6}");
        public static readonly Infrastructure.Domain.ILabel RawEmail = Label("Raw email").WithGuid("{74B3439C-29D6-46C3-A1A7-D3523E5B1852}");
        
        #region Email
        public static readonly Infrastructure.Domain.ILabel Title = Label("Emails").WithGuid("{3E1E9F18-2216-41C4-8A31-4EF3F693D71E}");
        #endregion

        #region Incident links
        /// <summary>
        /// The incident-link labels cover two create actions, the flag showing that an email
        /// already has an incident, and a lead-in text whose default ends with a colon.
        /// </summary>
        public static readonly Infrastructure.Domain.ILabel CreateIncident = Label("Create incident").WithGuid("{93D2B71B-5785-41F2-82EB-A90A99F459B4}");
        public static readonly Infrastructure.Domain.ILabel CreateIncidentAndOpen = Label("Create and open").WithGuid("{8FD80742-31D1-409A-8A9B-A44588B20FC3}");        
        public static readonly Infrastructure.Domain.ILabel EmailHasIncident = Label("Has incident").WithGuid("{7A2AE708-082A-41F8-80C5-3A9F4B552CAE}");
        public static readonly Infrastructure.Domain.ILabel CreatedIncidentText = Label("Created incident for this email:").WithGuid("{E0CD9FCA-E524-4488-92AD-D25F717002B9}");
        #endregion
    }
}
