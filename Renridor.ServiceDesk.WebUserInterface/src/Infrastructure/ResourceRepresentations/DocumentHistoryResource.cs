/*
 * Builds a read-only web representation of one document history entry, either from a blank entity
 * made by the factory or from the stored entry that a resource URI names. Both constructors end in
 * Initialise. Initialise copies the entry's scalar data and HTML-encodes the title and the
 * parent's title. It also turns categories, attachments and the creating and modifying people into
 * nested resources, each built from its own URI. Deleted categories and people get the
 * deleted-variant URI types.
 */
using System;
using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.HelpDesk.Documents;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class DocumentHistoryResource : ResourceRepresentation<DocumentHistoryResource>
	{
	    public readonly Property<string> Title = new Property<string>();
	    public readonly Property<string> Namespace = new Property<string>();
	    public readonly Property<string> Body = new Property<string>();
        public readonly Property<CategoryResource[]> Categories = new Property<CategoryResource[]>();
        public readonly Property<long> StatusID = new Property<long>();
        public readonly Property<AttachmentResource[]> Attachments = new Property<AttachmentResource[]>();
        public readonly Property<PersonResourceFragment> CreatedBy = new Property<PersonResourceFragment>();
        public readonly Property<PersonResourceFragment> ModifiedBy = new Property<PersonResourceFragment>();
        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();
        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();

		public DocumentHistoryResource() : base()
		{
			// A newly created entity supplies the values here, so every property is filled from
			// the entity's defaults rather than left unset.
			IEntityFactory factory = IoC.Container.Resolve<IEntityFactory>();
			Initialise( factory.CreateEntity<DocumentHistoryEntry>() );			
		}
		
		public DocumentHistoryResource( DocumentHistoryNamespaceNameDocumentNameIDResourceURI resourceURI ) : base ( resourceURI )
		{
			DocumentHistoryEntryRepository repository = IoC.Container.Resolve<DocumentHistoryEntryRepository>();
			long namespaceID = resourceURI.GetLongUriVariableValue( "NamespaceID" );
			long documentID = resourceURI.GetLongUriVariableValue( "DocumentID" );
			long iD = resourceURI.GetLongUriVariableValue( "ID" );
			// The entry is loaded by the URI's ID variable and cast to DocumentHistoryEntry, so
			// GetByID must return that type for this ID.
			Initialise( (DocumentHistoryEntry)repository.GetByID( iD ) );			
		}

		protected void Initialise( DocumentHistoryEntry entity )
		{
			ID.Value = entity.ID;
			// Title and the parent's title are HTML-encoded, while Body is copied as stored.
			Title.Value = HtmlTagConverter.HtmlEncode(entity.Data.Title);
			Body.Value = entity.Data.Body;
			// An entry with no parent leaves Namespace unset, and one with no status leaves
			// StatusID unset.
			if (entity.Data.Parent != null)
			{
				Namespace.Value = HtmlTagConverter.HtmlEncode(entity.Data.Parent.Data.Title);
			}

			if (null != entity.Data.Status)
			{
				StatusID.Value = entity.Data.Status.ID;
			}

			var categories = new List<CategoryResource>();
			// Each category becomes a nested resource built from a URI, and its Deleted flag picks
			// CategoryByIdDeletedResourceURI over CategoryByIdResourceURI. An entry with no
			// categories yields an empty array, not null.
			foreach (var category in entity.Data.Categories)
			{
				if (category.Deleted)
					categories.Add(new CategoryResource(new CategoryByIdDeletedResourceURI(category.ID)));
				else
					categories.Add(new CategoryResource(new CategoryByIdResourceURI(category.ID)));
			}
			Categories.Value = categories.ToArray();

			// Attachments
			var tmp = new List<AttachmentResource>();
			foreach ( var attachment in entity.Data.Attachments )
			{
				// Attachments are addressed by their GUID as a string rather than by a numeric ID.
				tmp.Add( new AttachmentResource( new AttachmentGUIDResourceURI( attachment.GUID.ToString() ) ) );
			}
			Attachments.Value = tmp.ToArray();

            // Modified and Created info
			ModifiedOn.Value = entity.ModifiedOn;
			CreatedOn.Value = entity.CreatedOn;

        	// The creator is resolved in two steps. Deleted picks the normal or deleted URI, then
        	// IsAccountUser picks a contact fragment over a user fragment. For example, a deleted
        	// account user becomes a ContactResourceFragment on a ContactByIdDeletedResourceURI. A
        	// missing creator gives an empty PersonResourceFragment, so CreatedBy is never null.
        	if (entity.CreatedBy == null) 
        	{
				CreatedBy.Value = new PersonResourceFragment();
        	}
			else
			{
				if (entity.CreatedBy.Deleted)
				{
					if (entity.CreatedBy.IsAccountUser)
						CreatedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.CreatedBy.ID));
					else
						CreatedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.CreatedBy.ID));
				}
				else
				{
					if (entity.CreatedBy.IsAccountUser)
						CreatedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.CreatedBy.ID));
					else
						CreatedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.CreatedBy.ID));
				}
			}

			// The same four-way choice and null fallback as for the creator, applied to the last
			// modifier.
			if( entity.ModifiedBy == null ) 
        	{
				ModifiedBy.Value = new PersonResourceFragment();
        	}
			else
			{
				if (entity.ModifiedBy.Deleted)
				{
					if (entity.ModifiedBy.IsAccountUser)
						ModifiedBy.Value = new ContactResourceFragment(new ContactByIdDeletedResourceURI(entity.ModifiedBy.ID));
					else
						ModifiedBy.Value = new UserResourceFragment(new UserByIdDeletedResourceURI(entity.ModifiedBy.ID));
				}
				else
				{
					if (entity.ModifiedBy.IsAccountUser)
						ModifiedBy.Value = new ContactResourceFragment(new ContactByIdResourceURI(entity.ModifiedBy.ID));
					else
						ModifiedBy.Value = new UserResourceFragment(new UserByIdResourceURI(entity.ModifiedBy.ID));
				}
			}
		}
	}
}
