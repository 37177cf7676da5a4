/*
 * Maps an Incident entity to and from its web resource form. Initialise reads the entity and fills
 * each property. A related record becomes a resource addressed by its ID, using the "deleted" URI
 * variant when that record is flagged deleted, or an empty resource when it is missing. CopyTo
 * goes the other way: it copies the text fields, then looks up service, categories, closure
 * classification, origin and attachments through repositories resolved from the IoC container,
 * replacing what the entity held. Both methods call the base fragment first, and status and
 * priority come from the base's properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Environment;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	/// <summary>
	/// Each typed constructor passes its URI straight to the base fragment. The parameterless one
	/// does no work beyond the field initialisers, so every property starts empty.
	/// </summary>
	public class IncidentResource : IncidentResourceFragment
	{
		public readonly Property<string> Resolution = new Property<string>();
		public readonly Property<string> Description = new Property<string>();
		public readonly Property<AttachmentResource[]> Attachments = new Property<AttachmentResource[]>();
		public readonly Property<ServiceResource> Service = new Property<ServiceResource>();
		public readonly Property<ServiceLevelResource> ServiceLevel = new Property<ServiceLevelResource>();
		public readonly Property<ServiceLevelAgreementResource> ServiceLevelAgreement = new Property<ServiceLevelAgreementResource>();
		public readonly Property<OriginResource> Origin = new Property<OriginResource>();
		public readonly Property<ClosureClassificationResource> ClosureClassification = new Property<ClosureClassificationResource>();
		public readonly Property<IncidentConversationHistory> Conversation = new Property<IncidentConversationHistory>();
		public readonly Property<CategoryResource[]> Categories = new Property<CategoryResource[]>();
		public readonly Property<WorkOrderResource[]> WorkOrders = new Property<WorkOrderResource[]>();

		/// <summary>
		/// Both history links are set only for an incident that is not new. HistoryURI is the same
		/// address with "/api" put in front of the history path.
		/// </summary>
		public readonly Property<string> HistoryURL = new Property<string>();
		public readonly Property<string> HistoryURI = new Property<string>();

		public readonly Property<String> Note = new Property<string>();

		public IncidentResource()
		{ }

		public IncidentResource(IncidentIDTeamTeamIDDeletedResourceURI resourceURI)
			: base(resourceURI)
		{ }

		public IncidentResource(IncidentIDAccountAccountIDDeletedResourceURI resourceURI)
            : base(resourceURI)
		{}

		public IncidentResource(IncidentIDAccountAccountIDResourceURI resourceURI)
			: base(resourceURI)
		{ }

		public IncidentResource(IncidentIDTeamTeamIDResourceURI resourceURI)
			: base(resourceURI)
		{}

		public IncidentResource(IncidentByIdDeletedResourceURI resourceURI)
			: base(resourceURI)
		{ }

		public IncidentResource(IncidentByIdResourceURI resourceURI)
			: base(resourceURI)
		{ }

		public IncidentResource(IncidentFromTemplateByIdResourceURI resourceURI)
			: base(resourceURI)
		{ }

		public override void CopyTo(Incident entity)
		{
			// The base copies its own fields first; the steps below then overwrite or add to the
			// entity's data.
			base.CopyTo(entity);
			entity.Data.Description = Description.Value;
			entity.Data.Resolution = Resolution.Value;
			entity.Data.Note = WebUtility.HtmlDecode(Note.Value);

			// A null or empty description or resolution is stored as a single space, so the entity
			// never holds an empty value for either.
			if (String.IsNullOrEmpty(entity.Data.Description))
			{
				entity.Data.Description = " ";
			}

			if (String.IsNullOrEmpty(entity.Data.Resolution))
			{
				entity.Data.Resolution = " ";
			}

			var serviceRepository = IoC.Container.Resolve<Renridor.ServiceDesk.HelpDesk.ServiceLevelManagement.ServiceRepository>();

			var categoryRepository = IoC.Container.Resolve<CategoryRepository>();
			var closureClassificationRepository = IoC.Container.Resolve<ClosureClassificationRepository>();
			var originRepository = IoC.Container.Resolve<OriginRepository>();
			var attachmentRepository = IoC.Container.Resolve<AttachmentRepository>();
			// A missing service resource, a null ID and ID 0 all mean "no service" and clear it.
			// For example, a resource with ID 0 sets Service to null rather than looking up ID 0.
			// Closure classification and origin below follow the same rule.
			if (Service.Value != null && Service.Value.ID.Value != null && Service.Value.ID.Value != 0)
				entity.Data.Service = serviceRepository.GetByID((long)Service.Value.ID.Value);
			else
				entity.Data.Service = null;
			

			// The categories are cleared whether or not a list was sent. A null list leaves the
			// incident with none; otherwise each category is looked up by its ID and added. These
			// IDs are cast without the null or zero check used for the single references.
			if (Categories.Value != null)
			{
				entity.Data.ClearCategories();
				foreach (var categoryResource in Categories.Value)
				{
					entity.Data.AddCategory(categoryRepository.GetByID((long)categoryResource.ID.Value));
				}
			}
			else
			{
				entity.Data.ClearCategories();
			}


			if (ClosureClassification.Value != null && ClosureClassification.Value.ID.Value != null && ClosureClassification.Value.ID.Value != 0)
				entity.Data.ClosureClassification = closureClassificationRepository.GetByID((long)ClosureClassification.Value.ID.Value);
			else
				entity.Data.ClosureClassification = null;

			if (Origin.Value != null && Origin.Value.ID.Value != null && Origin.Value.ID.Value != 0)
				entity.Data.Origin = originRepository.GetByID((long)Origin.Value.ID.Value);
			else
				entity.Data.Origin = null;


			// Attachments are rebuilt from scratch, so any attachment missing from the resource is
			// dropped from the entity. Null entries are skipped.
			entity.Data.Attachments.Clear();
			if (Attachments.Value != null)
			{
				foreach (var attachmentResource in Attachments.Value)
				{
					if (attachmentResource != null)
					{
						// The GUID string goes through the Guid constructor, which throws on null
						// or badly formatted text. Each attachment added also stamps ModifiedOn
						// with the current time, even if it was already attached.
						entity.Data.AddAttachment(attachmentRepository.GetByGuid(new Guid(attachmentResource.GUID.Value)));
						var dateTimeProvider = IoC.Container.Resolve<IDateTimeProvider>();
						entity.ModifiedOn = dateTimeProvider.CurrentTime;
					}
				}
			}

			// Status and Priority must be present with IDs. Their numbers are cast directly to the
			// enum values.
			entity.Data.Status = (Status)Status.Value.ID.Value;
			entity.Data.Priority = (Priority)Priority.Value.ID.Value;
		}

		protected override void Initialise(Incident entity)
		{
			// The base initialises first, then description and resolution are copied only for a
			// new entity. An existing entity gets history links instead.
			base.Initialise(entity);

			if (entity.IsNew)
			{
				Description.Value = entity.Data.Description;
				Resolution.Value = entity.Data.Resolution;
			}
			else
			{
				var historyResourceURI = new IncidentHistoriesResourceURI();

				var deleted = string.Empty;
				if (entity.Deleted)
				{
					deleted = "/deleted";
				}

				// For incident 42 flagged deleted, this gives the history URL followed by
				// "/deleted?incident.id=42". For an incident that is not deleted, the "/deleted"
				// part is absent.
				HistoryURL.Value = UrlHelper.GetUrl(historyResourceURI.Uri) + deleted + "?incident.id=" + entity.ID;
				HistoryURI.Value = UrlHelper.GetUrl("/api" + historyResourceURI.Uri) + deleted + "?incident.id=" + entity.ID;
			}

			var identityContext = IoC.Container.Resolve<IdentityContext>();
			// The note is HTML-encoded on the way out, and CopyTo decodes it on the way in.
			Note.Value = HtmlTagConverter.HtmlEncode(entity.Data.Note);
			

			// The service, closure classification, origin and service level agreement all follow
			// one pattern: an empty resource when absent, a deleted-URI resource when flagged
			// deleted, and otherwise the normal by-ID resource.
			if (entity.Data.Service != null)
			{
				if (entity.Data.Service.Deleted)
				{
					Service.Value = new ServiceResource(new ServiceByIdDeletedResourceURI(entity.Data.Service.ID));
				}
				else
				{
					Service.Value = new ServiceResource(new ServiceByIdResourceURI(entity.Data.Service.ID));
				}
			}
			else
			{
				Service.Value = new ServiceResource();
			}

			// Categories get the deleted or normal URI per item. An incident without categories
			// yields an empty array, not null.
			var cats = new List<CategoryResource>();
			foreach (var category in entity.Data.Categories)
			{
				if (category.Deleted)
				{
					cats.Add(new CategoryResource(new CategoryByIdDeletedResourceURI(category.ID)));
				}
				else
				{
					cats.Add(new CategoryResource(new CategoryByIdResourceURI(category.ID)));
				}
			}

			Categories.Value = cats.ToArray();
			
			if (entity.Data.ClosureClassification != null)
			{
				if (entity.Data.ClosureClassification.Deleted)
				{
					ClosureClassification.Value = new ClosureClassificationResource(new ClosureClassificationByIdDeletedResourceURI(entity.Data.ClosureClassification.ID));
				}
				else
				{
					ClosureClassification.Value = new ClosureClassificationResource(new ClosureClassificationByIdResourceURI(entity.Data.ClosureClassification.ID));
				}
			}
			else
			{
				ClosureClassification.Value = new ClosureClassificationResource();
			}

			if (entity.Data.Origin != null)
			{
				if (entity.Data.Origin.Deleted)
				{
					Origin.Value = new OriginResource(new OriginByIdDeletedResourceURI(entity.Data.Origin.ID));
				}
				else
				{
					Origin.Value = new OriginResource(new OriginByIdResourceURI(entity.Data.Origin.ID));
				}
			}
			else
			{
				Origin.Value = new OriginResource();
			}
			

			// Without a stored conversation, the history is built from the incident itself;
			// otherwise it is built from the stored conversation.
			if (entity.Data.Conversation == null)
			{
				Conversation.Value = IncidentConversationHistory.CreateFrom(entity);
			}
			else
			{
				Conversation.Value = IncidentConversationHistory.CreateFrom(entity.Data.Conversation);
			}

			// In each item's description and resolution, image sources that begin with the
			// embedded-attachment schema are rewritten to the web attachment URL. Only text
			// directly after src=" is replaced.
			foreach (var item in Conversation.Value.Items)
			{
				if (item.Description != null)
				{
					item.Description =
						item.Description.Replace("src=\"" + EmailConversionHelper.EmbeddedAttachmentUrlSchema,
						                         "src=\"" + AttachmentResource.GetEmbeddedAttachmentsUrl());
				}
				if (item.Resolution != null)
				{
					item.Resolution =
						item.Resolution.Replace("src=\"" + EmailConversionHelper.EmbeddedAttachmentUrlSchema,
												 "src=\"" + AttachmentResource.GetEmbeddedAttachmentsUrl());
				}
			}

			if (entity.Data.ServiceLevelAgreement != null)
			{
				if (entity.Data.ServiceLevelAgreement.Deleted)
				{
					ServiceLevelAgreement.Value = new ServiceLevelAgreementResource(new ServiceLevelAgreementByIdDeletedResourceURI(entity.Data.ServiceLevelAgreement.ID));
				}
				else
				{
					ServiceLevelAgreement.Value = new ServiceLevelAgreementResource(new ServiceLevelAgreementByIdResourceURI(entity.Data.ServiceLevelAgreement.ID));
				}
			}
			else
			{
				ServiceLevelAgreement.Value = new ServiceLevelAgreementResource();
			}

			// A new incident has no service level yet: it gets an empty resource, as a missing
			// agreement does.
			if (entity.Data.ServiceLevel == null)
			{
				ServiceLevel.Value = new ServiceLevelResource();
			}
			else if (entity.Data.ServiceLevel.Deleted)
			{
				ServiceLevel.Value = new ServiceLevelResource(new ServiceLevelByIdDeletedResourceURI(entity.Data.ServiceLevel.ID));
			}
			else
			{
				ServiceLevel.Value = new ServiceLevelResource(new ServiceLevelByIdResourceURI(entity.Data.ServiceLevel.ID));
			}

			var attachments = new List<AttachmentResource>();
			// Attachments are always addressed by their GUID string and have no deleted variant.
			foreach (var attachment in entity.Data.Attachments)
			{
				attachments.Add(new AttachmentResource(new AttachmentGUIDResourceURI(attachment.GUID.ToString())));
			}

			Attachments.Value = attachments.ToArray();

			var workOrders = new List<WorkOrderResource>();
			// Work orders are looked up only for a saved incident, so a new incident always gets
			// an empty array. Each work order found gets the deleted or normal URI.
			if (!entity.IsNew)
			{
				var workOrderRepository = IoC.Container.Resolve<WorkOrderRepository>();
				foreach (WorkOrder workOrder in workOrderRepository.FindWorkOrdersByIncident(entity))
				{
					if (workOrder.Deleted)
					{
						workOrders.Add(new WorkOrderResource(new WorkOrderByIdDeletedResourceURI(workOrder.ID)));
					}
					else
					{
						workOrders.Add(new WorkOrderResource(new WorkOrderByIdResourceURI(workOrder.ID)));
					}
				}
			}

			WorkOrders.Value = workOrders.ToArray();

		}
	}
}
