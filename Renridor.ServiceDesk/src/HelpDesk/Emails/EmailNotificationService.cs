using System;
using System.Net.Mail;
using Renridor.ServiceDesk.HelpDesk.Configuration;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.HelpDesk.Emails
{
    /// <summary>
    /// Sends the help desk's mails about users and instances. Mail of an instance goes through its
    /// SMTP server (option 9, "host" or "host:port") from the default e-mail account's sender
    /// address; the mail about a new instance, which has no instance yet, goes through the
    /// application's mail settings (system.net/mailSettings).
    /// </summary>
    [Component]
    public class EmailNotificationService
    {
        private const long SmtpServerOption = 9;

        private readonly IDataRepository _dataRepository;
        private readonly OptionsService _optionsService;

        public EmailNotificationService(IDataRepository dataRepository, OptionsService optionsService)
        {
            _dataRepository = dataRepository;
            _optionsService = optionsService;
        }

        /// <summary>
        /// Gives the user with the address a new reset token and mails it the reset link (with the
        /// reset password template, if one is set). False if reset mails are off or no user has
        /// the address.
        /// </summary>
        public virtual bool RequestUserPasswordReset(string email)
        {
            if (!_optionsService.EnableResetPasswordEmailNotification)
                return false;
            User user = FindUserByEmail(_dataRepository, email);
            if (user == null)
                return false;

            using (ITransaction transaction = IoC.Container.Resolve<IUnitOfWork>().BeginTransaction())
            {
                user.ResetPasswordGUID = Guid.NewGuid();
                _dataRepository.Add(user);
                transaction.Commit();
            }
            string link = (_optionsService.HelpDeskUrl ?? "").TrimEnd('/') + "/resetpassword/" + user.ResetPasswordGUID;
            EmailTemplate template = GetTemplate(_optionsService.ResetPasswordEmailTemplate);
            string subject = template == null ? "Password reset" : template.Subject;
            string body = (template == null ? "To choose a new password open:" : template.Body) + "\r\n\r\n" + link;
            Send(CreateInstanceSmtpClient(), GetSenderAddress(), user.Data.Email, subject, body);
            return true;
        }

        /// <summary>
        /// Sends the mail a saved user asks for through InternalSendNotification: the create user
        /// template to a new user, the register contact template (when enabled) to a contact made
        /// by sign-up or from a ticket. Nothing is sent without a template or an address.
        /// </summary>
        public virtual void SendUserNotification(User user)
        {
            EmailTemplate template = null;
            switch (user.InternalSendNotification)
            {
                case SendUserNotificationType.SendForUserOnUserCreate:
                    template = GetTemplate(_optionsService.CreateUserEmailTemplate);
                    break;
                case SendUserNotificationType.NotifyIfContactCreatedViaSelf:
                case SendUserNotificationType.NotifyIfContactCreatedViaTicket:
                    if (_optionsService.EnableRegisterContactNotification)
                        template = GetTemplate(_optionsService.RegisterContactTemplate);
                    break;
            }
            if (template == null || string.IsNullOrEmpty(user.Data.Email))
                return;
            Send(CreateInstanceSmtpClient(), GetSenderAddress(), user.Data.Email, template.Subject, template.Body);
        }

        /// <summary>
        /// Tells the owner of a new help-desk instance where it is.
        /// </summary>
        public virtual void SendFreeShadowCreatedNotification(string url, string name, string email)
        {
            string body = "Hello " + name + ",\r\n\r\nyour help desk is ready at " + url + "\r\n";
            Send(new SmtpClient(), null, email, "Your help desk", body);
        }

        internal static User FindUserByEmail(IDataRepository dataRepository, string email)
        {
            foreach (User user in dataRepository.Find(new HqlQuery("from User u where u.Deleted = false and lower(u.Data.Email) = lower(:email)", "email", (email ?? "").Trim())))
                return user;
            return null;
        }

        private EmailTemplate GetTemplate(long id)
        {
            EmailTemplate template = id == 0 ? null : (EmailTemplate)_dataRepository.GetByID(typeof(EmailTemplate), id);
            return template == null || template.Deleted ? null : template;
        }

        private string GetSenderAddress()
        {
            EmailAccount account = IoC.Container.Resolve<EmailAccountRepository>().GetDefaultEmailAccount();
            return account == null ? null : account.SenderEmailAddress;
        }

        private SmtpClient CreateInstanceSmtpClient()
        {
            Option option = (Option)_dataRepository.GetByID(typeof(Option), SmtpServerOption);
            if (option == null || string.IsNullOrEmpty(option.Value))
                return new SmtpClient();
            string[] hostAndPort = option.Value.Trim().Split(':');
            return hostAndPort.Length > 1 ? new SmtpClient(hostAndPort[0], int.Parse(hostAndPort[1])) : new SmtpClient(hostAndPort[0]);
        }

        private void Send(SmtpClient client, string from, string to, string subject, string body)
        {
            using (client)
            using (MailMessage message = new MailMessage())
            {
                if (!string.IsNullOrEmpty(from))
                    message.From = new MailAddress(from);
                message.To.Add(to);
                message.Subject = subject;
                message.Body = body;
                client.Send(message);
                Logger.Info(this, "Mail '{0}' sent to {1}.", subject, message.To);
            }
        }
    }
}
