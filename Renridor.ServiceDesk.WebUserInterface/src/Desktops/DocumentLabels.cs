/*
 * Declares the localizable labels for document screens and document templates. Each is an ILabel
 * built from default English text by the inherited Label helper and fixed to its own GUID with
 * WithGuid, and all are set once when the type is initialized.
 */
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.WebUserInterface.Desktops
{
    public class DocumentLabels : LanguageLabelsContainer
    {
        // Document material labels
        public static readonly ILabel Title = Label("Document").WithGuid("{0E543408-EF12-43BC-B3C9-C4F1E2CDCD90}");
        public static readonly ILabel DocumentHistory = Label("Document History").WithGuid("{8CDADFDA-1584-4FE0-88E9-5A1C1E98A7D8}");
        public static readonly ILabel Status = Label("Status").WithGuid("{D4B85B85-ADCA-452E-9C34-F145DB8B3525}");
        public static readonly ILabel DocumentType = Label("Document Type").WithGuid("{D61737D8-4801-41C4-A88D-A4703F5E4A4C}");
        /// <summary>
        /// GridCaption shares its field name with the one in AdminRoleLabels but is a separate
        /// static field with its own text and GUID, so callers must qualify it by class.
        /// </summary>
        public static readonly ILabel GridCaption = Label("Documents").WithGuid("{F3A3422C-C100-4688-AF5E-14560A22CAC2}");

        // Document details labels
        public static readonly ILabel Body = Label("Body").WithGuid("{F42067F0-4AE4-497D-9D14-4647E5207188}");
        public static readonly ILabel UploadFiles = Label("Upload Files").WithGuid("{84227CBE-ECDA-4c8d-B6F6-D3705A425A48}");
        public static readonly ILabel Namespace = Label("Namespace").WithGuid("{4CA68569-EFB8-4D7E-AC4B-4F08457335F1}");
        public static readonly ILabel UploadedFileURL = Label("Uploaded File URL").WithGuid("{3790DD59-720A-48e1-94C2-955F8AF6BC87}");
        /// <summary>
        /// DocumentTemplateTitle and DocumentTemplatesTitle differ only by the plural in their
        /// field names and text, and each has its own GUID.
        /// </summary>
        public static readonly ILabel DocumentTemplateTitle = Label("Document Template").WithGuid("{BB9A6D59-720A-48e1-93C2-955F8AF6BC87}");
        public static readonly ILabel DocumentTemplatesTitle = Label("Document Templates").WithGuid("{3C98AD59-720A-44e1-94C2-955F8AF6BC87}");
        public static readonly ILabel Contents = Label("Contents").WithGuid("{ACD448FA-A8C8-46F8-8499-5F6F9EB40FE1}");
    }
}
