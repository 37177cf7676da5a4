/*
 * Stores named string values per user. GetByNameAndUser looks one up through an HQL query on name
 * and user, and Add hands a new preference to the data repository.
 */
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// A value a user keeps under a name, such as the last address of a desktop.
    /// </summary>
    [Component]
    public class UserPreference : EntityBase
    {
        public virtual string Name { get; set; }
        public virtual string Value { get; set; }
        public virtual User User { get; set; }
    }

    [Component]
    public class UserPreferenceRepository : RepositoryBase<UserPreference>
    {
        public UserPreferenceRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        public virtual UserPreference GetByNameAndUser(string name, User user)
        {
            // Takes the first row, or null when the user has no preference of that name; the query
            // has no ordering, so with duplicate names any one of them may come back.
            return DataRepository.Find(new HqlQuery("from UserPreference p where p.Name = :name and p.User = :user", "name", name, "user", user)).Cast<UserPreference>().FirstOrDefault();
        }

        public virtual void Add(UserPreference userPreference)
        {
            // Adds without looking for an existing preference of the same name and user.
            DataRepository.Add(userPreference);
        }
    }
}
