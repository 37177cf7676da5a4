using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// A set of permissions given to the members of the accounts and teams the role holds.
    /// </summary>
    [Component]
    public class Role : EntityWithHistory
    {
        private ICollection<BusinessUnit> _businessUnits = new List<BusinessUnit>();
        private ICollection<Permission> _permissions = new List<Permission>();
        private ICollection<BusinessUnitTemplate> _templates = new List<BusinessUnitTemplate>();

        public virtual string Name { get; set; }
        public virtual string Description { get; set; }

        public virtual ICollection<BusinessUnit> BusinessUnits
        {
            get { return _businessUnits; }
        }

        public virtual ICollection<Permission> Permissions
        {
            get { return _permissions; }
        }

        public virtual void AddBusinessUnit(BusinessUnit businessUnit)
        {
            if (businessUnit != null && !_businessUnits.Contains(businessUnit))
                _businessUnits.Add(businessUnit);
        }

        public virtual void AddPermission(Permission permission)
        {
            _permissions.Add(permission);
        }

        /// <summary>
        /// Takes the role off the account and team templates that give it.
        /// </summary>
        public virtual void ClearTemplates()
        {
            foreach (BusinessUnitTemplate template in _templates)
                template.Roles.Remove(this);
            _templates.Clear();
        }

        public override ValidationResult ValidateForCheckin()
        {
            ValidationResult result = base.ValidateForCheckin();
            if (string.IsNullOrEmpty(Name))
                result.Errors.Add(new ConstraintViolation(UserValidationLabels.NameIsRequired));
            return result;
        }
    }

    /// <summary>
    /// The verbs a role allows on one resource: a URI template ("/incidents/team/{TeamID}") or a
    /// concrete URI ("/incidents/team/5").
    /// </summary>
    [Component]
    public class Permission : EntityBase
    {
        public virtual Role Role { get; set; }
        public virtual string Resource { get; set; }
        public virtual bool Get { get; set; }
        public virtual bool Post { get; set; }
        public virtual bool Put { get; set; }
        public virtual bool Delete { get; set; }
    }
}
