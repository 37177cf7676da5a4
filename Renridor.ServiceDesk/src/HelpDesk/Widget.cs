using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// A widget of the instance: the HTML its placeholder shows on a page.
    /// </summary>
    [Component]
    public class Widget : EntityBase
    {
        public virtual string PlaceHolderValue { get; set; }
    }

    [Component]
    public class WidgetRepository : RepositoryBase<Widget>
    {
        public WidgetRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }
    }
}
