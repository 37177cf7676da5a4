using System;
using System.Linq;
using Renridor.ServiceDesk.HelpDesk.Authorization;
using Renridor.ServiceDesk.HelpDesk.Emails;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// A person in the help desk: an agent (RegularUser) or a contact (ContactUser). UserType holds
    /// what the row is: RegularUser, Administrator, SystemUser, ContactUser or AnonymousUser.
    /// </summary>
    public abstract class User : EntityWithHistory
    {
        private string _password;
        private UserData _data = new UserData();

        protected User()
        {
        }

        protected User(string userType)
        {
            UserType = userType;
        }

        protected virtual string UserType { get; set; }

        public virtual string Username { get; set; }
        public virtual Guid AuthenticationToken { get; set; }
        public virtual Guid ResetPasswordGUID { get; set; }

        /// <summary>
        /// Whether and why saving this user sends a notification; not stored.
        /// </summary>
        public virtual SendUserNotificationType InternalSendNotification { get; set; }

        public virtual UserData Data
        {
            get { return _data; }
        }

        public virtual Password Password
        {
            get { return Password.FromHash(_password); }
            set { _password = value.IsEmpty ? null : value.ToString(); }
        }

        public virtual string Name
        {
            get { return ((Data.FirstName ?? "") + " " + (Data.LastName ?? "")).Trim(); }
        }

        public virtual bool IsDeleted
        {
            get { return Deleted; }
        }

        public virtual bool IsAccountUser
        {
            get { return UserType == "ContactUser"; }
        }

        public virtual bool IsAnonymousUser
        {
            get { return UserType == "AnonymousUser"; }
        }

        public virtual bool IsSystemUser
        {
            get { return UserType == "SystemUser"; }
        }

        public virtual bool IsAdministratorUser
        {
            get { return UserType == "Administrator"; }
        }

        public virtual bool IsUserInTeams(long[] teamIds)
        {
            return Data.BusinessUnits.Any(unit => unit.BusinessUnitType == BusinessUnitType.Team && !unit.Deleted && teamIds.Contains(unit.ID));
        }

        /// <summary>
        /// True when a stored licence names this user.
        /// </summary>
        public virtual bool IsUsingNamedLicence()
        {
            foreach (License license in IoC.Container.Resolve<LicenseRepository>().GetAll())
            {
                if (license.NamedUsers.Any(user => user.ID == ID))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A new user made from a template is taken in by the template's business units when it
        /// is first saved.
        /// </summary>
        public override void AboutToBePersisted()
        {
            if (CreatedOn == default(DateTime))
            {
                foreach (BusinessUnit unit in Data.BusinessUnits)
                    unit.Data.AddMember(this);
            }
            base.AboutToBePersisted();
        }

        /// <summary>
        /// Once saved, the user gets the notification mail it was marked for.
        /// </summary>
        public override void PostFlush()
        {
            SendUserNotificationType notification = InternalSendNotification;
            InternalSendNotification = SendUserNotificationType.DoNotChange;
            if (notification != SendUserNotificationType.DoNotChange && notification != SendUserNotificationType.No)
                IoC.Container.Resolve<EmailNotificationService>().SendUserNotification(this);
        }

        public override void ProcessUniqueElements()
        {
            Username = DeleatableHelper.Mark(Username, this);
            Data.Email = DeleatableHelper.Mark(Data.Email, this);
        }

        public override ValidationResult ValidateForCheckin()
        {
            ValidationResult result = base.ValidateForCheckin();
            if (string.IsNullOrEmpty(Username))
            {
                result.Errors.Add(new ConstraintViolation(UserValidationLabels.UsernameIsRequired));
            }
            else
            {
                User other = IoC.Container.Resolve<UserRepository>().GetByUsername(Username);
                if (other != null && other.ID != ID)
                    result.Errors.Add(new ConstraintViolation(UserValidationLabels.UsernameIsTaken, Username));
            }
            return result;
        }
    }

    /// <summary>
    /// An agent: a user who works on incidents (also the administrator and the system user).
    /// </summary>
    [Component(Name = "HelpDesk.User")]
    public class RegularUser : User
    {
        public RegularUser() : base("RegularUser")
        {
        }
    }

    /// <summary>
    /// A contact: a customer, member of accounts (also the anonymous contact).
    /// </summary>
    [Component]
    public class ContactUser : User
    {
        public ContactUser() : base("ContactUser")
        {
        }
    }
}
