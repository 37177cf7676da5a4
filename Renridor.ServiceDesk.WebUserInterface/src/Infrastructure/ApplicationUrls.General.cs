/*
 * Declares the route classes for the general administration screens, each deriving from
 * ResourceUriBase and carrying a ResourceDefinition attribute that holds a path template and four
 * flags. A parameterless constructor only runs the base constructor; a typed one fills the
 * template's placeholders. Routes whose only placeholder is {ID} pass the long to
 * UpdateIdParameter, while routes with other or several placeholders build a NameValueCollection
 * keyed by placeholder name and hand it to UpdateAndBindURI. Many areas repeat one set: a plural
 * list path, its /deleted list, a singular path, an item path with {ID}, and that item's /deleted
 * path.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    using System.Collections.Specialized;
    using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

    #region Users Stuff

    /// <summary>
    /// The template has no placeholders, so the class needs no typed constructor; the parameterless
    /// one is the only way to create it.
    /// </summary>
    [ResourceDefinition("/users", false, true, false, false)]
    public class UsersResourceURI : ResourceUriBase
    {
        public UsersResourceURI()
            : base()
        { }
    }

    /// <summary>
    /// Plural /deleted list paths use the same flag values as the plain list above, false, true,
    /// false, false; only the path differs.
    /// </summary>
    [ResourceDefinition("/users/deleted", false, true, false, false)]
    public class UsersDeletedResourceURI : ResourceUriBase
    {
        public UsersDeletedResourceURI()
            : base()
        { }
    }

    /// <summary>
    /// Item route keyed by a numeric {ID}; its flags differ from /user/{ID}/deleted only in the
    /// last value, true here and false there.
    /// </summary>
    [ResourceDefinition("/user/{ID}", false, true, true, true)]
    public class UserByIdResourceURI : ResourceUriBase
    {
        /// <summary>
        /// Runs only the base constructor and supplies no value for {ID}; the long overload below
        /// is the one that binds it.
        /// </summary>
        public UserByIdResourceURI()
            : base()
        { }

        public UserByIdResourceURI(long id)
            : base()
        {
            // {ID} is the only placeholder, so the base helper is given the raw long instead of
            // the hand-built NameValueCollection used by multi-placeholder routes.
            this.UpdateIdParameter(id);
        }
    }

    [ResourceDefinition("/user/{ID}/deleted", false, true, true, false)]
    public class UserByIdDeletedResourceURI : ResourceUriBase
    {
        public UserByIdDeletedResourceURI()
            : base()
        { }

        /// <summary>
        /// Binds only {ID}; the trailing /deleted is a fixed segment of the template, so the id is
        /// the one value the caller supplies.
        /// </summary>
        public UserByIdDeletedResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// The literal template segment precedes {ID}, and unlike the /user/{ID} item route the first
    /// flag is true and the last two are false, matching the singular /usertemplate path.
    /// </summary>
    [ResourceDefinition("/user/template/{ID}", true, true, false, false)]
    public class UserFromTemplateByIdResourceURI : ResourceUriBase
    {
        public UserFromTemplateByIdResourceURI()
            : base()
        { }

        /// <summary>
        /// The id fills the placeholder after the literal template segment, e.g. 9 gives the value
        /// "9" for {ID}.
        /// </summary>
        public UserFromTemplateByIdResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// Route with three placeholders, {ID}, {ViewID} and {MyID}, so it cannot go through the
    /// single-id helper and binds through a NameValueCollection instead.
    /// </summary>
    [ResourceDefinition("/user/{ID}/view/{ViewID}/iperson/{MyID}", false, true, true, false)]
    public class UserByIdViewByIdIPersonMyIDResourceURI : ResourceUriBase
    {
        public UserByIdViewByIdIPersonMyIDResourceURI()
            : base()
        { }

        /// <summary>
        /// Only id is numeric; viewID and myID arrive as strings and are added unchanged, with no
        /// conversion or check in this constructor.
        /// </summary>
        public UserByIdViewByIdIPersonMyIDResourceURI(long id, string viewID, string myID)
            : base()
        {
            // Each key must spell a placeholder name from the template; NameValueCollection
            // compares keys case-insensitively by default, and Add under an existing key appends a
            // second value rather than replacing it.
            NameValueCollection ids = new NameValueCollection();
            // long.ToString gives the decimal digits, e.g. id 1507 becomes "1507".
            ids.Add("ID", id.ToString());
            ids.Add("ViewID", viewID);
            ids.Add("MyID", myID);

            // Called once, after all three values are in the collection, so the binding sees the
            // complete set.
            this.UpdateAndBindURI(ids);
        }
    }

    #endregion

    #region User Templates Stuff

    /// <summary>
    /// /usertemplates and /usertemplates/deleted repeat the users list pair with the same flags,
    /// for user templates.
    /// </summary>
    [ResourceDefinition("/usertemplates", false, true, false, false)]
    public class UserTemplatesResourceURI : ResourceUriBase
    {
        public UserTemplatesResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/usertemplates/deleted", false, true, false, false)]
    public class UserTemplatesDeletedResourceURI : ResourceUriBase
    {
        public UserTemplatesDeletedResourceURI()
            : base()
        { }
    }

    /// <summary>
    /// Singular path without an id; its first flag is true, the combination shared by the other
    /// singular paths such as /role, /filter and /category.
    /// </summary>
    [ResourceDefinition("/usertemplate", true, true, false, false)]
    public class UserTemplateResourceURI : ResourceUriBase
    {
        public UserTemplateResourceURI()
            : base()
        { }
    }

    /// <summary>
    /// Item route for one user template; the last two flags are true as on /user/{ID}.
    /// </summary>
    [ResourceDefinition("/usertemplate/{ID}", false, true, true, true)]
    public class UserTemplateByIdResourceURI : ResourceUriBase
    {
        public UserTemplateByIdResourceURI()
            : base()
        { }

        public UserTemplateByIdResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    [ResourceDefinition("/usertemplate/{ID}/deleted", false, true, true, false)]
    public class UserTemplateByIdDeletedResourceURI : ResourceUriBase
    {
        public UserTemplateByIdDeletedResourceURI()
            : base()
        { }

        public UserTemplateByIdDeletedResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// Contact templates mirror the user template set route for route, with identical flag values
    /// in each position.
    /// </summary>
    [ResourceDefinition("/contacttemplates", false, true, false, false)]
    public class ContactTemplatesResourceURI : ResourceUriBase
    {
        public ContactTemplatesResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/contacttemplates/deleted", false, true, false, false)]
    public class ContactTemplatesDeletedResourceURI : ResourceUriBase
    {
        public ContactTemplatesDeletedResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/contacttemplate", true, true, false, false)]
    public class ContactTemplateResourceURI : ResourceUriBase
    {
        public ContactTemplateResourceURI()
            : base()
        { }
    }

    /// <summary>
    /// Contact template item route, with the flags of /usertemplate/{ID}.
    /// </summary>
    [ResourceDefinition("/contacttemplate/{ID}", false, true, true, true)]
    public class ContactTemplateByIdResourceURI : ResourceUriBase
    {
        public ContactTemplateByIdResourceURI()
            : base()
        { }

        public ContactTemplateByIdResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    [ResourceDefinition("/contacttemplate/{ID}/deleted", false, true, true, false)]
    public class ContactTemplateByIdDeletedResourceURI : ResourceUriBase
    {
        public ContactTemplateByIdDeletedResourceURI()
            : base()
        { }

        public ContactTemplateByIdDeletedResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    #endregion

    #region Filters Stuff

    /// <summary>
    /// Filters have no /deleted paths; the area instead adds routes scoped by {MyID} below.
    /// </summary>
    [ResourceDefinition("/filters", false, true, false, false)]
    public class FiltersResourceURI : ResourceUriBase
    {
        public FiltersResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/filter", true, true, false, false)]
    public class FilterResourceURI : ResourceUriBase
    {
        public FilterResourceURI()
            : base()
        { }
    }

    /// <summary>
    /// The path is /filter/{ID} even though the class name begins with View.
    /// </summary>
    [ResourceDefinition("/filter/{ID}", false, true, true, true)]
    public class ViewByIdResourceURI : ResourceUriBase
    {
        public ViewByIdResourceURI()
            : base()
        { }

        public ViewByIdResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// Singular filter path scoped by {MyID}; the segment in the path is iperson while the class
    /// name says IUser. The flags match the plain /filter route.
    /// </summary>
    [ResourceDefinition("/filter/iperson/{MyID}", true, true, false, false)]
    public class FilterIUserMyIDResourceURI : ResourceUriBase
    {
        public FilterIUserMyIDResourceURI()
            : base()
        { }

        /// <summary>
        /// Here MyID is a long and is turned into its decimal text, whereas the user view route
        /// above takes MyID as a string.
        /// </summary>
        public FilterIUserMyIDResourceURI(long myID)
            : base()
        {
            NameValueCollection ids = new NameValueCollection();
            // The placeholder is {MyID}, not {ID}, so the value is keyed by name in a collection
            // rather than passed to UpdateIdParameter.
            ids.Add("MyID", myID.ToString());

            // Binds the one MyID value; the parameterless constructor leaves it unset.
            this.UpdateAndBindURI(ids);
        }
    }

    /// <summary>
    /// Plural counterpart of the route above, with the first flag false like /filters.
    /// </summary>
    [ResourceDefinition("/filters/iperson/{MyID}", false, true, false, false)]
    public class FiltersIUserMyIDResourceURI : ResourceUriBase
    {
        public FiltersIUserMyIDResourceURI()
            : base()
        { }

        /// <summary>
        /// Same binding as the singular route; only the template differs.
        /// </summary>
        public FiltersIUserMyIDResourceURI(long myID)
            : base()
        {
            NameValueCollection ids = new NameValueCollection();
            ids.Add("MyID", myID.ToString());

            this.UpdateAndBindURI(ids);
        }
    }

    /// <summary>
    /// Two numeric placeholders; both are converted with ToString and bound together in one call,
    /// e.g. id 12 and myID 3 become the strings "12" and "3".
    /// </summary>
    [ResourceDefinition("/filter/{ID}/iperson/{MyID}", false, true, true, true)]
    public class FilterIDIUserMyIDResourceURI : ResourceUriBase
    {
        public FilterIDIUserMyIDResourceURI()
            : base()
        { }

        public FilterIDIUserMyIDResourceURI(long id, long myID)
            : base()
        {
            NameValueCollection ids = new NameValueCollection();
            ids.Add("ID", id.ToString());
            ids.Add("MyID", myID.ToString());

            // Both values are added before the single bind call, so the base class receives the
            // whole set at once.
            this.UpdateAndBindURI(ids);
        }
    }

    #endregion

    #region Roles Stuff

    /// <summary>
    /// Roles repeat the five-route set: list, deleted list, singular, item by {ID} and deleted
    /// item.
    /// </summary>
    [ResourceDefinition("/roles", false, true, false, false)]
    public class RolesResourceURI : ResourceUriBase
    {
        public RolesResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/roles/deleted", false, true, false, false)]
    public class RolesDeletedResourceURI : ResourceUriBase
    {
        public RolesDeletedResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/role", true, true, false, false)]
    public class RoleResourceURI : ResourceUriBase
    {
        public RoleResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/role/{ID}", false, true, true, true)]
    public class RoleByIdResourceURI : ResourceUriBase
    {
        public RoleByIdResourceURI()
            : base()
        { }

        public RoleByIdResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    [ResourceDefinition("/role/{ID}/deleted", false, true, true, false)]
    public class RoleByIdDeletedResourceURI : ResourceUriBase
    {
        public RoleByIdDeletedResourceURI()
            : base()
        { }

        public RoleByIdDeletedResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    #endregion

    #region Email Notifications Stuff

    /// <summary>
    /// Email notifications use the same five routes and flags as roles, declared in a different
    /// order.
    /// </summary>
    [ResourceDefinition("/emailnotifications", false, true, false, false)]
    public class EmailNotificationsResourceURI : ResourceUriBase
    {
        public EmailNotificationsResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/emailnotifications/deleted", false, true, false, false)]
    public class EmailNotificationsDeletedResourceURI : ResourceUriBase
    {
        public EmailNotificationsDeletedResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/emailnotification/{ID}/deleted", false, true, true, false)]
    public class EmailNotificationIDDeletedResourceURI : ResourceUriBase
    {
        public EmailNotificationIDDeletedResourceURI()
            : base()
        { }

        public EmailNotificationIDDeletedResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    [ResourceDefinition("/emailnotification", true, true, false, false)]
    public class EmailNotificationResourceURI : ResourceUriBase
    {
        public EmailNotificationResourceURI()
            : base()
        { }
    }

    /// <summary>
    /// Item route with the same flags as /role/{ID}; the typed constructor binds the id through the
    /// base helper.
    /// </summary>
    [ResourceDefinition("/emailnotification/{ID}", false, true, true, true)]
    public class EmailNotificationIDResourceURI : ResourceUriBase
    {
        public EmailNotificationIDResourceURI()
            : base()
        { }

        public EmailNotificationIDResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    #endregion

    #region Services Level Agreements Stuff

    /// <summary>
    /// Services, service levels and service level agreements each repeat the five-route set with
    /// the same flags as email notifications, in the same declaration order.
    /// </summary>
    [ResourceDefinition("/services", false, true, false, false)]
    public class ServicesResourceURI : ResourceUriBase
    {
        public ServicesResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/services/deleted", false, true, false, false)]
    public class ServicesDeletedResourceURI : ResourceUriBase
    {
        public ServicesDeletedResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/service/{ID}/deleted", false, true, true, false)]
    public class ServiceByIdDeletedResourceURI : ResourceUriBase
    {
        public ServiceByIdDeletedResourceURI()
            : base()
        { }

        public ServiceByIdDeletedResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    [ResourceDefinition("/service", true, true, false, false)]
    public class ServiceResourceURI : ResourceUriBase
    {
        public ServiceResourceURI()
            : base()
        { }
    }

    /// <summary>
    /// Service item route, bound like the other single {ID} routes.
    /// </summary>
    [ResourceDefinition("/service/{ID}", false, true, true, true)]
    public class ServiceByIdResourceURI : ResourceUriBase
    {
        public ServiceByIdResourceURI()
            : base()
        { }

        public ServiceByIdResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    [ResourceDefinition("/servicelevels", false, true, false, false)]
    public class ServiceLevelsResourceURI : ResourceUriBase
    {
        public ServiceLevelsResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/servicelevels/deleted", false, true, false, false)]
    public class ServiceLevelsDeletedResourceURI : ResourceUriBase
    {
        public ServiceLevelsDeletedResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/servicelevel/{ID}/deleted", false, true, true, false)]
    public class ServiceLevelByIdDeletedResourceURI : ResourceUriBase
    {
        public ServiceLevelByIdDeletedResourceURI()
            : base()
        { }

        public ServiceLevelByIdDeletedResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    [ResourceDefinition("/servicelevel", true, true, false, false)]
    public class ServiceLevelResourceURI : ResourceUriBase
    {
        public ServiceLevelResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/servicelevel/{ID}", false, true, true, true)]
    public class ServiceLevelByIdResourceURI : ResourceUriBase
    {
        public ServiceLevelByIdResourceURI()
            : base()
        { }

        public ServiceLevelByIdResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// Agreements are the third copy of this set within the region.
    /// </summary>
    [ResourceDefinition("/servicelevelagreements", false, true, false, false)]
    public class ServiceLevelAgreementsResourceURI : ResourceUriBase
    {
        public ServiceLevelAgreementsResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/servicelevelagreements/deleted", false, true, false, false)]
    public class ServiceLevelAgreementsDeletedResourceURI : ResourceUriBase
    {
        public ServiceLevelAgreementsDeletedResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/servicelevelagreement/{ID}/deleted", false, true, true, false)]
    public class ServiceLevelAgreementByIdDeletedResourceURI : ResourceUriBase
    {
        public ServiceLevelAgreementByIdDeletedResourceURI()
            : base()
        { }

        public ServiceLevelAgreementByIdDeletedResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    [ResourceDefinition("/servicelevelagreement", true, true, false, false)]
    public class ServiceLevelAgreementResourceURI : ResourceUriBase
    {
        public ServiceLevelAgreementResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/servicelevelagreement/{ID}", false, true, true, true)]
    public class ServiceLevelAgreementByIdResourceURI : ResourceUriBase
    {
        public ServiceLevelAgreementByIdResourceURI()
            : base()
        { }

        public ServiceLevelAgreementByIdResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    #endregion

    #region Origins Stuff

    /// <summary>
    /// Origins return to the list, deleted list, singular, item, deleted item order used by roles.
    /// </summary>
    [ResourceDefinition("/origins", false, true, false, false)]
    public class OriginsResourceURI : ResourceUriBase
    {
        public OriginsResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/origins/deleted", false, true, false, false)]
    public class OriginsDeletedResourceURI : ResourceUriBase
    {
        public OriginsDeletedResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/origin", true, true, false, false)]
    public class OriginResourceURI : ResourceUriBase
    {
        public OriginResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/origin/{ID}", false, true, true, true)]
    public class OriginByIdResourceURI : ResourceUriBase
    {
        public OriginByIdResourceURI()
            : base()
        { }

        public OriginByIdResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// Deleted origin item; the id binds into the segment before /deleted.
    /// </summary>
    [ResourceDefinition("/origin/{ID}/deleted", false, true, true, false)]
    public class OriginByIdDeletedResourceURI : ResourceUriBase
    {
        public OriginByIdDeletedResourceURI()
            : base()
        { }

        public OriginByIdDeletedResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    #endregion

    #region Email Templates

    /// <summary>
    /// Email templates use the same five routes and flags.
    /// </summary>
    [ResourceDefinition("/emailtemplates", false, true, false, false)]
    public class EmailTemplatesResourceURI : ResourceUriBase
    {
        public EmailTemplatesResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/emailtemplates/deleted", false, true, false, false)]
    public class EmailTemplatesDeletedResourceURI : ResourceUriBase
    {
        public EmailTemplatesDeletedResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/emailtemplate", true, true, false, false)]
    public class EmailTemplateResourceURI : ResourceUriBase
    {
        public EmailTemplateResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/emailtemplate/{ID}", false, true, true, true)]
    public class EmailTemplateByIdResourceURI : ResourceUriBase
    {
        public EmailTemplateByIdResourceURI()
            : base()
        { }

        public EmailTemplateByIdResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    [ResourceDefinition("/emailtemplate/{ID}/deleted", false, true, true, false)]
    public class EmailTemplateByIdDeletedResourceURI : ResourceUriBase
    {
        public EmailTemplateByIdDeletedResourceURI()
            : base()
        { }

        public EmailTemplateByIdDeletedResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    #endregion

    #region Email 

    /// <summary>
    /// Emails have list and deleted list paths but no singular path, so no route in this group has
    /// a true first flag.
    /// </summary>
    [ResourceDefinition("/emails", false, true, false, false)]
    public class EmailsResourceURI : ResourceUriBase
    {
        public EmailsResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/emails/deleted", false, true, false, false)]
    public class EmailsDeletedResourceURI : ResourceUriBase
    {
        public EmailsDeletedResourceURI()
            : base()
        { }
    }

    /// <summary>
    /// Unlike item routes such as /category/{ID}, its third flag is false, matching
    /// /attachment/{GUID}.
    /// </summary>
    [ResourceDefinition("/email/{ID}", false, true, false, true)]
    public class EmailByIdResourceURI : ResourceUriBase
    {
        public EmailByIdResourceURI()
            : base()
        { }

        public EmailByIdResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// The deleted email route has the usual deleted-item flags, so it differs from /email/{ID} in
    /// both the third and fourth flags.
    /// </summary>
    [ResourceDefinition("/email/{ID}/deleted", false, true, true, false)]
    public class EmailByIdDeletedResourceURI : ResourceUriBase
    {
        public EmailByIdDeletedResourceURI()
            : base()
        { }

        public EmailByIdDeletedResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    #endregion

    #region Categories Stuff

    /// <summary>
    /// Categories and closure classifications each follow the roles pattern exactly.
    /// </summary>
    [ResourceDefinition("/categories", false, true, false, false)]
    public class CategoriesResourceURI : ResourceUriBase
    {
        public CategoriesResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/categories/deleted", false, true, false, false)]
    public class CategoriesDeletedResourceURI : ResourceUriBase
    {
        public CategoriesDeletedResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/category", true, true, false, false)]
    public class CategoryResourceURI : ResourceUriBase
    {
        public CategoryResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/category/{ID}", false, true, true, true)]
    public class CategoryByIdResourceURI : ResourceUriBase
    {
        public CategoryByIdResourceURI()
            : base()
        { }

        public CategoryByIdResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    [ResourceDefinition("/category/{ID}/deleted", false, true, true, false)]
    public class CategoryByIdDeletedResourceURI : ResourceUriBase
    {
        public CategoryByIdDeletedResourceURI()
            : base()
        { }

        public CategoryByIdDeletedResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    #endregion

    #region Closure Classification Stuff

    [ResourceDefinition("/closureclassifications", false, true, false, false)]
    public class ClosureClassificationsResourceURI : ResourceUriBase
    {
        public ClosureClassificationsResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/closureclassifications/deleted", false, true, false, false)]
    public class ClosureClassificationsDeletedResourceURI : ResourceUriBase
    {
        public ClosureClassificationsDeletedResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/closureclassification", true, true, false, false)]
    public class ClosureClassificationResourceURI : ResourceUriBase
    {
        public ClosureClassificationResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/closureclassification/{ID}", false, true, true, true)]
    public class ClosureClassificationByIdResourceURI : ResourceUriBase
    {
        public ClosureClassificationByIdResourceURI()
            : base()
        { }

        public ClosureClassificationByIdResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// Closure classification deleted item; binds {ID} through the base helper like the item route
    /// above.
    /// </summary>
    [ResourceDefinition("/closureclassification/{ID}/deleted", false, true, true, false)]
    public class ClosureClassificationByIdDeletedResourceURI : ResourceUriBase
    {
        public ClosureClassificationByIdDeletedResourceURI()
            : base()
        { }

        public ClosureClassificationByIdDeletedResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    #endregion

    #region License Stuff

    /// <summary>
    /// A single fixed path with no list, item or deleted variants; its flags equal those of the
    /// {ID}/deleted routes, as do /scheduler and /settings.
    /// </summary>
    [ResourceDefinition("/license", false, true, true, false)]
    public class LicenseResourceURI : ResourceUriBase
    {
        public LicenseResourceURI()
            : base()
        { }
    }

    #endregion

    #region Active Directory Import Schema Stuff

    /// <summary>
    /// Import schemas have no /deleted routes; the item route below is the only one in this file
    /// with all four flags true.
    /// </summary>
    [ResourceDefinition("/activedirectoryimportschemas", false, true, false, false)]
    public class ActiveDirectoryImportSchemasResourceURI : ResourceUriBase
    {
        public ActiveDirectoryImportSchemasResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/activedirectoryimportschema", true, true, false, false)]
    public class ActiveDirectoryImportSchemaResourceURI : ResourceUriBase
    {
        public ActiveDirectoryImportSchemaResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/activedirectoryimportschema/{ID}", true, true, true, true)]
    public class ActiveDirectoryImportSchemaIDResourceURI : ResourceUriBase
    {
        public ActiveDirectoryImportSchemaIDResourceURI()
            : base()
        { }

        public ActiveDirectoryImportSchemaIDResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    #endregion

    #region Attachment Stuff

    /// <summary>
    /// The only route in this file whose second flag is false; it has no placeholders and only a
    /// parameterless constructor.
    /// </summary>
    [ResourceDefinition("/attachment", true, false, false, false)]
    public class AttachmentResourceURI : ResourceUriBase
    {
        public AttachmentResourceURI()
            : base()
        { }
    }

    /// <summary>
    /// The attachment is addressed by a {GUID} string rather than a numeric {ID}, so the typed
    /// constructor builds the collection itself.
    /// </summary>
    [ResourceDefinition("/attachment/{GUID}", false, true, false, true)]
    public class AttachmentGUIDResourceURI : ResourceUriBase
    {
        public AttachmentGUIDResourceURI()
            : base()
        { }

        /// <summary>
        /// guid is bound as the text given; it is not parsed as a Guid here, so any string,
        /// including one not in GUID form, reaches UpdateAndBindURI.
        /// </summary>
        public AttachmentGUIDResourceURI(string guid)
            : base()
        {
            NameValueCollection ids = new NameValueCollection();
            ids.Add("GUID", guid);

            // Passes the one-entry collection to the base class to bind {GUID}.
            this.UpdateAndBindURI(ids);
        }
    }

    #endregion

    #region Email Account Stuff

    /// <summary>
    /// Email accounts follow the roles pattern, list paths first and deleted item last.
    /// </summary>
    [ResourceDefinition("/emailaccounts", false, true, false, false)]
    public class EmailAccountsResourceURI : ResourceUriBase
    {
        public EmailAccountsResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/emailaccounts/deleted", false, true, false, false)]
    public class EmailAccountsDeletedResourceURI : ResourceUriBase
    {
        public EmailAccountsDeletedResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/emailaccount", true, true, false, false)]
    public class EmailAccountResourceURI : ResourceUriBase
    {
        public EmailAccountResourceURI()
            : base()
        { }
    }

    /// <summary>
    /// Item route for one email account, bound by numeric id.
    /// </summary>
    [ResourceDefinition("/emailaccount/{ID}", false, true, true, true)]
    public class EmailAccountByIdResourceURI : ResourceUriBase
    {
        public EmailAccountByIdResourceURI()
            : base()
        { }

        public EmailAccountByIdResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    [ResourceDefinition("/emailaccount/{ID}/deleted", false, true, true, false)]
    public class EmailAccountByIdDeletedResourceURI : ResourceUriBase
    {
        public EmailAccountByIdDeletedResourceURI()
            : base()
        { }

        public EmailAccountByIdDeletedResourceURI(long id)
            : base()
        {
            this.UpdateIdParameter(id);
        }
    }

    #endregion

    #region Scheduler Stuff

    /// <summary>
    /// Scheduler and settings are single fixed paths with the same flag values as /license.
    /// </summary>
    [ResourceDefinition("/scheduler", false, true, true, false)]
    public class SchedulerResourceURI : ResourceUriBase
    {
        public SchedulerResourceURI()
            : base()
        { }
    }

    #endregion

    #region Settings Stuff

    [ResourceDefinition("/settings", false, true, true, false)]
    public class SettingsResourceURI : ResourceUriBase
    {
        public SettingsResourceURI()
            : base()
        { }
    }

    #endregion

    #region Reset Password Stuff

    /// <summary>
    /// Reset password has a fixed path plus a variant keyed by {GUID}; neither has a true first
    /// flag, unlike /forgottenpassword below.
    /// </summary>
    [ResourceDefinition("/resetpassword", false, true, false, false)]
    public class ResetPasswordResourceURI : ResourceUriBase
    {
        public ResetPasswordResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/resetpassword/{GUID}", false, true, true, false)]
    public class ResetPasswordGUIDResourceURI : ResourceUriBase
    {
        public ResetPasswordGUIDResourceURI()
            : base()
        { }

        /// <summary>
        /// As with attachments, the guid string goes into the collection unconverted under the key
        /// GUID, which must match the template's placeholder.
        /// </summary>
        public ResetPasswordGUIDResourceURI(string guid)
            : base()
        {
            NameValueCollection ids = new NameValueCollection();
            ids.Add("GUID", guid);

            this.UpdateAndBindURI(ids);
        }
    }

    #endregion

    #region ForgottenPassword

    /// <summary>
    /// Fixed path with the flag values of singular paths such as /role.
    /// </summary>
    [ResourceDefinition("/forgottenpassword", true, true, false, false)]
    public class ForgottenPasswordResourceURI : ResourceUriBase
    {
        public ForgottenPasswordResourceURI()
            : base()
        { }
    }
    #endregion

    /// <summary>
    /// Its {ID} route carries the singular-path flags true, true, false, false, unlike item routes
    /// such as /role/{ID}.
    /// </summary>
    [ResourceDefinition("/registercontact/{ID}", true, true, false, false)]
    public class RegisterContactIDResourceURI : ResourceUriBase
    {
        public RegisterContactIDResourceURI()
            : base()
        { }

        public RegisterContactIDResourceURI(long id)
            : base()
        {
            // Bound through UpdateIdParameter like the other routes whose only placeholder is
            // {ID}.
            this.UpdateIdParameter(id);
        }
    }

    #region Language Stuff

    /// <summary>
    /// Languages repeat the list, deleted list and singular paths of the roles pattern but key the
    /// item by {LanguageName}, and have no deleted item route.
    /// </summary>
    [ResourceDefinition("/languages", false, true, false, false)]
    public class LanguagesResourceURI : ResourceUriBase
    {
        public LanguagesResourceURI()
            : base()
        { }
    }

    /// <summary>
    /// Deleted language list, same flags as the plain /languages path.
    /// </summary>
    [ResourceDefinition("/languages/deleted", false, true, false, false)]
    public class LanguagesDeletedResourceURI : ResourceUriBase
    {
        public LanguagesDeletedResourceURI()
            : base()
        { }
    }

    [ResourceDefinition("/language", true, true, false, false)]
    public class LanguageResourceURI : ResourceUriBase
    {
        public LanguageResourceURI()
            : base()
        { }
    }

    /// <summary>
    /// Item flags match /role/{ID}; the key is a string name, so binding goes through a collection
    /// rather than UpdateIdParameter.
    /// </summary>
    [ResourceDefinition("/language/{LanguageName}", false, true, true, true)]
    public class LanguageLanguageNameResourceURI : ResourceUriBase
    {
        public LanguageLanguageNameResourceURI()
            : base()
        { }

        /// <summary>
        /// Name-keyed constructor; no numeric conversion takes place, unlike the long overloads
        /// elsewhere in the file.
        /// </summary>
        public LanguageLanguageNameResourceURI(string languageName)
            : base()
        {
            NameValueCollection ids = new NameValueCollection();
            // languageName is added unchanged under the key LanguageName, which must spell the
            // template's placeholder; a second Add under that key would append rather than
            // replace.
            ids.Add("LanguageName", languageName);

            // Binds the single name; the parameterless constructor above supplies no value for it.
            this.UpdateAndBindURI(ids);
        }
    }

    #endregion

}
