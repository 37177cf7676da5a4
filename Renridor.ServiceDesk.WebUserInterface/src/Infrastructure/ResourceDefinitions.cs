/*
 * Declares one class per service-desk route template, each deriving from ResourceUriBase and
 * tagged with a ResourceDefinition attribute that carries the path and four flags. Templates
 * without brace placeholders get empty classes that have only the implicit parameterless
 * constructor. Templates with placeholders get two constructors: an empty one that makes no
 * binding call, and a typed one that hands every argument to the base class. A lone {ID} mostly
 * goes through UpdateIdParameter; every other set of values goes into a NameValueCollection passed
 * to UpdateAndBindURI, keyed by the brace names. Each typed constructor first chains to the empty
 * one, so the base constructor runs before any value is bound.
 */
using System.Collections.Specialized;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    /// <summary>
    /// The template has no placeholder, so there is nothing to bind and no constructor is declared;
    /// callers use the implicit parameterless one.
    /// </summary>
    [ResourceDefinition("/workorders/deleted", false, true, false, false)]
    public class WorkOrdersDeletedResourceURI : ResourceUriBase
    {
    }
	
    /// <summary>
    /// The only placeholder is {ID}, so the typed constructor hands the value to UpdateIdParameter
    /// instead of building a NameValueCollection itself.
    /// </summary>
    [ResourceDefinition("/workorder/{ID}", false, true, true, true)] 
    public class WorkOrderByIdResourceURI : ResourceUriBase
    {
         /// <summary>
         /// Declaring the typed constructor removes the implicit parameterless one, so this empty
         /// constructor keeps new WorkOrderByIdResourceURI() available; it makes no binding call.
         /// </summary>
         public WorkOrderByIdResourceURI() { }
         /// <summary>
         /// ": this()" runs the empty constructor, and with it the base constructor, before the ID
         /// is bound.
         /// </summary>
         public WorkOrderByIdResourceURI(long id) : this()
         {
             // The long is passed as is; any conversion to text happens inside UpdateIdParameter,
             // not in this class.
             UpdateIdParameter(id);
         }
    }
    
    /// <summary>
    /// Same path with /deleted appended, and the same flags except the last, which is false here.
    /// </summary>
    [ResourceDefinition("/workorder/{ID}/deleted", false, true, true, false)] 
    public class WorkOrderByIdDeletedResourceURI : ResourceUriBase
    {
         public WorkOrderByIdDeletedResourceURI() { }
         public WorkOrderByIdDeletedResourceURI(long id) : this()
         {
             UpdateIdParameter(id);
         }
    }
    
    /// <summary>
    /// Reuses the single-ID binding of the work-order route, so only the /template segment of the
    /// path separates the two; its first flag is true where that route's is false.
    /// </summary>
    [ResourceDefinition("/workorder/template/{ID}", true, true, false, false)] 
    public class WorkOrderFromTemplateByIdResourceURI : ResourceUriBase
    {
         public WorkOrderFromTemplateByIdResourceURI() { }
         public WorkOrderFromTemplateByIdResourceURI(long id) : this()
         {
             UpdateIdParameter(id);
         }
    }


    /// <summary>
    /// The lone {ID} sits in the work-order segment before /history and is bound through
    /// UpdateIdParameter like the other single-ID routes.
    /// </summary>
    [ResourceDefinition("/workorder/{ID}/history", false, true, false, false)] 
    public class WorkOrderHistoriesForWorkOrderResourceURI : ResourceUriBase
    {
        public WorkOrderHistoriesForWorkOrderResourceURI() { }
        public WorkOrderHistoriesForWorkOrderResourceURI(long id) : this()
        {
             UpdateIdParameter(id);
        }
    }
    
	
    /// <summary>
    /// The placeholder is named {TeamID}, not {ID}, so UpdateIdParameter is not used and the value
    /// is bound by name through a collection.
    /// </summary>
    [ResourceDefinition("/workorders/team/{TeamID}", false, true, false, false)] 
    public class WorkOrdersTeamTeamIDResourceURI : ResourceUriBase
    {
        public WorkOrdersTeamTeamIDResourceURI() { }
        public WorkOrdersTeamTeamIDResourceURI(long teamId) : this()
        {		
               // The key added below repeats the brace text of the template; teamId 42 produces a
               // single entry, TeamID = "42".
               NameValueCollection _params = new NameValueCollection();
               // long.ToString() uses the current culture's number format, which for an integer
               // affects only the minus sign, so positive IDs come out as plain digits.
               _params.Add("TeamID", teamId.ToString());
               // The whole collection goes over in one call, so every placeholder value has to be
               // added before this line.
               UpdateAndBindURI(_params);
        }
   }
	
    /// <summary>
    /// Mirrors the team route above with /deleted appended; the constructor binds the same single
    /// TeamID entry.
    /// </summary>
    [ResourceDefinition("/workorders/team/{TeamID}/deleted", false, true, false, false)] 
    public class WorkOrdersTeamTeamIDDeletedResourceURI : ResourceUriBase
    {
        public WorkOrdersTeamTeamIDDeletedResourceURI() { }
        public WorkOrdersTeamTeamIDDeletedResourceURI(long teamId) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("TeamID", teamId.ToString());
               UpdateAndBindURI(_params);
        }
   }


    /// <summary>
    /// Two placeholders, so both values travel in one collection; id 7 and teamId 3 give the
    /// entries ID = "7" and TeamID = "3".
    /// </summary>
    [ResourceDefinition("/workorder/{ID}/team/{TeamID}", false, true, true, true)] 
    public class WorkOrderIDTeamTeamIDResourceURI : ResourceUriBase
    {
        public WorkOrderIDTeamTeamIDResourceURI() { }
        /// <summary>
        /// Argument order matches the template: the value for {ID} first, then the value for
        /// {TeamID}.
        /// </summary>
        public WorkOrderIDTeamTeamIDResourceURI(long id, long teamId) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("ID", id.ToString());
               _params.Add("TeamID", teamId.ToString());
               UpdateAndBindURI(_params);
        }
   }
	
    /// <summary>
    /// Same two entries as the route above; the flags match it except the last, which is false.
    /// </summary>
    [ResourceDefinition("/workorder/{ID}/team/{TeamID}/deleted", false, true, true, false)] 
    public class WorkOrderIDTeamTeamIDDeletedResourceURI : ResourceUriBase
    {
        public WorkOrderIDTeamTeamIDDeletedResourceURI() { }
        public WorkOrderIDTeamTeamIDDeletedResourceURI(long id, long teamId) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("ID", id.ToString());
               _params.Add("TeamID", teamId.ToString());
               UpdateAndBindURI(_params);
        }
   }


    /// <summary>
    /// Collection route without placeholders, so no constructor is declared.
    /// </summary>
    [ResourceDefinition("/workordertemplates", false, true, false, false)]
    public class WorkOrderTemplatesResourceURI : ResourceUriBase
    {
    }


    [ResourceDefinition("/workordertemplates/deleted", false, true, false, false)]
    public class WorkOrderTemplatesDeletedResourceURI : ResourceUriBase
    {
    }
    
    /// <summary>
    /// Has no placeholder, unlike WorkOrderTemplateByIdResourceURI below, and its first flag is
    /// true where that class's is false.
    /// </summary>
    [ResourceDefinition("/workordertemplate", true, true, false, false)]
    public class WorkOrderTemplateResourceURI : ResourceUriBase
    {

    }

    [ResourceDefinition("/workordertemplate/{ID}", false, true, true, true)] 
    public class WorkOrderTemplateByIdResourceURI : ResourceUriBase
    {
         public WorkOrderTemplateByIdResourceURI() { }
         /// <summary>
         /// Binds {ID} through UpdateIdParameter, like the work-order ID route.
         /// </summary>
         public WorkOrderTemplateByIdResourceURI(long id) : this()
         {
             UpdateIdParameter(id);
         }
    }
    
    /// <summary>
    /// The /deleted variant keeps the same binding and the same flags except the last.
    /// </summary>
    [ResourceDefinition("/workordertemplate/{ID}/deleted", false, true, true, false)] 
    public class WorkOrderTemplateByIdDeletedResourceURI : ResourceUriBase
    {
         public WorkOrderTemplateByIdDeletedResourceURI() { }
         public WorkOrderTemplateByIdDeletedResourceURI(long id) : this()
         {
             UpdateIdParameter(id);
         }
    }


    /// <summary>
    /// Collection route without placeholders; nothing to bind.
    /// </summary>
    [ResourceDefinition("/workorderhistories", false, true, false, false)]
    public class WorkOrderHistoriesResourceURI : ResourceUriBase
    {
    }

    [ResourceDefinition("/workorderhistories/deleted", false, true, false, false)]
    public class WorkOrderHistoriesDeletedResourceURI : ResourceUriBase
    {
    }
	
    /// <summary>
    /// Same TeamID-by-name binding as the work-order team routes, under the histories prefix.
    /// </summary>
    [ResourceDefinition("/workorderhistories/team/{TeamID}", false, true, false, false)] 
    public class WorkOrderHistoriesTeamTeamIDResourceURI : ResourceUriBase
    {
        public WorkOrderHistoriesTeamTeamIDResourceURI() { }
        public WorkOrderHistoriesTeamTeamIDResourceURI(long teamId) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("TeamID", teamId.ToString());
               UpdateAndBindURI(_params);
        }
    }
    
    /// <summary>
    /// Identical binding to the route above; only the /deleted suffix and the class differ.
    /// </summary>
    [ResourceDefinition("/workorderhistories/team/{TeamID}/deleted", false, true, false, false)] 
    public class WorkOrderHistoriesTeamTeamIDDeletedResourceURI : ResourceUriBase
    {
        public WorkOrderHistoriesTeamTeamIDDeletedResourceURI() { }
        public WorkOrderHistoriesTeamTeamIDDeletedResourceURI(long teamId) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("TeamID", teamId.ToString());
               UpdateAndBindURI(_params);
        }
    }


    /// <summary>
    /// Single-ID history route; its third and fourth flags are false, unlike
    /// WorkOrderByIdResourceURI, and its /deleted variant below has the same four flags.
    /// </summary>
    [ResourceDefinition("/workorderhistory/{ID}", false, true, false, false)]
    public class WorkOrderHistoryByIDResourceURI : ResourceUriBase
    {
        public WorkOrderHistoryByIDResourceURI() { }
        public WorkOrderHistoryByIDResourceURI(long id) : this()
        {
             UpdateIdParameter(id);
        }
    }
        
    [ResourceDefinition("/workorderhistory/{ID}/deleted", false, true, false, false)]
    public class WorkOrderHistoryByIDDeletedResourceURI : ResourceUriBase
    {
        public WorkOrderHistoryByIDDeletedResourceURI() { }
        public WorkOrderHistoryByIDDeletedResourceURI(long id) : this()
        {
             UpdateIdParameter(id);
        }
    }
        
    /// <summary>
    /// ID and TeamID are both bound by name through one collection; the /deleted variant below has
    /// the same flags.
    /// </summary>
    [ResourceDefinition("/workorderhistory/{ID}/team/{TeamID}", false, true, false, false)] 
    public class WorkOrderHistoryIDTeamTeamIDResourceURI : ResourceUriBase
    {
        public WorkOrderHistoryIDTeamTeamIDResourceURI() { }
        /// <summary>
        /// Takes the ID first and the team ID second, in the same order as the template.
        /// </summary>
        public WorkOrderHistoryIDTeamTeamIDResourceURI(long id, long teamId) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("ID", id.ToString());
               _params.Add("TeamID", teamId.ToString());
               UpdateAndBindURI(_params);
        }
    }
	
    [ResourceDefinition("/workorderhistory/{ID}/team/{TeamID}/deleted", false, true, false, false)] 
    public class WorkOrderHistoryIDTeamTeamIDDeletedResourceURI : ResourceUriBase
    {
        public WorkOrderHistoryIDTeamTeamIDDeletedResourceURI() { }
        public WorkOrderHistoryIDTeamTeamIDDeletedResourceURI(long id, long teamId) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("ID", id.ToString());
               _params.Add("TeamID", teamId.ToString());
               UpdateAndBindURI(_params);
        }
    }

    /// <summary>
    /// Contact collection route without placeholders.
    /// </summary>
    [ResourceDefinition("/contacts", false, true, false, false)]
    public class ContactsResourceURI : ResourceUriBase
    {
    }


    [ResourceDefinition("/contacts/deleted", false, true, false, false)]
    public class ContactsDeletedResourceURI : ResourceUriBase
    {
    }
    
    
    /// <summary>
    /// Single-ID contact route bound through UpdateIdParameter.
    /// </summary>
    [ResourceDefinition("/contact/{ID}", false, true, true, true)] 
    public class ContactByIdResourceURI : ResourceUriBase
    {
         public ContactByIdResourceURI() { }
         public ContactByIdResourceURI(long id) : this()
         {
             UpdateIdParameter(id);
         }
    }
    
    /// <summary>
    /// Mixes a numeric ID with two string parameters: id goes through ToString, while viewID and
    /// myID are added as the caller gives them.
    /// </summary>
    [ResourceDefinition("/contact/{ID}/view/{ViewID}/iperson/{MyID}", false, true, true, false)] 
    public class ContactByIdViewByIdIPersonMyIDResourceURI : ResourceUriBase
    {
        public ContactByIdViewByIdIPersonMyIDResourceURI() { }
        /// <summary>
        /// Argument order follows the template: ID, then ViewID, then MyID.
        /// </summary>
        public ContactByIdViewByIdIPersonMyIDResourceURI(long id, string viewID, string myID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("ID", id.ToString());
               // This constructor neither checks nor converts the two strings, so null or empty
               // values reach UpdateAndBindURI unchanged.
               _params.Add("ViewID", viewID);
               _params.Add("MyID", myID);
               UpdateAndBindURI(_params);
        }
    }
    
    /// <summary>
    /// The /deleted variant binds {ID} the same way and has the same flags except the last.
    /// </summary>
    [ResourceDefinition("/contact/{ID}/deleted", false, true, true, false)] 
    public class ContactByIdDeletedResourceURI : ResourceUriBase
    {
         public ContactByIdDeletedResourceURI() { }
         public ContactByIdDeletedResourceURI(long id) : this()
         {
             UpdateIdParameter(id);
         }
    }
    
    /// <summary>
    /// Single ID under a /template segment; its first flag is true, unlike ContactByIdResourceURI.
    /// </summary>
    [ResourceDefinition("/contact/template/{ID}", true, true, false, false)] 
    public class ContactFromTemplateByIdResourceURI : ResourceUriBase
    {
         public ContactFromTemplateByIdResourceURI() { }
         public ContactFromTemplateByIdResourceURI(long id) : this()
         {
             UpdateIdParameter(id);
         }
    }
    
	
    /// <summary>
    /// Binds the single {AccountID} placeholder by name; accountID 9 gives AccountID = "9".
    /// </summary>
    [ResourceDefinition("/contacts/account/{AccountID}", false, true, false, false)] 
    public class ContactsAccountAccountIDResourceURI : ResourceUriBase
    {
        public ContactsAccountAccountIDResourceURI() { }
        public ContactsAccountAccountIDResourceURI(long accountID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("AccountID", accountID.ToString());
               UpdateAndBindURI(_params);
        }
   }
	
    /// <summary>
    /// Same AccountID binding with /deleted appended.
    /// </summary>
    [ResourceDefinition("/contacts/account/{AccountID}/deleted", false, true, false, false)] 
    public class ContactsAccountAccountIDDeletedResourceURI : ResourceUriBase
    {
        public ContactsAccountAccountIDDeletedResourceURI() { }
        public ContactsAccountAccountIDDeletedResourceURI(long accountID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("AccountID", accountID.ToString());
               UpdateAndBindURI(_params);
        }
   }


    /// <summary>
    /// The contact's placeholder is named {ContactID} rather than {ID}, so both values go through
    /// the collection, under ContactID and AccountID.
    /// </summary>
    [ResourceDefinition("/contact/{ContactID}/account/{AccountID}", false, true, true, true)] 
    public class ContactIDAccountAccountIDResourceURI : ResourceUriBase
    {
        public ContactIDAccountAccountIDResourceURI() { }
        /// <summary>
        /// Contact ID first, account ID second, matching the template.
        /// </summary>
        public ContactIDAccountAccountIDResourceURI(long contactID, long accountID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("ContactID", contactID.ToString());
               _params.Add("AccountID", accountID.ToString());
               UpdateAndBindURI(_params);
        }
   }
	
    /// <summary>
    /// Same two entries as the route above; the flags match it except the last.
    /// </summary>
    [ResourceDefinition("/contact/{ContactID}/account/{AccountID}/deleted", false, true, true, false)] 
    public class ContactIDAccountAccountIDDeletedResourceURI : ResourceUriBase
    {
        public ContactIDAccountAccountIDDeletedResourceURI() { }
        public ContactIDAccountAccountIDDeletedResourceURI(long contactID, long accountID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("ContactID", contactID.ToString());
               _params.Add("AccountID", accountID.ToString());
               UpdateAndBindURI(_params);
        }
   }

    /// <summary>
    /// No placeholder; the first flag is true, like the other bare singular routes such as
    /// /workordertemplate.
    /// </summary>
    [ResourceDefinition("/personpreference", true, true, false, false)]
    public class PersonpreferenceResourceURI : ResourceUriBase
    {

    }

    /// <summary>
    /// Although the only placeholder is {ID}, the constructor builds the collection itself instead
    /// of calling UpdateIdParameter; the entry's key is still ID.
    /// </summary>
    [ResourceDefinition("/personpreference/{ID}", false, true, true, true)] 
    public class PersonpreferenceIDResourceURI : ResourceUriBase
    {
        public PersonpreferenceIDResourceURI() { }
        public PersonpreferenceIDResourceURI(long id) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("ID", id.ToString());
               UpdateAndBindURI(_params);
        }
   }
	
    /// <summary>
    /// Both values are long here, whereas the contact view route takes MyID as a string.
    /// </summary>
    [ResourceDefinition("/personpreference/{ID}/iperson/{MyID}", false, true, true, false)] 
    public class PersonpreferenceIDIPersonMyIDResourceURI : ResourceUriBase
    {
        public PersonpreferenceIDIPersonMyIDResourceURI() { }
        public PersonpreferenceIDIPersonMyIDResourceURI(long id, long myID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("ID", id.ToString());
               _params.Add("MyID", myID.ToString());
               UpdateAndBindURI(_params);
        }
   }

    /// <summary>
    /// The only definition in this file whose second flag is false; every other one sets it to
    /// true.
    /// </summary>
    [ResourceDefinition("/personpreference/iperson/{MyID}", true, false, false, false)]
    public class PersonpreferenceIPersonMyIDResourceURI : ResourceUriBase
    {
        public PersonpreferenceIPersonMyIDResourceURI() { }
        /// <summary>
        /// Binds only MyID; myID 15 gives MyID = "15".
        /// </summary>
        public PersonpreferenceIPersonMyIDResourceURI(long myID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("MyID", myID.ToString());
               UpdateAndBindURI(_params);
        }

    }


    /// <summary>
    /// Collection route without placeholders.
    /// </summary>
    [ResourceDefinition("/personpreferences", false, true, false, false)]
    public class Personpreferences : ResourceUriBase
    {
    }


    
    
    /// <summary>
    /// Collection route without placeholders.
    /// </summary>
    [ResourceDefinition("/documenttemplates", false, true, false, false)]
    public class DocumentTemplatesResourceURI : ResourceUriBase
    {
    }


    [ResourceDefinition("/documenttemplates/deleted", false, true, false, false)]
    public class DocumentTemplatesDeletedResourceURI : ResourceUriBase
    {
    }

    
    /// <summary>
    /// No placeholder; first flag true, like the other bare singular routes.
    /// </summary>
    [ResourceDefinition("/documenttemplate", true, true, false, false)]
    public class DocumentTemplateResourceURI : ResourceUriBase
    {

    }

    /// <summary>
    /// Single-ID route bound through UpdateIdParameter.
    /// </summary>
    [ResourceDefinition("/documenttemplate/{ID}", false, true, true, true)] 
    public class DocumentTemplateByIdResourceURI : ResourceUriBase
    {
         public DocumentTemplateByIdResourceURI() { }
         public DocumentTemplateByIdResourceURI(long id) : this()
         {
             UpdateIdParameter(id);
         }
    }
    
    /// <summary>
    /// The /deleted variant, with the same flags except the last.
    /// </summary>
    [ResourceDefinition("/documenttemplate/{ID}/deleted", false, true, true, false)] 
    public class DocumentTemplateByIdDeletedResourceURI : ResourceUriBase
    {
         public DocumentTemplateByIdDeletedResourceURI() { }
         public DocumentTemplateByIdDeletedResourceURI(long id) : this()
         {
             UpdateIdParameter(id);
         }
    }


    /// <summary>
    /// Collection route without placeholders.
    /// </summary>
    [ResourceDefinition("/documents", false, true, false, false)]
    public class DocumentsResourceURI : ResourceUriBase
    {
    }


    [ResourceDefinition("/documents/deleted", false, true, false, false)]
    public class DocumentsDeletedResourceURI : ResourceUriBase
    {
    }

	
    /// <summary>
    /// Binds the one {NamespaceID} placeholder by name from a long.
    /// </summary>
    [ResourceDefinition("/documents/namespace/{NamespaceID}", false, true, false, false)] 
    public class DocumentsNamespaceNameResourceURI : ResourceUriBase
    {
        public DocumentsNamespaceNameResourceURI() { }
        public DocumentsNamespaceNameResourceURI(long namespaceID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("NamespaceID", namespaceID.ToString());
               UpdateAndBindURI(_params);
        }
    }
    
    /// <summary>
    /// Same NamespaceID binding with /deleted appended.
    /// </summary>
    [ResourceDefinition("/documents/namespace/{NamespaceID}/deleted", false, true, false, false)] 
    public class DocumentsNamespaceNameDeletedResourceURI : ResourceUriBase
    {
        public DocumentsNamespaceNameDeletedResourceURI() { }
        public DocumentsNamespaceNameDeletedResourceURI(long namespaceID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("NamespaceID", namespaceID.ToString());
               UpdateAndBindURI(_params);
        }
    }

    /// <summary>
    /// The singular /document prefix still carries only the {NamespaceID} placeholder, bound as in
    /// the plural route.
    /// </summary>
    [ResourceDefinition("/document/namespace/{NamespaceID}", false, true, false, false)] 
    public class DocumentNamespaceNameResourceURI : ResourceUriBase
    {
        public DocumentNamespaceNameResourceURI() { }
        public DocumentNamespaceNameResourceURI(long namespaceID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("NamespaceID", namespaceID.ToString());
               UpdateAndBindURI(_params);
        }
    }
    
    /// <summary>
    /// The template puts {DocumentID} before {NamespaceID}, but the constructor takes namespaceID
    /// first, so callers must pass the namespace ID as the first argument.
    /// </summary>
    [ResourceDefinition("/document/{DocumentID}/namespace/{NamespaceID}", false, true, false, true)]
    public class DocumentNamespaceNameDocumentNameResourceURI : ResourceUriBase
    {
        public DocumentNamespaceNameDocumentNameResourceURI() { }
        public DocumentNamespaceNameDocumentNameResourceURI(long namespaceID, long documentID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               // Entries are added in argument order, namespace first, which is the reverse of
               // their order in the template.
               _params.Add("NamespaceID", namespaceID.ToString());
               _params.Add("DocumentID", documentID.ToString());
               UpdateAndBindURI(_params);
        }
    }
    
    /// <summary>
    /// Unlike the other /deleted routes, whose flags differ from their base route only in the last
    /// one, this route has its third flag true while the non-deleted document route has it false.
    /// </summary>
    [ResourceDefinition("/document/{DocumentID}/namespace/{NamespaceID}/deleted", false, true, true, false)]
    public class DocumentNamespaceNameDocumentNameDeletedResourceURI : ResourceUriBase
    {
        public DocumentNamespaceNameDocumentNameDeletedResourceURI() { }
        /// <summary>
        /// Same reversed argument order as the route above: namespaceID first, then documentID.
        /// </summary>
        public DocumentNamespaceNameDocumentNameDeletedResourceURI(long namespaceID, long documentID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("NamespaceID", namespaceID.ToString());
               _params.Add("DocumentID", documentID.ToString());
               UpdateAndBindURI(_params);
        }
    }


    /// <summary>
    /// Three placeholders ordered ID, DocumentID, NamespaceID in the template, while the
    /// constructor takes namespaceID, documentID, id; for example (5, 12, 3) yields NamespaceID =
    /// "5", DocumentID = "12", ID = "3".
    /// </summary>
    [ResourceDefinition("/documenthistory/{ID}/document/{DocumentID}/namespace/{NamespaceID}", false, true, true, false)]
    public class DocumentHistoryNamespaceNameDocumentNameIDResourceURI : ResourceUriBase
    {
        public DocumentHistoryNamespaceNameDocumentNameIDResourceURI() { }
        public DocumentHistoryNamespaceNameDocumentNameIDResourceURI(long namespaceID, long documentID, long id) : this()
        {
               NameValueCollection _params = new NameValueCollection();
               _params.Add("NamespaceID", namespaceID.ToString());
               _params.Add("DocumentID", documentID.ToString());
               _params.Add("ID", id.ToString());
               UpdateAndBindURI(_params);

        }
    }
        
	
    /// <summary>
    /// Two placeholders; as with the other document routes, the constructor takes namespaceID
    /// before documentID.
    /// </summary>
    [ResourceDefinition("/documenthistories/document/{DocumentID}/namespace/{NamespaceID}", false, true, false, false)] 
    public class DocumentHistoriesNamespaceNameDocumentNameResourceURI : ResourceUriBase
    {
        public DocumentHistoriesNamespaceNameDocumentNameResourceURI() { }
        public DocumentHistoriesNamespaceNameDocumentNameResourceURI(long namespaceID, long documentID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("NamespaceID", namespaceID.ToString());
               _params.Add("DocumentID", documentID.ToString());
               UpdateAndBindURI(_params);
        }
   }

    /// <summary>
    /// No placeholder; first flag true.
    /// </summary>
    [ResourceDefinition("/namespace", true, true, false, false)]
    public class NamespaceResourceURI : ResourceUriBase
    {

    }

    /// <summary>
    /// Binds {NamespaceID} by name rather than through UpdateIdParameter, because the placeholder
    /// is not named ID.
    /// </summary>
    [ResourceDefinition("/namespace/{NamespaceID}", false, true, true, true)] 
    public class NamespaceNamespaceNameResourceURI : ResourceUriBase
    {
        public NamespaceNamespaceNameResourceURI() { }
        public NamespaceNamespaceNameResourceURI(long namespaceID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("NamespaceID", namespaceID.ToString());
               UpdateAndBindURI(_params);
        }
    }
    
    /// <summary>
    /// Same binding with /deleted appended and the flags of the route above except the last.
    /// </summary>
    [ResourceDefinition("/namespace/{NamespaceID}/deleted", false, true, true, false)] 
    public class NamespaceNamespaceNameDeletedResourceURI : ResourceUriBase
    {
         public NamespaceNamespaceNameDeletedResourceURI() { }
         public NamespaceNamespaceNameDeletedResourceURI(long namespaceID) : this()
         {
             NameValueCollection _params = new NameValueCollection();
             _params.Add("NamespaceID", namespaceID.ToString());
             UpdateAndBindURI(_params);
         }
    }


    /// <summary>
    /// Collection route without placeholders.
    /// </summary>
    [ResourceDefinition("/namespaces", false, true, false, false)]
    public class NamespacesResourceURI : ResourceUriBase
    {
    }


    [ResourceDefinition("/namespaces/deleted", false, true, false, false)]
    public class NamespacesDeletedResourceURI : ResourceUriBase
    {
    }

	
    /// <summary>
    /// Template order is ID then NamespaceID, but the constructor takes namespaceID first and id
    /// second.
    /// </summary>
    [ResourceDefinition("/namespacehistory/{ID}/namespace/{NamespaceID}", false, true, false, false)]
    public class NamespaceHistoryNamespaceNameIDResourceURI : ResourceUriBase
    {
        public NamespaceHistoryNamespaceNameIDResourceURI() { }
        public NamespaceHistoryNamespaceNameIDResourceURI(long namespaceID, long id) : this()
        {
               NameValueCollection _params = new NameValueCollection();
               _params.Add("NamespaceID", namespaceID.ToString());
               _params.Add("ID", id.ToString());
               UpdateAndBindURI(_params);

        }
    }
        
	
    /// <summary>
    /// Single NamespaceID binding under the histories prefix.
    /// </summary>
    [ResourceDefinition("/namespacehistories/namespace/{NamespaceID}", false, true, false, false)] 
    public class NamespaceHistoriesNamespaceNameResourceURI : ResourceUriBase
    {
        public NamespaceHistoriesNamespaceNameResourceURI() { }
        public NamespaceHistoriesNamespaceNameResourceURI(long namespaceID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("NamespaceID", namespaceID.ToString());
               UpdateAndBindURI(_params);
        }
   }


    /// <summary>
    /// Two placeholders, NamespaceID and TemplateID, taken in template order; the first flag is
    /// true.
    /// </summary>
    [ResourceDefinition("/documentedit/namespace/{NamespaceID}/template/{TemplateID}", true, true, false, false)] 
    public class DocumentEditNamespaceNameResourceURI : ResourceUriBase
    {
        public DocumentEditNamespaceNameResourceURI() { }
        public DocumentEditNamespaceNameResourceURI(long namespaceID, long templateID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("NamespaceID", namespaceID.ToString());
               _params.Add("TemplateID", templateID.ToString());
               UpdateAndBindURI(_params);
        }
    }

    /// <summary>
    /// The template puts {DocumentID} first, but the constructor again takes namespaceID first.
    /// </summary>
    [ResourceDefinition("/documentedit/{DocumentID}/namespace/{NamespaceID}", false, true, true, true)]
    public class DocumentEditNamespaceNameDocumentNameResourceURI : ResourceUriBase
    {
        public DocumentEditNamespaceNameDocumentNameResourceURI() { }
        public DocumentEditNamespaceNameDocumentNameResourceURI(long namespaceID, long documentID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("NamespaceID", namespaceID.ToString());
               _params.Add("DocumentID", documentID.ToString());
               UpdateAndBindURI(_params);
        }
    }
    
    /// <summary>
    /// Same reversed argument order and entries as the route above, with the /deleted suffix.
    /// </summary>
    [ResourceDefinition("/documentedit/{DocumentID}/namespace/{NamespaceID}/deleted", false, true, true, false)]
    public class DocumentEditNamespaceNameDocumentNameDeletedResourceURI : ResourceUriBase
    {
        public DocumentEditNamespaceNameDocumentNameDeletedResourceURI() { }
        public DocumentEditNamespaceNameDocumentNameDeletedResourceURI(long namespaceID, long documentID) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("NamespaceID", namespaceID.ToString());
               _params.Add("DocumentID", documentID.ToString());
               UpdateAndBindURI(_params);
        }
    }  
	

    /// <summary>
    /// Report collection route without placeholders.
    /// </summary>
    [ResourceDefinition("/reports", false, true, false, false)]
    public class ReportsResourceURI : ResourceUriBase
    {
    }


    /// <summary>
    /// Keyed by a string name rather than a number: reportName is added unchanged, so the bound
    /// text is exactly what the caller passes.
    /// </summary>
    [ResourceDefinition("/report/{ReportName}", false, true, false, true)] 
    public class ReportReportNameResourceURI : ResourceUriBase
    {
        public ReportReportNameResourceURI() { }
        public ReportReportNameResourceURI(string reportName) : this()
        {		
               NameValueCollection _params = new NameValueCollection();
               _params.Add("ReportName", reportName);
               UpdateAndBindURI(_params);
        }
    }

    /// <summary>
    /// No placeholder; first flag true.
    /// </summary>
    [ResourceDefinition("/reportedit", true, true, false, false)]
    public class ReportEditResourceURI : ResourceUriBase
    {

    }


    /// <summary>
    /// Collection route without placeholders.
    /// </summary>
    [ResourceDefinition("/reportedits", false, true, false, false)]
    public class ReportEditsResourceURI : ResourceUriBase
    {
    }
    
    /// <summary>
    /// Shares the string ReportName binding of ReportReportNameResourceURI, but its third flag is
    /// true where that class's is false.
    /// </summary>
    [ResourceDefinition("/reportedit/{ReportName}", false, true, true, true)] 
    public class ReportEditReportNameResourceURI : ResourceUriBase
    {
         public ReportEditReportNameResourceURI() { }
         public ReportEditReportNameResourceURI(string reportName) : this()
         {
             NameValueCollection _params = new NameValueCollection();
             _params.Add("ReportName", reportName);
             UpdateAndBindURI(_params);
         }
    }


    /// <summary>
    /// Deleted collection route without placeholders, so nothing to bind.
    /// </summary>
    [ResourceDefinition("/reportedits/deleted", false, true, false, false)]
    public class ReportEditsDeletedResourceURI : ResourceUriBase
    {
    }
}
