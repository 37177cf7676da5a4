namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    using Renridor.ServiceDesk.Infrastructure.Localization;

    /// <summary>
    /// This is labels class for Contact registration.Labels class contains label with there code and 
    /// guid attributes to indentify label on page for translation.
    /// </summary>
    public class RegisterContactLabels : LanguageLabelsContainer
    {
        /// <summary>
        /// Contains label for linking contact to a business.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel AddBusinessUnit =
            Label("Add Business Unit").WithGuid("{BA62DBCA-DC3D-4D63-9997-A6C0B73D5F4B}");

        /// <summary>
        /// Contains label for Register Contact Page.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel registerContactTitle =
            Label("Register Contact").WithGuid("{B143B09B-DCFB-4369-8A8F-E61BF783BBE1}");

        /// <summary>
        /// Contains label for user name section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel UserName =
            Label("User Name").WithGuid("{1E6738DF-BB4D-421E-B82F-434F968CEA2A}");

        /// <summary>
        /// Contains label for first name section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel UserFirstName =
            Label("First Name").WithGuid("{80E61B3C-0B5B-4423-8A4F-406553B5A6EE}");

        /// <summary>
        /// Contains label for last name section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel UserLastName =
            Label("Last Name").WithGuid("{44084E97-A99D-46CD-896F-AA7F3D0FB916}");

        /// <summary>
        /// Contains label for title section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Title =
            Label("Title").WithGuid("{264297B5-0B9F-4CF4-8E58-38D56CB6F65B}");

        /// <summary>
        /// Contains label for email section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Email =
            Label("Email").WithGuid("{1B96B5F4-054B-4BFD-B20F-D839F93A9DD0}");

        /// <summary>
        /// Contains label for repeat email section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel RepeatEmail =
            Label("Repeat Email").WithGuid("{6877622A-DF72-4242-8712-FAB5C22964B5}");

        /// <summary>
        /// Contains label for email mismatch.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel EmailsDontMath =
            Label("Emails dont match").WithGuid("{D0397AD1-28A0-49FD-ACA8-66B2A0F43AAC}");

        /// <summary>
        /// Contacains label for Password section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Password =
            Label("Password").WithGuid("{B097A22E-FC91-4AF2-8142-DBC71988C93D}");

        /// <summary>
        /// Contains label for repeat password section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel RepeatPassword =
            Label("Repeat Password").WithGuid("{BCB8488C-3D9C-4816-90B6-B4B7C14BFFA6}");

        /// <summary>
        /// Contains label for description section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Description =
            Label("Description").WithGuid("{DAC6F1C4-2958-494C-ADBE-1F71D78E6215}");

        /// <summary>
        /// Contains label for office section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Office =
            Label("Office").WithGuid("{BC436E0B-F26D-494A-A37A-D4EBDAC8D2EF}");

        /// <summary>
        /// Contains label for web page section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel WebPage =
            Label("Web Page").WithGuid("{25854D24-A0F4-418F-B24C-478A7FF9D1DC}");

        /// <summary>
        /// Contains label for street section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel Street =
            Label("Street").WithGuid("{6A863A7D-C94C-4DB5-98E1-5F53EB53CAB4}");

        /// <summary>
        /// Contains label for PoBox section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel PoBox =
             Label("PoBox").WithGuid("{35B911C8-A6BA-405B-8452-D6FEBB14F574}");

        /// <summary>
        /// Contains label for City section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel City =
            Label("City").WithGuid("{D765C47D-8020-48F2-AAA4-782CBFD65BDC}");

        /// <summary>
        /// Contains label for Sate/Province section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel StateProvince =
            Label("State/Province").WithGuid("{F72E1156-0FFD-4B65-8550-47F69895F647}");

        /// <summary>
        /// Contains label for zip/postal code section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel ZipPostalCode =
            Label("Zip/Postal Code").WithGuid("{2BA76E50-0AF6-4EB0-92F6-F68633126EB1}");

        /// <summary>
        /// Contains label for telephone number section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel TelephoneNumber =
            Label("Business").WithGuid("{8AD1F818-26DD-4C6C-8A99-BC38E7107F55}");

        /// <summary>
        /// Contains label for telephone home section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel TelephoneHome =
            Label("Home").WithGuid("{E1AEA495-CCB0-4639-AA62-78658D549F4F}");

        /// <summary>
        /// Contains label for telephone mobile section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel TelephoneMobile =
            Label("Mobile").WithGuid("{30FF87A0-3DEF-48AC-8331-4068A6635F57}");

        /// <summary>
        /// Contains label for telephone page section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel TelephonePage =
            Label("Pager").WithGuid("{0697EF3B-F836-4419-835D-008653E6A065}");

        /// <summary>
        /// Contains label for telephone fax section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel TelephoneFax =
            Label("Fax").WithGuid("{FDF2F9E2-1682-49EF-8A1D-0C150B913D5D}");

        /// <summary>
        /// Contains label for receive emails section.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel ReceiveEmails =
            Label("Receive emails").WithGuid("{19E899C8-AA12-4301-84B0-131AFDB8AF9D}");

        /// <summary>
        /// Contaisn label for password mismatch.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel PasswordsDontMatch =
            Label("Passwords do not match.").WithGuid("{96CECB5F-8AE8-4A1A-9614-351C1CFF7FAF}");

        /// <summary>
        /// Contains label for return to login screen.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel ReturnToLogin =
            Label("Return to the login screen").WithGuid("{6CBD810B-6F16-490B-9248-7DEA715AFBD3}");


        /// <summary>
        /// Contains label for email is required validation.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel EmailIsRequired =
            Label("Valid email is required.").WithGuid("{FF0F01E3-82E3-4b29-B375-1FD8D7708751}");

        /// <summary>
        /// Contains label for register contact template not found.
        /// </summary>
        public static readonly Renridor.ServiceDesk.Infrastructure.Domain.ILabel noRegisterContactTemplate =
             Label("Register contact template is not defined. New contact cannot be registered without the template. Go to Admin -> Settings and select one.").WithGuid("{21357A8E-514E-418A-BE36-BE77A60E4319}");

    }
}
