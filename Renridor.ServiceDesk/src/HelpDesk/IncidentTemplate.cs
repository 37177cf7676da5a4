/*
 * Stores named incident data as templates and turns one into a new incident on request, with a
 * repository that lists templates by filter and by deleted state.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// Named incident data that new incidents start from.
    /// </summary>
    [Component]
    public class IncidentTemplate : EntityWithHistory
    {
        public IncidentTemplate()
        {
            Data = new IncidentData();
        }

        public virtual string Name { get; set; }
        public virtual IncidentData Data { get; protected set; }

        public virtual Incident ConstructEntity()
        {
            // The incident comes from the container's entity factory, gets a copy of the
            // template's values through CopyFrom, and gets a link back to the template; nothing
            // here saves it.
            Incident incident = IoC.Container.Resolve<IEntityFactory>().CreateEntity<Incident>();
            incident.Data.CopyFrom(Data);
            incident.IncidentTemplate = this;
            return incident;
        }
    }

    [Component]
    public class IncidentTemplateRepository : FilteredRepository<IncidentTemplate>
    {
        public IncidentTemplateRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        public virtual IList GetByFilter(NameValueCollection filter)
        {
            // ToList materialises the Find result; GetByFilter lists templates that are not
            // deleted and GetDeletedByFilter lists the deleted ones.
            return ToList(Find(false, filter));
        }

        public virtual IList GetDeletedByFilter(NameValueCollection filter)
        {
            return ToList(Find(true, filter));
        }
    }

    public class IncidentTemplateValidationLabels : LanguageLabelsContainer
    {
        public static readonly ILabel IncidentTemplateIsUsed = Label("The incident template is used by an e-mail account and cannot be deleted.").WithGuid("{A3D95E27-61C4-4B8F-9E0A-52F7C1B8D601}");
    }
}
