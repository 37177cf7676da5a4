using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk.Configuration
{
    /// <summary>
    /// A URL and shadow the help desk is reached under (a row of InstanceConfiguration, which the
    /// instance manager reads when it searches for instances).
    /// </summary>
    [Component]
    public class Instance : EntityBase
    {
        public virtual string Url { get; set; }

        public virtual string Shadow { get; set; }
    }

    [Component]
    public class InstanceRepository : RepositoryBase<Instance>
    {
        public InstanceRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        public virtual void Delete(Instance instance)
        {
            DataRepository.Delete(instance);
        }
    }
}
