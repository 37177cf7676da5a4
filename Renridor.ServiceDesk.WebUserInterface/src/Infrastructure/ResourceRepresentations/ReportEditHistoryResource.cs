/*
 * Exposes one recorded edit of a report as a web resource: the stored report data, a timestamp and
 * the user who made the edit. The URI constructor loads the entry by its ID variable. Initialise
 * also places the report labels, as JSON text, in SSLabels.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk.Documents;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.HelpDesk.Reports;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class ReportEditHistoryResource : ResourceRepresentation<ReportEditHistoryResource>, IResourceLabels
	{
		public readonly Property<string> Data = new Property<string>();
        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();
        public readonly Property<UserResourceFragment> CreatedBy = new Property<UserResourceFragment>();
        
		public ReportEditHistoryResource() : base()
		{
			IEntityFactory factory = IoC.Container.Resolve<IEntityFactory>();
			Initialise( factory.CreateEntity<ReportHistoryEntry>() );
		}
		
		public ReportEditHistoryResource( ReportEditHistoryIDResourceURI resourceURI ) : base(resourceURI)
		{
            ReportHistoryEntryRepository repository = IoC.Container.Resolve<ReportHistoryEntryRepository>();
            long id = resourceURI.GetLongUriVariableValue("ID");
            Initialise((ReportHistoryEntry)repository.GetByID(id));			
		}

        public string SSLabels { get; set; }
        protected void Initialise(ReportHistoryEntry entity)
		{
            // The labels are set on every Initialise call, including for a blank entry made by the
            // factory.
            SSLabels = LanguageLabelsContainer.GetJsonText(typeof(ReportLabels));

            ID.Value = entity.ID;
            // The resource's CreatedOn holds the entry's ModifiedOn value.
            CreatedOn.Value = entity.ModifiedOn;

            // The author comes from HistoryEntryCreatedBy and is always shown as a user fragment,
            // with no contact or deleted-URI variant. With no author, an empty fragment keeps
            // CreatedBy non-null.
            if (entity.HistoryEntryCreatedBy != null)
            {
                CreatedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.HistoryEntryCreatedBy.ID));
            }
            else
            {
                CreatedBy.Value = new UserResourceFragment();
            }

            // The report data is passed through without HTML encoding.
            Data.Value = entity.Data.Data;
		}
	}
}
