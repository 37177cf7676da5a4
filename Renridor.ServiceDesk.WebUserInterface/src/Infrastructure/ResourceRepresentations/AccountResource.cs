/*
 * Maps a BusinessUnit entity to and from its account representation. Initialise fills the
 * properties from entity.Data, HTML-encoding the text fields and turning language, members and
 * non-deleted roles into fragments. CopyTo writes an incoming representation back after the base
 * copy, decoding the text and looking up members and the language again through repositories. This
 * CopyTo does not write Roles.
 */
using System.Collections.Generic;
using System.Net;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class AccountResource : AccountResourceWithParentFragment
    {
        public readonly Property<string> MainPhone = new Property<string>();
        public readonly Property<string> WebSiteUrl = new Property<string>();
        public readonly Property<string> Fax = new Property<string>();
        public readonly Property<string> OtherPhone = new Property<string>();
        public readonly Property<string> Street = new Property<string>();
        public readonly Property<string> City = new Property<string>();
        public readonly Property<LanguageFragment> Language = new Property<LanguageFragment>();
        public readonly Property<ContactResourceFragment[]> Members = new Property<ContactResourceFragment[]>();
        public readonly Property<RoleResourceFragment[]> Roles = new Property<RoleResourceFragment[]>();

        public AccountResource() : base() { }

        public AccountResource(AccountIDResourceURI resourceURI) : base(resourceURI) { }

        public AccountResource(AccountByIdDeletedResourceURI resourceURI) : base(resourceURI) { }

        public AccountResource(AccountTemplateIDResourceURI resourceURI): base(resourceURI) { }

        /// <summary>
        /// The member list is replaced rather than merged: it is cleared and then rebuilt from the
        /// IDs sent. Members.Value and each member ID must be set, because they are dereferenced
        /// without a null check.
        /// </summary>
        public override void CopyTo(BusinessUnit entity)
        {
            base.CopyTo(entity);
            ((ICollection<User>)entity.Data.Members).Clear();
            IoC.Container.Resolve<IDataRepository>();
            var repository = IoC.Container.Resolve<ContactRepository>();

            foreach (var member in Members.Value)
            {
                // An ID with no matching contact is skipped silently, so the saved unit can have
                // fewer members than were sent.
                var contactUser = repository.GetByID(member.ID.Value.Value);
                if (contactUser != null)
                {
                    entity.Data.AddMember(contactUser);
                }
            }
            // Decoding undoes the encoding from Initialise; for example "&amp;" sent back is
            // stored as "&".
            entity.Data.MainPhone = WebUtility.HtmlDecode(MainPhone.Value);
            entity.Data.WebSiteUrl = WebUtility.HtmlDecode(WebSiteUrl.Value);
            entity.Data.Fax = WebUtility.HtmlDecode(Fax.Value);
            entity.Data.OtherPhone = WebUtility.HtmlDecode(OtherPhone.Value);
            entity.Data.Street = WebUtility.HtmlDecode(Street.Value);
            entity.Data.City = WebUtility.HtmlDecode(City.Value);
            var repo = IoC.Container.Resolve<LanguageRepository>();
            // A language is assigned only when the fragment, its ID and the ID value are all
            // present and non-zero. A null fragment, a null ID or an ID of 0 clears the language.
            if(Language.Value != null && Language.Value.ID != null && Language.Value.ID.Value.HasValue && Language.Value.ID.Value.Value != 0)
                entity.Data.Language = repo.GetByID(Language.Value.ID.Value.Value);
            // Having the value null updates the value to be null
            else
                entity.Data.Language = null;
        }

        /// <summary>
        /// Text fields are HTML-encoded on the way out; CopyTo decodes incoming values before
        /// writing them back.
        /// </summary>
        protected override void Initialise(BusinessUnit entity)
        {
            base.Initialise(entity);
            WebSiteUrl.Value = HtmlTagConverter.HtmlEncode(entity.Data.WebSiteUrl);
            MainPhone.Value = HtmlTagConverter.HtmlEncode(entity.Data.MainPhone);
            OtherPhone.Value = HtmlTagConverter.HtmlEncode(entity.Data.OtherPhone);
            Fax.Value = HtmlTagConverter.HtmlEncode(entity.Data.Fax);
            Street.Value = HtmlTagConverter.HtmlEncode(entity.Data.Street);
            City.Value = HtmlTagConverter.HtmlEncode(entity.Data.City);
            if (entity.Data.Language != null)
            {
                // The fragment carries both ID and name, so clients can show the language without
                // another request.
                Language.Value = new LanguageFragment(entity.Data.Language.ID, entity.Data.Language.Name);
            }
            else
            {
                // With no language set, an empty fragment is used, so Language.Value is never null
                // after Initialise.
                Language.Value = new LanguageFragment();
            }

            var members = new List<ContactResourceFragment>();
            foreach (User member in entity.Data.Members)
            {
                // Members are exposed only as URI fragments built from their IDs, not as full
                // contact data.
                members.Add(new ContactResourceFragment(new ContactByIdResourceURI(member.ID)));
            }
            Members.Value = members.ToArray();

            var roles = new List<RoleResourceFragment>();
            foreach (var memberRole in entity.Data.Roles)
            {
                // Deleted roles are left out of the representation.
                if (!memberRole.Deleted)
                {
                    roles.Add(new RoleResourceFragment(new RoleByIdResourceURI(memberRole.ID)));
                }
            }

            Roles.Value = roles.ToArray();
        }
    }

}
