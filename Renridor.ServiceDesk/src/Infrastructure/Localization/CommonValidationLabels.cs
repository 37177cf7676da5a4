/*
 * Declares shared validation messages as public static UniqueLabel fields, each with English
 * default text and a fixed GUID, so ToString gives the current language's translation of that GUID
 * when one is set, else the default. As public static fields of a LanguageLabelsContainer
 * subclass, they also appear in its GetJsonText output, keyed by field name.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.Infrastructure.Localization
{
    /// <summary>
    /// Validation messages shared by the whole application.
    /// </summary>
    public class CommonValidationLabels : LanguageLabelsContainer
    {
        /// <summary>
        /// ConstraintViolation fills the placeholders with string.Format, so the arguments "Title"
        /// and 50 give "Title must not exceed 50 characters."
        /// </summary>
        public static readonly ILabel PropertyMustNotExceed = Label("{0} must not exceed {1} characters.").WithGuid("{BB14A2D0-287B-4694-A7ED-DC278992BE7A}");
        /// <summary>
        /// {0} takes the rejected date text as given.
        /// </summary>
        public static readonly ILabel DateIsNotValid = Label("The date '{0}' is not valid.").WithGuid("{8FF1885C-C6D7-4380-BABE-6CEC026AB457}");
        public static readonly ILabel InvalidFilters = Label("Invalid filters: {0}.").WithGuid("{5BAAE236-D70C-4D7B-8E31-607E97D660DF}");
        /// <summary>
        /// Labels without placeholders are shown as they are when the violation carries no
        /// arguments.
        /// </summary>
        public static readonly ILabel LicenseDuplicateKeys = Label("The same licence key is given more than once.").WithGuid("{BC1C6E98-4B8A-4CE6-9224-5AF30EA0240D}");
        public static readonly ILabel LicenseIsInvalid = Label("The licence key is not valid.").WithGuid("{6494FB3C-0E30-4ACA-AC78-2CC07DEBD2A7}");
        public static readonly ILabel LicenseNamedUsersCountIsInvalid = Label("There are more named users than the licence allows.").WithGuid("{51C24F77-FAF0-44B8-8A31-8F982C3BEBAA}");
        public static readonly ILabel LoginCannotGetWhenNotLoggedIn = Label("You are not logged in.").WithGuid("{8CDAAD05-51D7-4EA5-A812-F777228346AA}");
        public static readonly ILabel NoIncidentTemplateSpecified = Label("No incident template is specified.").WithGuid("{DE97B267-4FAC-4D26-B419-BD4DFE75A5A8}");
        public static readonly ILabel OnlyNamedUsersCanSaveIncidents = Label("Only users named in the licence can save incidents.").WithGuid("{0B4C12EC-D3A2-44F7-8BE8-B92E04C518E3}");
        public static readonly ILabel OnlyNamedUsersCanSaveWorkOrders = Label("Only users named in the licence can save work orders.").WithGuid("{0DFEAACB-F374-4F21-954C-E5E30CF17065}");
        public static readonly ILabel YourTrialVersionHasExpired = Label("Your trial version has expired.").WithGuid("{5B78933F-0ED6-48F1-BD2A-819DB68586E8}");
    }
}
