/*
 * Models an account or team as a BusinessUnit whose BusinessUnitData holds contact details,
 * settings, members, roles, categories and an optional parent. The data keeps a back-reference to
 * its unit so AddMember can link both sides of a membership. Roles reach the data only through the
 * internal AddRole, and on a unit's first save each role is passed the unit through
 * role.AddBusinessUnit.
 */
using System;
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// An account (a customer organisation, whose members are contacts) or a team (of agents).
    /// </summary>
    [Component]
    public class BusinessUnit : EntityWithHistory
    {
        private BusinessUnitData _data = new BusinessUnitData();

        public BusinessUnit()
        {
            // Gives the data its owner; without it, AddMember would fill Members but not the
            // user's BusinessUnits.
            _data._owner = this;
        }

        public virtual string Name { get; set; }
        public virtual BusinessUnitType BusinessUnitType { get; set; }

        public virtual BusinessUnitData Data
        {
            get { return _data; }
        }

        /// <summary>
        /// A new unit made from a template joins the template's roles when it is first saved.
        /// </summary>
        public override void AboutToBePersisted()
        {
            // A default CreatedOn marks a unit not yet saved; this check runs before
            // base.AboutToBePersisted does.
            if (CreatedOn == default(DateTime))
            {
                foreach (Role role in Data.Roles)
                    role.AddBusinessUnit(this);
            }
            base.AboutToBePersisted();
        }

        public override ValidationResult ValidateForCheckin()
        {
            ValidationResult result = base.ValidateForCheckin();
            // Adds to the base class's result, so the base class's errors are kept.
            if (string.IsNullOrEmpty(Name))
                result.Errors.Add(new ConstraintViolation(UserValidationLabels.NameIsRequired));
            return result;
        }
    }

    /// <summary>
    /// The details and members of a business unit.
    /// </summary>
    public class BusinessUnitData
    {
        /// <summary>
        /// Set by the owning unit's constructor; it stays null in data not created by a
        /// BusinessUnit.
        /// </summary>
        internal BusinessUnit _owner;
        private IList<User> _members = new List<User>();
        private IList<Role> _roles = new List<Role>();
        private IList<Category> _categories = new List<Category>();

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
        public virtual BusinessUnit ParentBusinessUnit { get; protected set; }

        /// <summary>
        /// Hands out the list itself, so adding through it skips the duplicate check and the
        /// back-link that AddMember makes. Roles and Categories are exposed as IEnumerable, so
        /// changes to them go through AddRole, AddCategory and ClearCategories.
        /// </summary>
        public virtual ICollection<User> Members
        {
            get { return _members; }
        }

        public virtual IEnumerable<Role> Roles
        {
            get { return _roles; }
        }

        public virtual IEnumerable<Category> Categories
        {
            get { return _categories; }
        }

        public virtual void AddCategory(Category category)
        {
            // Null and an already present category are ignored, so adding a category twice keeps
            // one entry.
            if (category != null && !_categories.Contains(category))
                _categories.Add(category);
        }

        public virtual void ClearCategories()
        {
            _categories.Clear();
        }

        public virtual void AddMember(User user)
        {
            // Both sides are deduplicated, so calling AddMember again for the same user changes
            // nothing.
            if (!_members.Contains(user))
                _members.Add(user);
            if (_owner != null && !user.Data.BusinessUnits.Contains(_owner))
                user.Data.BusinessUnits.Add(_owner);
        }

        internal void AddRole(Role role)
        {
            if (!_roles.Contains(role))
                _roles.Add(role);
        }

        public virtual void SetParentBusinessUnit(BusinessUnit parent)
        {
            ParentBusinessUnit = parent;
        }

        public virtual void ClearParentBusinessUnit()
        {
            ParentBusinessUnit = null;
        }
    }
}
