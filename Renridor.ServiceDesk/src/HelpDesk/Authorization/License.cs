using System;
using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Environment;

namespace Renridor.ServiceDesk.HelpDesk.Authorization
{
    /// <summary>
    /// A stored licence key and the users it names. Its terms are read from the key through
    /// LicenseKeyFormatProvider each time they are asked for.
    /// </summary>
    [Component]
    public class License : EntityBase
    {
        private ICollection<User> _namedUsers = new List<User>();
        private LicenseData _data;

        public License()
        {
            InstalledOn = IoC.Container.Resolve<IDateTimeProvider>().CurrentTime;
        }

        public virtual string LicenseKey { get; set; }
        public virtual DateTime InstalledOn { get; set; }

        public virtual ICollection<User> NamedUsers
        {
            get { return _namedUsers; }
        }

        public virtual LicenseData Data
        {
            get
            {
                if (_data == null)
                {
                    _data = LicenseData.FromXml(IoC.Container.Resolve<LicenseKeyFormatProvider>().GetLicenseKeyXmlData(LicenseKey));
                }
                return _data;
            }
        }

        /// <summary>
        /// The licence a help desk without keys runs under: a trial that names nobody.
        /// </summary>
        public static License CreateDefault()
        {
            License license = new License();
            license._data = new LicenseData { TrialVersion = true };
            return license;
        }
    }

    [Component]
    public class LicenseRepository : RepositoryBase<License>
    {
        public LicenseRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        public virtual License GetByKey(string key)
        {
            return (License)DataRepository.FindUniqueResult(new HqlQuery("from License l where l.LicenseKey = :key", "key", key));
        }

        /// <summary>
        /// The stored licences, or the default trial licence when none is stored.
        /// </summary>
        public virtual IEnumerable<License> GetAllOrDefault()
        {
            List<License> licenses = new List<License>();
            foreach (License license in GetAll())
            {
                licenses.Add(license);
            }
            if (licenses.Count == 0)
            {
                licenses.Add(License.CreateDefault());
            }
            return licenses;
        }
    }
}
