/*
 * Holds the HQL lookups for users, contacts, accounts, teams, roles, permissions and templates,
 * each run through DataRepository.Find. Most list methods pass the caller's query values into
 * FilteredHqlQuery, which can cap the row count before the query runs. Lists are split by the
 * Deleted flag: normal lists show live rows, and the Find…Deleted and GetDeleted… methods list
 * rows marked deleted. Single-row lookups take FirstOrDefault, so they return null when nothing
 * matches and the first row when several do.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using NHibernate;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// HQL list query that honours the list filter's "maxresults" (the URI's query values), unless
    /// the list is also filtered by "category", which the representations apply afterwards.
    /// </summary>
    internal class FilteredHqlQuery : HqlQuery
    {
        /// <summary>
        /// May be null, in which case no cap is applied.
        /// </summary>
        private readonly NameValueCollection _filter;

        public FilteredHqlQuery(NameValueCollection filter, string hql, params object[] nameValuePairs)
            : base(hql, nameValuePairs)
        {
            _filter = filter;
        }

        protected override IQuery Create(ISession session, string query)
        {
            IQuery created = base.Create(session, query);
            int maxResults;
            // For example, "maxresults=25" with no category gives SetMaxResults(25).
            // "maxresults=25&category=3" gives no cap, because the category filter runs after the
            // query and a cap here would count rows it later drops. A value of "0", a negative
            // number or a non-numeric value also leaves the query uncapped.
            if (_filter != null && string.IsNullOrEmpty(_filter["category"]) && int.TryParse(_filter["maxresults"], out maxResults) && maxResults > 0)
                created.SetMaxResults(maxResults);
            return created;
        }
    }

    [Component]
    public class UserRepository : RepositoryBase<User>
    {
        public UserRepository(IDataRepository dataRepository) : base(dataRepository) { }

        public virtual User GetByUsername(string username)
        {
            // Applying lower() to both sides makes the match case-insensitive, so "Admin" finds
            // "admin". Deleted rows are excluded, and their names carry the deleted mark anyway.
            return DataRepository.Find(new HqlQuery("from User u where u.Deleted = false and lower(u.Username) = lower(:name)", "name", username)).Cast<User>().FirstOrDefault();
        }

        /// <summary>
        /// The user whose password reset link holds the token; the empty token is nobody's.
        /// </summary>
        public virtual User GetByResetPasswordGuid(Guid guid)
        {
            // Guid.Empty is treated as the "no reset link" value, so it must never match a row.
            if (guid == Guid.Empty)
                return null;
            return DataRepository.Find(new HqlQuery("from User u where u.Deleted = false and u.ResetPasswordGUID = :guid", "guid", guid)).Cast<User>().FirstOrDefault();
        }

        public virtual User GetByAuthenticationToken(Guid token)
        {
            // There is no Guid.Empty check here. IdentityContext.FindByToken screens it out first,
            // since Logout sets a user's token back to Guid.Empty.
            return DataRepository.Find(new HqlQuery("from User u where u.Deleted = false and u.AuthenticationToken = :token", "token", token)).Cast<User>().FirstOrDefault();
        }

        public virtual User GetByType(string userType)
        {
            // The Deleted flag is not filtered here. Ordering by ID makes the lowest-ID row of the
            // type win; this is how the "AnonymousUser" and "SystemUser" rows are fetched.
            return DataRepository.Find(new HqlQuery("from User u where u.UserType = :type order by u.ID", "type", userType)).Cast<User>().FirstOrDefault();
        }

        /// <summary>
        /// The agents, latest changed first (the system user is not listed).
        /// </summary>
        public virtual IQueryResult FindByFilterSortedByModifiedOn(NameValueCollection filter)
        {
            // Only RegularUser rows are listed, and the SystemUser type is excluded.
            return DataRepository.Find(new FilteredHqlQuery(filter, "from RegularUser u where u.Deleted = false and u.UserType <> 'SystemUser' order by u.ModifiedOn desc"));
        }

        public virtual IEnumerable FindDeletedUsers(NameValueCollection filter)
        {
            return DataRepository.Find(new FilteredHqlQuery(filter, "from RegularUser u where u.Deleted = true order by u.ModifiedOn desc"));
        }

        public virtual IEnumerable FindDeletedContacts(NameValueCollection filter)
        {
            return DataRepository.Find(new FilteredHqlQuery(filter, "from ContactUser u where u.Deleted = true order by u.ModifiedOn desc"));
        }
    }

    [Component]
    public class ContactRepository : RepositoryBase<ContactUser>
    {
        public ContactRepository(IDataRepository dataRepository) : base(dataRepository) { }

        public virtual ContactUser GetAnonymousUser()
        {
            // Goes through UserRepository's type lookup. A null result stays null, but a row that
            // is not a ContactUser throws InvalidCastException.
            return (ContactUser)IoC.Container.Resolve<UserRepository>().GetByType("AnonymousUser");
        }

        public virtual IQueryResult GetContactsByFilter(NameValueCollection filter)
        {
            return DataRepository.Find(new FilteredHqlQuery(filter, "from ContactUser u where u.Deleted = false order by u.ModifiedOn desc"));
        }

        public virtual IQueryResult GetContactsByFilter(long accountId, NameValueCollection filter)
        {
            // accountId is matched against b.ID without checking the unit's type, so passing a
            // team's ID lists that team's contacts.
            return DataRepository.Find(new FilteredHqlQuery(filter, "select u from ContactUser u join u.Data.BusinessUnits b where u.Deleted = false and b.ID = :account order by u.ModifiedOn desc", "account", accountId));
        }

        public virtual IEnumerable GetDeletedContactsByFilter(long accountId, NameValueCollection filter)
        {
            return DataRepository.Find(new FilteredHqlQuery(filter, "select u from ContactUser u join u.Data.BusinessUnits b where u.Deleted = true and b.ID = :account order by u.ModifiedOn desc", "account", accountId));
        }
    }

    [Component]
    public class BusinessUnitRepository : RepositoryBase<BusinessUnit>
    {
        public BusinessUnitRepository(IDataRepository dataRepository) : base(dataRepository) { }

        public virtual BusinessUnit GetByID(long id, BusinessUnitType type)
        {
            // GetByID and GetByIDWithoutDeletedFilter differ only in the base lookup they start
            // from. Both return null when the unit is missing or of the other type; for example,
            // asking for Team with an account's ID gives null.
            BusinessUnit unit = GetNotDeletedByID(id);
            return unit != null && unit.BusinessUnitType == type ? unit : null;
        }

        public virtual BusinessUnit GetByIDWithoutDeletedFilter(long id, BusinessUnitType type)
        {
            BusinessUnit unit = GetByID(id);
            return unit != null && unit.BusinessUnitType == type ? unit : null;
        }

        public virtual IList GetByFilter(BusinessUnitType type, NameValueCollection filter)
        {
            // Cast<object>().ToList() runs the query at once and copies the rows into a new list.
            return DataRepository.Find(new FilteredHqlQuery(filter, "from BusinessUnit b where b.Deleted = false and b.BusinessUnitType = :type order by b.Name", "type", type)).Cast<object>().ToList();
        }

        public virtual IEnumerable GetDeletedByFilter(BusinessUnitType type, NameValueCollection filter)
        {
            return DataRepository.Find(new FilteredHqlQuery(filter, "from BusinessUnit b where b.Deleted = true and b.BusinessUnitType = :type order by b.Name", "type", type));
        }

        public virtual IList GetByMember(User user)
        {
            // The user must not be null, because user.ID is read before the query runs. Units of
            // both types are returned.
            return DataRepository.Find(new HqlQuery("select b from BusinessUnit b join b.Data.Members m where b.Deleted = false and m.ID = :user", "user", user.ID)).Cast<object>().ToList();
        }

        public virtual IList GetAccountByMember(long userId)
        {
            // Like GetByMember, but restricted to accounts and taking the user's ID directly.
            return DataRepository.Find(new HqlQuery("select b from BusinessUnit b join b.Data.Members m where b.Deleted = false and b.BusinessUnitType = :type and m.ID = :user", "type", BusinessUnitType.Account, "user", userId)).Cast<object>().ToList();
        }
    }

    [Component]
    public class RoleRepository : RepositoryBase<Role>
    {
        public RoleRepository(IDataRepository dataRepository) : base(dataRepository) { }

        public virtual IList GetByFilter(NameValueCollection filter)
        {
            return DataRepository.Find(new FilteredHqlQuery(filter, "from Role r where r.Deleted = false order by r.Name")).Cast<object>().ToList();
        }

        public virtual IList<Role> GetDeletedByFilter(NameValueCollection filter)
        {
            // Typed as IList<Role>, unlike GetByFilter, which returns an untyped list.
            return DataRepository.Find(new FilteredHqlQuery(filter, "from Role r where r.Deleted = true order by r.Name")).Cast<Role>().ToList();
        }
    }

    [Component]
    public class PermissionRepository : RepositoryBase<Permission>
    {
        public PermissionRepository(IDataRepository dataRepository) : base(dataRepository) { }
    }

    [Component]
    public class UserTemplateRepository : RepositoryBase<UserTemplate>
    {
        public UserTemplateRepository(IDataRepository dataRepository) : base(dataRepository) { }

        public virtual IEnumerable GetFiltered(NameValueCollection filter)
        {
            return DataRepository.Find(new FilteredHqlQuery(filter, "from UserTemplate t where t.Deleted = false order by t.Name"));
        }

        public virtual IEnumerable GetAllDeletedTemplates()
        {
            // Uses a plain HqlQuery, so every deleted template comes back without any maxresults
            // cap.
            return DataRepository.Find(new HqlQuery("from UserTemplate t where t.Deleted = true order by t.Name"));
        }
    }

    [Component]
    public class ContactTemplateRepository : RepositoryBase<ContactTemplate>
    {
        public ContactTemplateRepository(IDataRepository dataRepository) : base(dataRepository) { }

        public virtual IEnumerable GetFiltered(NameValueCollection filter)
        {
            return DataRepository.Find(new FilteredHqlQuery(filter, "from ContactTemplate t where t.Deleted = false order by t.Name"));
        }

        public virtual IEnumerable GetAllDeletedTemplates()
        {
            return DataRepository.Find(new HqlQuery("from ContactTemplate t where t.Deleted = true order by t.Name"));
        }
    }

    [Component]
    public class BusinessUnitTemplateRepository : RepositoryBase<BusinessUnitTemplate>
    {
        public BusinessUnitTemplateRepository(IDataRepository dataRepository) : base(dataRepository) { }

        public virtual IEnumerable GetFiltered(BusinessUnitType type, NameValueCollection filter)
        {
            // The type splits account templates from team templates; both are stored in the same
            // BusinessUnitTemplate rows.
            return DataRepository.Find(new FilteredHqlQuery(filter, "from BusinessUnitTemplate t where t.Deleted = false and t.BusinessUnitType = :type order by t.Name", "type", type));
        }

        public virtual IEnumerable GetDeletedAndFiltered(BusinessUnitType type, NameValueCollection filter)
        {
            return DataRepository.Find(new FilteredHqlQuery(filter, "from BusinessUnitTemplate t where t.Deleted = true and t.BusinessUnitType = :type order by t.Name", "type", type));
        }
    }
}
