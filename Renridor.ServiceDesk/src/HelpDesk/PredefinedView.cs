using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.HelpDesk
{
    public enum ViewVisibility
    {
        Personal,
        Public
    }

    /// <summary>
    /// A saved filter: the address (path and query) of a list, under a name, for its owner or
    /// for everyone.
    /// </summary>
    [Component]
    public class PredefinedView : EntityWithHistory
    {
        public virtual string Name { get; set; }
        public virtual string Value { get; set; }
        public virtual ViewVisibility Visibility { get; set; }
    }

    [Component]
    public class PredefinedViewRepository : FilteredRepository<PredefinedView>
    {
        public PredefinedViewRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        protected override string OrderBy
        {
            get { return "e.ID"; }
        }

        public virtual IEnumerable<PredefinedView> FindByFilterSortedByID(NameValueCollection filter)
        {
            return Find(false, filter).Cast<PredefinedView>();
        }

        /// <summary>
        /// The view if the user owns it, else null.
        /// </summary>
        public virtual PredefinedView GetByIDAndUser(long id, User user)
        {
            return DataRepository.Find(new HqlQuery("from PredefinedView v where v.ID = :id and v.CreatedBy = :user", "id", id, "user", user)).Cast<PredefinedView>().FirstOrDefault();
        }

        public virtual IEnumerable<PredefinedView> GetByUser(long userId)
        {
            return DataRepository.Find(new HqlQuery("from PredefinedView v where v.Deleted = false and v.CreatedBy.ID = :user order by v.ID", "user", userId)).Cast<PredefinedView>();
        }

        /// <summary>
        /// The user's own and the public views of the list at the requested URI (the view's path
        /// without its query).
        /// </summary>
        public virtual List<PredefinedView> GetByUserOrPublic(User user, string uriTemplate, string requestedUri)
        {
            return DataRepository.Find(new HqlQuery("from PredefinedView v where v.Deleted = false and (v.CreatedBy = :user or v.Visibility = :public) order by v.ID", "user", user, "public", ViewVisibility.Public))
                .Cast<PredefinedView>()
                .Where(v => v.Value != null && string.Equals(v.Value.Split('?')[0].TrimEnd('/'), requestedUri.Split('?')[0].TrimEnd('/'), StringComparison.OrdinalIgnoreCase))
                .ToList();
        }
    }
}
