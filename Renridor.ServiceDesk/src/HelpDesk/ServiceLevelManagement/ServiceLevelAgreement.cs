/*
 * Links one service and one service level to a set of business units. The repository finds
 * agreements by filter, either among deleted ones or among the others.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement
{
    /// <summary>
    /// Agrees a service at a service level with the business units (accounts) it names.
    /// </summary>
    [Component]
    public class ServiceLevelAgreement : EntityWithHistory
    {
        /// <summary>
        /// Starts empty; AddBusinessUnit appends without checking for duplicates, so the same unit
        /// can be listed twice.
        /// </summary>
        private ICollection<BusinessUnit> _businessUnits = new List<BusinessUnit>();

        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
        public virtual Service Service { get; set; }
        public virtual ServiceLevel ServiceLevel { get; set; }

        public virtual ICollection<BusinessUnit> BusinessUnits
        {
            get { return _businessUnits; }
        }

        public virtual void AddBusinessUnit(BusinessUnit businessUnit)
        {
            _businessUnits.Add(businessUnit);
        }
    }

    [Component]
    public class ServiceLevelAgreementRepository : FilteredRepository<ServiceLevelAgreement>
    {
        public ServiceLevelAgreementRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        /// <summary>
        /// Returns Find's result as it is; FindDeletedByFilter differs only in asking Find for
        /// deleted agreements.
        /// </summary>
        public virtual IEnumerable FindByFilter(NameValueCollection filter)
        {
            return Find(false, filter);
        }

        public virtual IEnumerable FindDeletedByFilter(NameValueCollection filter)
        {
            return Find(true, filter);
        }
    }
}
