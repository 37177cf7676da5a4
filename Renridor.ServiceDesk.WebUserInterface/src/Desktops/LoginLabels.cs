/*
 * Holds the localizable texts for the login page and its password-reset flow as static labels.
 * Each label pairs its default English text with a fixed GUID.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    using Renridor.ServiceDesk.Infrastructure.Domain;
    using Renridor.ServiceDesk.Infrastructure.Localization;

    public class LoginLabels : LanguageLabelsContainer
    {
        public static readonly ILabel Title = Label("LogIn").WithGuid("{49A95CC6-CEF0-4F9A-8B7E-77A983166D28}");

        /// <summary>
        /// The name starts with a lower-case letter, unlike the other fields, and callers must
        /// refer to it by exactly that name.
        /// </summary>
        public static readonly ILabel registerNewContact = Label("Register New Contact").WithGuid("{53F05749-73AE-4D23-8D4E-96CD0E718AE4}");

        public static readonly ILabel IForgottenPassword = Label("I forgot my password").WithGuid("{BF3A2E87-18E2-4C6B-B98D-61AA921B0E5C}");

        /// <summary>
        /// The default text ends with a space, and that space is part of the label value.
        /// </summary>
        public static readonly ILabel ForgottenPasswordText = Label("Enter your email address below to retrieve your password. ").WithGuid("{0BD174F5-B3E3-4d37-93E6-224CFBAE6777}");

        /// <summary>
        /// The reset outcome is reported through one of two labels: this one for success and
        /// NewPasswordNotSent for failure.
        /// </summary>
        public static readonly ILabel NewPasswordSent = Label("New password was sent to your email address.").WithGuid("{0A763425-7582-43AC-88DE-62284EFF66E9}");

        public static readonly ILabel NewPasswordNotSent = Label("Invalid email address was specified or HelpDesk was unable to reset the password.").WithGuid("{47BB03DD-DF17-4D9F-9EBD-0FAA985A3DB7}");
    }
}
