/*
 * Templates that new people and new accounts or teams are made from. ConstructEntity builds a
 * fresh entity through the container's IEntityFactory and copies the template's values into it.
 * UserTemplate and ContactTemplate differ only in whether CreateUser makes a RegularUser or a
 * ContactUser. Every template type fails ValidateForCheckin when its own Name is empty.
 */
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// A template that new users (UserTemplate) or contacts (ContactTemplate) are made from.
    /// </summary>
    public abstract class UserTemplateBase : EntityWithHistory
    {
        /// <summary>
        /// Holds the details and business units copied into each user made from the template; it is
        /// never null.
        /// </summary>
        private UserData _data = new UserData();

        public virtual string Name { get; set; }
        public virtual string UserName { get; set; }
        /// <summary>
        /// Kept as plain text and hashed only when ConstructEntity wraps it in a Password.
        /// </summary>
        public virtual string Password { get; set; }

        public virtual UserData Data
        {
            get { return _data; }
        }

        /// <summary>
        /// A new user of the template's kind, with the template's details, user name, password and
        /// business units (the units take the user in when the user is first saved).
        /// </summary>
        public virtual User ConstructEntity()
        {
            User user = CreateUser();
            user.Username = UserName;
            // A null or empty text gives a Password whose IsEmpty is true. Such a password never
            // matches at login except through NTLM.
            user.Password = new Password(Password);
            Data.CopyTo(user.Data);
            foreach (BusinessUnit businessUnit in Data.BusinessUnits)
                user.Data.AddBusinessUnit(businessUnit);
            return user;
        }

        /// <summary>
        /// Decides the concrete kind of user that ConstructEntity fills in.
        /// </summary>
        protected abstract User CreateUser();

        public override ValidationResult ValidateForCheckin()
        {
            ValidationResult result = base.ValidateForCheckin();
            if (string.IsNullOrEmpty(Name))
                result.Errors.Add(new ConstraintViolation(UserValidationLabels.NameIsRequired));
            return result;
        }
    }

    [Component]
    public class UserTemplate : UserTemplateBase
    {
        protected override User CreateUser()
        {
            // Made through the entity factory rather than with new.
            return IoC.Container.Resolve<IEntityFactory>().CreateEntity<RegularUser>();
        }
    }

    [Component]
    public class ContactTemplate : UserTemplateBase
    {
        protected override User CreateUser()
        {
            return IoC.Container.Resolve<IEntityFactory>().CreateEntity<ContactUser>();
        }
    }

    /// <summary>
    /// A template that new accounts or teams are made from.
    /// </summary>
    [Component]
    public class BusinessUnitTemplate : EntityWithHistory
    {
        /// <summary>
        /// The collections start empty, so they are never null. The Add methods skip null and
        /// anything already present by Contains.
        /// </summary>
        private ICollection<User> _members = new List<User>();
        private ICollection<Role> _roles = new List<Role>();
        private IList<Category> _categories = new List<Category>();

        public virtual string Name { get; set; }
        public virtual string BusinessUnitName { get; set; }
        public virtual BusinessUnitType BusinessUnitType { get; set; }
        public virtual string Division { get; set; }
        public virtual string WebSiteUrl { get; set; }
        public virtual string MainPhone { get; set; }
        public virtual string OtherPhone { get; set; }
        public virtual string Fax { get; set; }
        public virtual string Email { get; set; }
        public virtual string Street { get; set; }
        public virtual string City { get; set; }
        public virtual string StateProvince { get; set; }
        public virtual string PostalCode { get; set; }
        public virtual string Note { get; set; }
        public virtual CountryRegion CountryRegion { get; set; }
        public virtual Language Language { get; set; }
        public virtual EmailAccount EmailAccount { get; set; }
        public virtual EmailNotification EmailNotification { get; set; }
        public virtual bool AssignableTeam { get; set; }

        public virtual ICollection<User> Members
        {
            get { return _members; }
        }

        public virtual ICollection<Role> Roles
        {
            get { return _roles; }
        }

        /// <summary>
        /// Exposed only as IEnumerable, so changes go through AddCategory and ClearCategories.
        /// </summary>
        public virtual IEnumerable<Category> Categories
        {
            get { return _categories; }
        }

        public virtual void AddCategory(Category category)
        {
            if (category != null && !_categories.Contains(category))
                _categories.Add(category);
        }

        public virtual void ClearCategories()
        {
            _categories.Clear();
        }

        public virtual void AddMember(User user)
        {
            if (user != null && !_members.Contains(user))
                _members.Add(user);
        }

        public virtual void AddRole(Role role)
        {
            if (role != null && !_roles.Contains(role))
                _roles.Add(role);
        }

        /// <summary>
        /// The unit takes BusinessUnitName, not the template's own Name. Members, roles and
        /// categories are passed as the same objects the template holds, not as copies.
        /// </summary>
        public virtual BusinessUnit ConstructEntity()
        {
            BusinessUnit unit = IoC.Container.Resolve<IEntityFactory>().CreateEntity<BusinessUnit>();
            unit.Name = BusinessUnitName;
            // The template's type decides whether the new unit is an account or a team.
            unit.BusinessUnitType = BusinessUnitType;
            BusinessUnitData data = unit.Data;
            data.Division = Division;
            data.WebSiteUrl = WebSiteUrl;
            data.MainPhone = MainPhone;
            data.OtherPhone = OtherPhone;
            data.Fax = Fax;
            data.Email = Email;
            data.Street = Street;
            data.City = City;
            data.StateProvince = StateProvince;
            data.PostalCode = PostalCode;
            data.Note = Note;
            data.CountryRegion = CountryRegion;
            data.EmailAccount = EmailAccount;
            data.EmailNotification = EmailNotification;
            data.AssignableTeam = AssignableTeam;
            foreach (User member in Members)
                data.AddMember(member);
            foreach (Role role in Roles)
                data.AddRole(role);
            foreach (Category category in Categories)
                data.AddCategory(category);
            return unit;
        }

        public override ValidationResult ValidateForCheckin()
        {
            ValidationResult result = base.ValidateForCheckin();
            // Only the template's Name is checked, so an empty BusinessUnitName still passes.
            if (string.IsNullOrEmpty(Name))
                result.Errors.Add(new ConstraintViolation(UserValidationLabels.NameIsRequired));
            return result;
        }
    }
}
