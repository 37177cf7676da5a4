/*
 * Represents an incident as the contact side of the web UI sees it, mapping between an Incident
 * entity and the text, status, attachment and conversation properties sent to the client. Each
 * constructor picks the Incident from its URI kind: a new factory entity, a stored incident by ID,
 * or one built from a template. It then passes that incident to Initialise, which HTML-encodes the
 * text for output. CopyTo runs the other way on submission: it HTML-decodes the text back onto the
 * entity, rebuilds attachments from their IDs and fills the creator, contact and account from the
 * signed-in user. Constructors that compare a contact or account ID fill the properties only when
 * it matches the incident.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Environment;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;


namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{

    public class IncidentContactResource : ResourceRepresentation<IncidentContactResource>
    {

        public readonly Property<string> Title = new Property<string>();

        public readonly Property<ContactResourceFragment> Contact = new Property<ContactResourceFragment>();

        public readonly Property<StatusFragment> Status = new Property<StatusFragment>();

        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();

        public readonly Property<AttachmentResource[]> Attachments = new Property<AttachmentResource[]>();

        public readonly Property<string> Description = new Property<string>();

        public readonly Property<IncidentConversationHistory> Conversation = new Property<IncidentConversationHistory>();


        /// <summary>
        /// Resource for an incident not yet saved: the factory entity is new, so Initialise also
        /// exposes its Description.
        /// </summary>
        public IncidentContactResource()
            : base( new IncidentContactsResourceURI() )
        {
            var entityFactory = IoC.Container.Resolve<IEntityFactory>(); // resolve entity factory

            Incident entity = entityFactory.CreateEntity<Incident>(); // get new entity from factory

            Initialise( entity );
        }


        public IncidentContactResource( IncidentContactByIdResourceURI resourceURI )
            : base( resourceURI )
        {
            var incidentRepository = IoC.Container.Resolve<IncidentRepository>();

            Incident entity = incidentRepository.GetByID( resourceURI.GetLongUriVariableValue( "ID" ) );

            Initialise( entity ); // initialise static resource representation from entity
        }


        /// <summary>
        /// The MyID segment must equal the incident's contact ID. On a mismatch Initialise is
        /// skipped and every property keeps its default value.
        /// </summary>
        public IncidentContactResource( IncidentContactIdContactIpersonMyIdURI resourceURI )
            : base( resourceURI )
        {
            var incidentRepository = IoC.Container.Resolve<IncidentRepository>();

            Incident incident = incidentRepository.GetByID( resourceURI.GetLongUriVariableValue( "ID" ) );
            long contactId = resourceURI.GetLongUriVariableValue( "MyID" );
            if ( incident.Data.Contact.ID == contactId )
                Initialise( incident ); // initialise static resource representation from entity
        }


        public IncidentContactResource( IncidentContactByIdDeletedResourceURI resourceURI )
            : base( resourceURI )
        {
            var incidentRepository = IoC.Container.Resolve<IncidentRepository>();

            // Loads by ID alone, with no contact or account comparison.
            Initialise( incidentRepository.GetByID( resourceURI.GetLongUriVariableValue( "ID" ) ) ); // initialise static resource representation from entity
        }


        public IncidentContactResource( IncidentContactIDAccountAccountIDResourceURI resourceURI )
            : base( resourceURI )
        {
            var incidentRepository = IoC.Container.Resolve<IncidentRepository>();

            Incident incident = incidentRepository.GetByID( resourceURI.GetLongUriVariableValue( "ID" ) );
            // Same gate as the MyID constructor, but on the incident's account. A mismatched
            // AccountID yields a representation with no values filled.
            long accountId = resourceURI.GetLongUriVariableValue( "AccountID" );
            if ( incident.Data.Account.ID == accountId )
                Initialise( incident ); // initialise static resource representation from entity
        }


        public IncidentContactResource( IncidentContactIDAccountAccountIDDeletedResourceURI resourceURI )
            : base( resourceURI )
        {
            var incidentRepository = IoC.Container.Resolve<IncidentRepository>();

            Incident incident = incidentRepository.GetByID( resourceURI.GetLongUriVariableValue( "ID" ) );
            long accountId = resourceURI.GetLongUriVariableValue( "AccountID" );
            if ( incident.Data.Account.ID == accountId )
                Initialise( incident ); // initialise static resource representation from entity
        }


        /// <summary>
        /// Template path: Contact is set to the signed-in user first, and Initialise replaces it
        /// only if the constructed entity already has a contact.
        /// </summary>
        public IncidentContactResource( IncidentContactTemplateIDResourceURI resourceURI )
            : base( resourceURI )
        {
            var repository = IoC.Container.Resolve<IncidentTemplateRepository>();

            IncidentTemplate template = repository.GetByID( resourceURI.GetLongUriVariableValue( "ID" ) );

            var identityContext = IoC.Container.Resolve<IdentityContext>();

            var contact = new ContactResourceFragment( new ContactByIdResourceURI( identityContext.AuthenticatedUser.ID ) );

            // Replaces the field's Property object itself, which a constructor may do with a
            // readonly field.
            Contact = new Property<ContactResourceFragment>( contact );

            Initialise( template.ConstructEntity() );
        }


        public void CopyTo( Incident entity )
        {
            var idContext = IoC.Container.Resolve<IdentityContext>();

            // CreatedBy and ModifiedBy are both set to the current user on every call, whether the
            // entity is new or already stored.
            entity.CreatedBy = idContext.AuthenticatedUser;

            entity.ModifiedBy = idContext.AuthenticatedUser;

            entity.Data.InternalOrigin = IncidentInternalOrigin.WebForm;
            // Decoding reverses the HtmlEncode done in Initialise, so the text round-trips as the
            // user typed it.
            entity.Data.Title = WebUtility.HtmlDecode(Title.Value);

            entity.Data.Description = WebUtility.HtmlDecode(Description.Value);

            // rebuild attachments collection
            entity.Data.Attachments.Clear();
            // Because the Clear above always runs, a null Attachments array leaves the incident
            // with no attachments. ModifiedOn is refreshed only when an array was sent.
            var attRep = IoC.Container.Resolve<AttachmentRepository>();
            if ( Attachments.Value != null )
            {
                foreach ( AttachmentResource attRes in Attachments.Value )
                {
                    if ( attRes != null )
                    {
                        // Each posted attachment is looked up by its numeric ID, and null entries
                        // in the array are skipped.
                        entity.Data.AddAttachment( attRep.GetByID( attRes.ID.Value.Value ) );
                    }
                }
                var curTime = IoC.Container.Resolve<IDateTimeProvider>();
                entity.ModifiedOn = curTime.CurrentTime;
            }


            // Contact is filled only when unset, so an existing incident keeps its contact. Both
            // branches assign the authenticated user; the cast only picks the ContactUser-typed
            // reference when it applies.
            if ( entity.Data.Contact == null )
            {
                var contactUser = idContext.AuthenticatedUser as ContactUser;
                if ( contactUser != null )
                {
                    entity.Data.Contact = contactUser;
                }
                else
                    entity.Data.Contact = idContext.AuthenticatedUser;
            }

            // Account defaults to the first account the contact belongs to; for example, a contact
            // in two accounts gets bunits[0]. With no memberships, Account stays null.
            if ( entity.Data.Account == null )
            {
                var repo = IoC.Container.Resolve<BusinessUnitRepository>();
                var bunits = repo.GetAccountByMember( entity.Data.Contact.ID );
                if ( bunits.Count > 0 )
                    entity.Data.Account = bunits[ 0 ] as BusinessUnit;
            }
        }

        protected void Initialise( Incident entity )
        {
            ID.Value = entity.ID;
            // Text is HTML-encoded for output, and CopyTo decodes it on the way back.
            Title.Value =  HtmlTagConverter.HtmlEncode( entity.Data.Title );

            // Description is sent only for new incidents; for stored ones it stays unset.
            if ( entity.IsNew )
            {
                Description.Value = HtmlTagConverter.HtmlEncode( entity.Data.Description );
            }

            Status.Value = new StatusFragment( entity.Data.Status );

            ModifiedOn.Value = entity.ModifiedOn;

            // With no stored conversation the history is built from the entity itself; otherwise
            // it is built from the saved conversation.
            if ( entity.Data.Conversation == null )
            {
                Conversation.Value = IncidentConversationHistory.CreateFrom( entity );
            }
            else
            {
                Conversation.Value = IncidentConversationHistory.CreateFrom( entity.Data.Conversation );
            }

            // initialise collection
            var attachmentsUrisCollection = new List<AttachmentResource>();
            foreach ( Attachment attachment in entity.Data.Attachments )
            {
                // Attachments go out as GUID-based URIs, while CopyTo reads them back by numeric
                // ID.
                attachmentsUrisCollection.Add( new AttachmentResource( new AttachmentGUIDResourceURI( attachment.GUID.ToString() ) ) );
            }
            Attachments.Value = attachmentsUrisCollection.ToArray(); // get Attachments

            // Contact is overwritten only when the entity has one, which keeps any value set
            // earlier by the template constructor.
            if ( entity.Data.Contact != null )
            {
                Contact.Value = new ContactResourceFragment( new ContactByIdResourceURI( entity.Data.Contact.ID ) );
            }
        }
    }
}
