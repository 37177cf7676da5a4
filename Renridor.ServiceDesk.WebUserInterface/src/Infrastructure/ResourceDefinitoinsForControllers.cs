/*
 * Declares one class per web route, each a ResourceUriBase subclass whose ResourceDefinition
 * attribute gives a path template and four boolean flags. Templates may hold brace placeholders
 * such as {ID}, {TeamID}, {AccountID}, {EmailID} or {MyID}. Every class can be built without
 * arguments, which sets no placeholder values, and each class with placeholders also has a
 * constructor taking one long per placeholder. Routes whose only placeholder is {ID} pass it to
 * UpdateIdParameter. Every other placeholder set is packed into a NameValueCollection keyed by the
 * placeholder names and given to UpdateAndBindURI.
 */
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    /// <summary>
    /// Login is the only definition here that sets the first, second and fourth flags with the
    /// third clear. Every attribute in this file sets the second flag.
    /// </summary>
    [ResourceDefinition("/login", true, true, false, true)]
    public class LoginResourceURI : ResourceUriBase
    { }

    // incident resource uris

    [ResourceDefinition("/incidents", false, true, false, false)]
    public class IncidentsResourceURI : ResourceUriBase
    { }

    /// <summary>
    /// The collection-level "/deleted" routes keep exactly the flags of their live collection
    /// route. Only item-level "/deleted" routes change a flag.
    /// </summary>
    [ResourceDefinition("/incidents/deleted", false, true, false, false)]
    public class IncidentsDeletedResourceURI : ResourceUriBase
    { }

    /// <summary>
    /// Item routes keyed by {ID} set both the third and fourth flags, and the matching "/deleted"
    /// route below clears only the fourth.
    /// </summary>
    [ResourceDefinition("/incident/{ID}", false, true, true, true)]
    public class IncidentByIdResourceURI : ResourceUriBase
    {
        /// <summary>
        /// Sets no placeholder value, so {ID} stays unfilled unless it is bound elsewhere.
        /// </summary>
        public IncidentByIdResourceURI()
        {

        }
        /// <summary>
        /// With a single {ID} placeholder the id goes to UpdateIdParameter rather than into a
        /// collection. Every route in this file whose sole placeholder is {ID} uses this path.
        /// </summary>
        public IncidentByIdResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }

    [ResourceDefinition("/incident/{ID}/deleted", false, true, true, false)]
    public class IncidentByIdDeletedResourceURI : ResourceUriBase
    {
        public IncidentByIdDeletedResourceURI()
        {

        }
        public IncidentByIdDeletedResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// Template-based routes set the first flag and clear the third and fourth, even though they
    /// take an {ID}.
    /// </summary>
    [ResourceDefinition("/incident/template/{ID}", true, true, false, false)]
    public class IncidentFromTemplateByIdResourceURI : ResourceUriBase
    {
        public IncidentFromTemplateByIdResourceURI()
        {

        }
        public IncidentFromTemplateByIdResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }

    [ResourceDefinition("/incident/template/{ID}/email/{EmailID}", true, true, false, false)]
    public class IncidentFromTemplateByIdFromEmailResourceURI : ResourceUriBase
    {
        public IncidentFromTemplateByIdFromEmailResourceURI()
        {

        }

        /// <summary>
        /// Two placeholders mean UpdateIdParameter is not enough, so both values go in one
        /// collection. For id 42 and emailId 7 it holds ID = "42" and EmailID = "7".
        /// </summary>
        public IncidentFromTemplateByIdFromEmailResourceURI(long id, long emailId)
        {
            // The keys must be spelled exactly as the braces in the attribute's path, so renaming
            // a placeholder means changing both places together.
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("ID", id.ToString());
            dict.Add("EmailID", emailId.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// The only placeholder is TeamID, not ID, so even this one-value route builds a collection
    /// instead of calling UpdateIdParameter.
    /// </summary>
    [ResourceDefinition("/incidents/team/{TeamID}", false, true, false, false)]
    public class IncidentsTeamTeamIDResourceURI : ResourceUriBase
    {
        public IncidentsTeamTeamIDResourceURI()
        {

        }
        /// <summary>
        /// For teamId 5 the collection holds TeamID = "5", the one entry this template needs.
        /// </summary>
        public IncidentsTeamTeamIDResourceURI(long teamId)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("TeamID", teamId.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// Same shape as the team list route, with AccountID as the placeholder.
    /// </summary>
    [ResourceDefinition("/incidents/account/{AccountID}", false, true, false, false)]
    public class IncidentsAccountAccountIDResourceURI : ResourceUriBase
    {
        public IncidentsAccountAccountIDResourceURI()
        {
        }
        /// <summary>
        /// Builds a one-entry collection with AccountID set from accountId.
        /// </summary>
        public IncidentsAccountAccountIDResourceURI(long accountId)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("AccountID", accountId.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// Keeps the same flags as the live team list, matching the other collection-level "/deleted"
    /// routes.
    /// </summary>
    [ResourceDefinition("/incidents/team/{TeamID}/deleted", false, true, false, false)]
    public class IncidentsTeamTeamIDDeletedResourceURI : ResourceUriBase
    {
        public IncidentsTeamTeamIDDeletedResourceURI()
        {

        }
        /// <summary>
        /// Fills TeamID exactly as the live team route's constructor does. Only the attribute's
        /// path differs.
        /// </summary>
        public IncidentsTeamTeamIDDeletedResourceURI(long teamId)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("TeamID", teamId.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// The account counterpart of the team "/deleted" list route.
    /// </summary>
    [ResourceDefinition("/incidents/account/{AccountID}/deleted", false, true, false, false)]
    public class IncidentsAccountAccountIDDeletedResourceURI : ResourceUriBase
    {
        public IncidentsAccountAccountIDDeletedResourceURI()
        {
        }
        /// <summary>
        /// Fills AccountID from accountId, the same way as the live account list route.
        /// </summary>
        public IncidentsAccountAccountIDDeletedResourceURI(long accountId)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("AccountID", accountId.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// An item route scoped to a team, so it carries the item flags (third and fourth set) like
    /// /incident/{ID}.
    /// </summary>
    [ResourceDefinition("/incident/{ID}/team/{TeamID}", false, true, true, true)]
    public class IncidentIDTeamTeamIDResourceURI : ResourceUriBase
    {
        public IncidentIDTeamTeamIDResourceURI()
        {
        }
        /// <summary>
        /// Entries are added in the order ID, TeamID, the order they appear in the path. For id 42
        /// and teamId 5 the collection holds ID = "42" and TeamID = "5".
        /// </summary>
        public IncidentIDTeamTeamIDResourceURI(long id, long teamId)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("ID", id.ToString());
            dict.Add("TeamID", teamId.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// Mirrors the team-scoped item route with AccountID as the second placeholder.
    /// </summary>
    [ResourceDefinition("/incident/{ID}/account/{AccountID}", false, true, true, true)]
    public class IncidentIDAccountAccountIDResourceURI : ResourceUriBase
    {
        public IncidentIDAccountAccountIDResourceURI()
        {
        }
        /// <summary>
        /// Binds ID and AccountID together, so both values must be supplied even when only the
        /// account changes.
        /// </summary>
        public IncidentIDAccountAccountIDResourceURI(long id, long accountId)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("ID", id.ToString());
            dict.Add("AccountID", accountId.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// The "/deleted" form of the team-scoped item route clears the fourth flag and keeps the
    /// third.
    /// </summary>
    [ResourceDefinition("/incident/{ID}/team/{TeamID}/deleted", false, true, true, false)]
    public class IncidentIDTeamTeamIDDeletedResourceURI : ResourceUriBase
    {
        public IncidentIDTeamTeamIDDeletedResourceURI()
        {
        }
        /// <summary>
        /// The two keys are the same as in the live team-scoped route, so both constructors bind
        /// values the same way.
        /// </summary>
        public IncidentIDTeamTeamIDDeletedResourceURI(long id, long teamId)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("ID", id.ToString());
            dict.Add("TeamID", teamId.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// The account-scoped "/deleted" item route, with the fourth flag cleared as in the team
    /// version.
    /// </summary>
    [ResourceDefinition("/incident/{ID}/account/{AccountID}/deleted", false, true, true, false)]
    public class IncidentIDAccountAccountIDDeletedResourceURI : ResourceUriBase
    {
        public IncidentIDAccountAccountIDDeletedResourceURI()
        {

        }
        /// <summary>
        /// Fills ID and AccountID the same way as the live account-scoped item route.
        /// </summary>
        public IncidentIDAccountAccountIDDeletedResourceURI(long id, long accountId)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("ID", id.ToString());
            dict.Add("AccountID", accountId.ToString());
            UpdateAndBindURI(dict);
        }
    }

    // incident history uris

    [ResourceDefinition("/incidenthistories", false, true, false, false)]
    public class IncidentHistoriesResourceURI : ResourceUriBase
    { }

    /// <summary>
    /// Every incident history definition clears the third and fourth flags, including the item
    /// routes with {ID}. This differs from the incident item routes.
    /// </summary>
    [ResourceDefinition("/incidenthistories/deleted", false, true, false, false)]
    public class IncidentHistoriesDeletedResourceURI : ResourceUriBase
    { }

    /// <summary>
    /// Team-scoped history list, bound through a one-entry collection because its placeholder is
    /// TeamID.
    /// </summary>
    [ResourceDefinition("/incidenthistories/team/{TeamID}", false, true, false, false)]
    public class IncidentHistoriesTeamTeamIDResourceURI : ResourceUriBase
    {
        public IncidentHistoriesTeamTeamIDResourceURI()
        {

        }
        public IncidentHistoriesTeamTeamIDResourceURI(long teamId)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("TeamID", teamId.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// The "/deleted" variant keeps the same flags and the same single TeamID binding.
    /// </summary>
    [ResourceDefinition("/incidenthistories/team/{TeamID}/deleted", false, true, false, false)]
    public class IncidentHistoriesTeamTeamIDDeletedResourceURI : ResourceUriBase
    {
        public IncidentHistoriesTeamTeamIDDeletedResourceURI()
        {

        }
        public IncidentHistoriesTeamTeamIDDeletedResourceURI(long teamId)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("TeamID", teamId.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// Although this is an item route with {ID}, its flags stay those of a list route, like every
    /// history definition here.
    /// </summary>
    [ResourceDefinition("/incidenthistory/{ID}/team/{TeamID}", false, true, false, false)]
    public class IncidentHistoryIDTeamTeamIDResourceURI : ResourceUriBase
    {
        public IncidentHistoryIDTeamTeamIDResourceURI()
        {
        }
        /// <summary>
        /// Builds ID and TeamID in path order. For id 9 and teamId 5 the collection holds ID = "9"
        /// and TeamID = "5".
        /// </summary>
        public IncidentHistoryIDTeamTeamIDResourceURI(long id, long teamId)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("ID", id.ToString());
            dict.Add("TeamID", teamId.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// The "/deleted" counterpart leaves the flags as the live history route has them, since there
    /// is no fourth flag to clear.
    /// </summary>
    [ResourceDefinition("/incidenthistory/{ID}/team/{TeamID}/deleted", false, true, false, false)]
    public class IncidentHistoryIDTeamTeamIDDeletedResourceURI : ResourceUriBase
    {
        public IncidentHistoryIDTeamTeamIDDeletedResourceURI()
        {
        }
        /// <summary>
        /// Fills ID and TeamID the same way as the live history route above.
        /// </summary>
        public IncidentHistoryIDTeamTeamIDDeletedResourceURI(long id, long teamId)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("ID", id.ToString());
            dict.Add("TeamID", teamId.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// A single {ID} history item, so its constructor uses UpdateIdParameter while the flags stay
    /// all clear after the second.
    /// </summary>
    [ResourceDefinition("/incidenthistory/{ID}", false, true, false, false)]
    public class IncidentHistoryByIDResourceURI : ResourceUriBase
    {
        public IncidentHistoryByIDResourceURI()
        {

        }
        public IncidentHistoryByIDResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// Same placeholder and flags as the live history item. Only the "/deleted" suffix sets the two
    /// apart.
    /// </summary>
    [ResourceDefinition("/incidenthistory/{ID}/deleted", false, true, false, false)]
    public class IncidentHistoryByIDDeletedResourceURI : ResourceUriBase
    {
        public IncidentHistoryByIDDeletedResourceURI()
        {

        }
        public IncidentHistoryByIDDeletedResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }


    // incident template uris

    [ResourceDefinition("/incidenttemplates", false, true, false, false)]
    public class IncidentTemplatesResourceURI : ResourceUriBase
    { }

    /// <summary>
    /// The deleted collection keeps the list flags of /incidenttemplates.
    /// </summary>
    [ResourceDefinition("/incidenttemplates/deleted", false, true, false, false)]
    public class IncidentTemplatesDeletedResourceURI : ResourceUriBase
    { }


    /// <summary>
    /// Follows the usual item pattern, with the third and fourth flags set for the live template
    /// and only the fourth cleared on its "/deleted" form below.
    /// </summary>
    [ResourceDefinition("/incidenttemplate/{ID}", false, true, true, true)]
    public class IncidentTemplateByIdResourceURI : ResourceUriBase
    {
        public IncidentTemplateByIdResourceURI()
        {

        }
        public IncidentTemplateByIdResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }


    /// <summary>
    /// The fourth flag is cleared here, as on the other item-level "/deleted" routes.
    /// </summary>
    [ResourceDefinition("/incidenttemplate/{ID}/deleted", false, true, true, false)]
    public class IncidentTemplateByIdDeletedResourceURI : ResourceUriBase
    {
        public IncidentTemplateByIdDeletedResourceURI()
        {

        }

        public IncidentTemplateByIdDeletedResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// This placeholder-free template route sets the first flag, like the "template/{ID}" routes,
    /// and it needs no constructor arguments.
    /// </summary>
    [ResourceDefinition("/incidenttemplate", true, true, false, false)]
    public class IncidentTemplateResourceURI : ResourceUriBase
    { }


    // incident contact uris

    [ResourceDefinition("/incidentcontacts", false, true, false, false)]
    public class IncidentContactsResourceURI : ResourceUriBase
    { }

    [ResourceDefinition("/incidentcontacts/deleted", false, true, false, false)]
    public class IncidentContactsDeletedResourceURI : ResourceUriBase
    { }

    /// <summary>
    /// Incident contact items follow the same item-flag pattern as incidents.
    /// </summary>
    [ResourceDefinition("/incidentcontact/{ID}", false, true, true, true)]
    public class IncidentContactByIdResourceURI : ResourceUriBase
    {
        public IncidentContactByIdResourceURI()
        {

        }
        public IncidentContactByIdResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// MyID is its own placeholder, and "contact/iperson" is literal path text, so the value is
    /// bound by name through a collection.
    /// </summary>
    [ResourceDefinition("/incidentcontacts/contact/iperson/{MyID}", false, true, false, false)]
    public class IncidentContactsContactIpersonMyIdURI : ResourceUriBase
    {
        public IncidentContactsContactIpersonMyIdURI()
        { }

        /// <summary>
        /// For myId 3 the collection holds MyID = "3". No ID entry is added because this list path
        /// has no {ID}.
        /// </summary>
        public IncidentContactsContactIpersonMyIdURI(long myId)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("MyID", myId.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// Combines the item flags with a second placeholder, MyID, after the literal "contact/iperson"
    /// segment.
    /// </summary>
    [ResourceDefinition("/incidentcontact/{ID}/contact/iperson/{MyID}", false, true, true, true)]
    public class IncidentContactIdContactIpersonMyIdURI : ResourceUriBase
    {
        public IncidentContactIdContactIpersonMyIdURI()
        { }

        /// <summary>
        /// The parameter is named incidentID but is stored under the "ID" key, because that is the
        /// placeholder name in the path.
        /// </summary>
        public IncidentContactIdContactIpersonMyIdURI(long incidentID, long myId)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("ID", incidentID.ToString());
            dict.Add("MyID", myId.ToString());
            UpdateAndBindURI(dict);
        }
    }


    /// <summary>
    /// The fourth flag is cleared here, as on the other item-level "/deleted" routes.
    /// </summary>
    [ResourceDefinition("/incidentcontact/{ID}/deleted", false, true, true, false)]
    public class IncidentContactByIdDeletedResourceURI : ResourceUriBase
    {
        public IncidentContactByIdDeletedResourceURI()
        {

        }

        public IncidentContactByIdDeletedResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// Account-scoped contact list, bound by AccountID in the same way as the incident account
    /// list.
    /// </summary>
    [ResourceDefinition("/incidentcontacts/account/{AccountID}", false, true, false, false)]
    public class IncidentContactsAccountAccountIDResourceURI : ResourceUriBase
    {
        public IncidentContactsAccountAccountIDResourceURI()
        {

        }
        public IncidentContactsAccountAccountIDResourceURI(long accountID)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("AccountID", accountID.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// Shares the list flags and the AccountID binding with the live account contact list.
    /// </summary>
    [ResourceDefinition("/incidentcontacts/account/{AccountID}/deleted", false, true, false, false)]
    public class IncidentContactsAccountAccountIDDeletedResourceURI : ResourceUriBase
    {
        public IncidentContactsAccountAccountIDDeletedResourceURI()
        {

        }
        public IncidentContactsAccountAccountIDDeletedResourceURI(long accountID)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("AccountID", accountID.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// Account-scoped contact item with the item flags set, and its "/deleted" form below clears
    /// the fourth.
    /// </summary>
    [ResourceDefinition("/incidentcontact/{ID}/account/{AccountID}", false, true, true, true)]
    public class IncidentContactIDAccountAccountIDResourceURI : ResourceUriBase
    {
        public IncidentContactIDAccountAccountIDResourceURI()
        {

        }
        /// <summary>
        /// For incidentID 42 and accountID 8 the collection holds ID = "42" and AccountID = "8".
        /// </summary>
        public IncidentContactIDAccountAccountIDResourceURI(long incidentID, long accountID)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("ID", incidentID.ToString());
            dict.Add("AccountID", accountID.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// Same two placeholders as the live route, with only the fourth flag changed.
    /// </summary>
    [ResourceDefinition("/incidentcontact/{ID}/account/{AccountID}/deleted", false, true, true, false)]
    public class IncidentContactIDAccountAccountIDDeletedResourceURI : ResourceUriBase
    {
        public IncidentContactIDAccountAccountIDDeletedResourceURI()
        {

        }
        /// <summary>
        /// Fills ID and AccountID the same way as the live account-scoped contact route.
        /// </summary>
        public IncidentContactIDAccountAccountIDDeletedResourceURI(long incidentID, long accountID)
        {
            var dict = new System.Collections.Specialized.NameValueCollection();
            dict.Add("ID", incidentID.ToString());
            dict.Add("AccountID", accountID.ToString());
            UpdateAndBindURI(dict);
        }
    }

    /// <summary>
    /// Template-based contact route, with the first flag set and the third and fourth clear despite
    /// the {ID}.
    /// </summary>
    [ResourceDefinition("/incidentcontact/template/{ID}", true, true, false, false)]
    public class IncidentContactTemplateIDResourceURI : ResourceUriBase
    {
        public IncidentContactTemplateIDResourceURI()
        {

        }
        public IncidentContactTemplateIDResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }

    // team uris

    [ResourceDefinition("/teams", false, true, false, false)]
    public class TeamsResourceURI : ResourceUriBase
    { }

    [ResourceDefinition("/teams/deleted", false, true, false, false)]
    public class TeamsDeletedResourceURI : ResourceUriBase
    { }

    /// <summary>
    /// Team items follow the item pattern, even though the class name drops the "ById" wording used
    /// elsewhere.
    /// </summary>
    [ResourceDefinition("/team/{ID}", false, true, true, true)]
    public class TeamIDResourceURI : ResourceUriBase
    {
        public TeamIDResourceURI()
        { }

        public TeamIDResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// The fourth flag is cleared here, as on the other item-level "/deleted" routes.
    /// </summary>
    [ResourceDefinition("/team/{ID}/deleted", false, true, true, false)]
    public class TeamByIdDeletedResourceURI : ResourceUriBase
    {
        public TeamByIdDeletedResourceURI()
        {

        }

        public TeamByIdDeletedResourceURI(long id)
        {
            UpdateIdParameter(id);
        }

    }

    /// <summary>
    /// "/team/template/{ID}" and "/teamtemplate/{ID}" below are different paths with different
    /// flags. The first is template-based, the second a regular item route.
    /// </summary>
    [ResourceDefinition("/team/template/{ID}", true, true, false, false)]
    public class TeamTemplateIDResourceURI : ResourceUriBase
    {
        public TeamTemplateIDResourceURI()
        { }

        public TeamTemplateIDResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }
    
    [ResourceDefinition("/teamtemplate", true, true, false, false)]
    public class TeamTemplateResourceURI : ResourceUriBase
    { }

    [ResourceDefinition("/teamtemplates", false, true, false, false)]
    public class TeamTemplatesResourceURI : ResourceUriBase
    { }

    [ResourceDefinition("/teamtemplates/deleted", false, true, false, false)]
    public class TeamTemplatesDeletedResourceURI : ResourceUriBase
    { }

    /// <summary>
    /// This is the item route for a stored team template, with the third and fourth flags set.
    /// </summary>
    [ResourceDefinition("/teamtemplate/{ID}", false, true, true, true)]
    public class TeamTemplateByIdResourceURI : ResourceUriBase
    {
        public TeamTemplateByIdResourceURI()
        { }

        public TeamTemplateByIdResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// Like the other "/deleted" item routes, this one clears the fourth flag.
    /// </summary>
    [ResourceDefinition("/teamtemplate/{ID}/deleted", false, true, true, false)]
    public class TeamTemplateByIdDeletedResourceURI : ResourceUriBase
    {
        public TeamTemplateByIdDeletedResourceURI()
        { }

        /// <summary>
        /// Binds {ID} through UpdateIdParameter, in the same way as its live counterpart.
        /// </summary>
        public TeamTemplateByIdDeletedResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }

    // account uris

    [ResourceDefinition("/accounts", false, true, false, false)]
    public class AccountsResourceURI : ResourceUriBase
    { }

    /// <summary>
    /// The deleted account list keeps the flags of /accounts.
    /// </summary>
    [ResourceDefinition("/accounts/deleted", false, true, false, false)]
    public class AccountsDeletedResourceURI : ResourceUriBase
    { }

    /// <summary>
    /// Account items follow the item pattern, with the third and fourth flags set.
    /// </summary>
    [ResourceDefinition("/account/{ID}", false, true, true, true)]
    public class AccountIDResourceURI : ResourceUriBase
    {
        public AccountIDResourceURI()
        { }

        public AccountIDResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// The fourth flag is cleared here, as on the other item-level "/deleted" routes.
    /// </summary>
    [ResourceDefinition("/account/{ID}/deleted", false, true, true, false)]
    public class AccountByIdDeletedResourceURI : ResourceUriBase
    {
        public AccountByIdDeletedResourceURI()
        {

        }

        public AccountByIdDeletedResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// Like the team version, "/account/template/{ID}" is separate from "/accounttemplate/{ID}" and
    /// is flagged as a template-based route.
    /// </summary>
    [ResourceDefinition("/account/template/{ID}", true, true, false, false)]
    public class AccountTemplateIDResourceURI : ResourceUriBase
    {
        public AccountTemplateIDResourceURI()
        { }

        public AccountTemplateIDResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }


    [ResourceDefinition("/accounttemplate", true, true, false, false)]
    public class AccountTemplateResourceURI : ResourceUriBase
    { }


    [ResourceDefinition("/accounttemplates", false, true, false, false)]
    public class AccountTemplatesResourceURI : ResourceUriBase
    { }


    [ResourceDefinition("/accounttemplates/deleted", false, true, false, false)]
    public class AccountTemplatesDeletedResourceURI : ResourceUriBase
    { }


    /// <summary>
    /// The item route for a stored account template, with both item flags set.
    /// </summary>
    [ResourceDefinition("/accounttemplate/{ID}", false, true, true, true)]
    public class AccountTemplateByIdResourceURI : ResourceUriBase
    {
        public AccountTemplateByIdResourceURI()
        { }

        public AccountTemplateByIdResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }

    /// <summary>
    /// Its "/deleted" counterpart differs from the live route only in the cleared fourth flag.
    /// </summary>
    [ResourceDefinition("/accounttemplate/{ID}/deleted", false, true, true, false)]
    public class AccountTemplateByIdDeletedResourceURI : ResourceUriBase
    {
        public AccountTemplateByIdDeletedResourceURI()
        {

        }

        /// <summary>
        /// Fills {ID} through UpdateIdParameter, like every other route in this file whose only
        /// placeholder is {ID}.
        /// </summary>
        public AccountTemplateByIdDeletedResourceURI(long id)
        {
            UpdateIdParameter(id);
        }
    }

    //Work Order uris
    [ResourceDefinition("/workorders", false, true, false, false)]
    public class WorkOrdersResourceURI : ResourceUriBase
    { }
   
}
