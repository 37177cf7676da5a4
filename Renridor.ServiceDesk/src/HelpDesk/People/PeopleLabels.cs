/*
 * Declares localizable messages for user, contact template and password reset failures. Each one
 * is built from its default English text and tied to a fixed GUID through WithGuid.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.HelpDesk
{
    public class UserValidationLabels : LanguageLabelsContainer
    {
        public static readonly ILabel AnonymousContactCannotBeDeleted = Label("The anonymous contact cannot be deleted.").WithGuid("{9E8DEBBB-8DD2-4B22-8C5C-7D730D37FD41}");
        public static readonly ILabel UsernameIsRequired = Label("The user name is required.").WithGuid("{953CDCF2-691A-44F1-8659-7A55CEA7C980}");
        /// <summary>
        /// {0} is a format placeholder that receives the rejected user name.
        /// </summary>
        public static readonly ILabel UsernameIsTaken = Label("The user name '{0}' is already in use.").WithGuid("{9F142B60-53C7-4FFF-A859-F79D6EE84163}");
        /// <summary>
        /// Role, UserTemplateBase and BusinessUnitTemplate also use this label in
        /// ValidateForCheckin when their Name is empty.
        /// </summary>
        public static readonly ILabel NameIsRequired = Label("The name is required.").WithGuid("{91464D62-7CBD-443C-BB16-7C2503D0F0BA}");
    }

    public class ContactTemplateValidationLabels : LanguageLabelsContainer
    {
        public static readonly ILabel ContactTemplateIsUsed = Label("The contact template is used by an e-mail account.").WithGuid("{05E3AF3B-7C25-4C53-B849-EF37EADBE0AA}");
    }

    public class ResetPasswordLabels : LanguageLabelsContainer
    {
        public static readonly ILabel PasswordResetFailed = Label("The password could not be reset.").WithGuid("{9B63E7F2-4DF0-408F-8E96-E8FDA08827E8}");
    }
}
