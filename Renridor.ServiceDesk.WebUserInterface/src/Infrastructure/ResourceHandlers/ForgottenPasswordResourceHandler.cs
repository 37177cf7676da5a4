/*
 * Serves the forgotten-password form: a GET returns an empty ForgottenPasswordResource wrapped in
 * ExtendedResRep, and a POST passes the submitted email address to
 * EmailNotificationService.RequestUserPasswordReset. A caller who is not authenticated is first
 * authenticated as the system user, and the finally block logs that session out on every exit,
 * including the early error returns and exceptions. Failures come back as the submitted resource
 * wrapped with one NewPasswordNotSent message instead of as an exception.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    using Desktops;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using ResourceRepresentations;
    using HelpDesk;
    using HelpDesk.Emails;
    using Renridor.ServiceDesk.Infrastructure.Core;

    [ResourceHandler(false, false, typeof(ForgottenPasswordResourceURI))]
    [Component]
    public class ForgottenPasswordResourceHandler : ResourceHandlerBase
    {
        [ResourceGetHandler]
        public object GetHandler()
        {
            return GetResourceBase();
        }

        public override object GetEmptyResource()
        {
            return new ForgottenPasswordResource();
        }

        [ResourcePostHandler]
        public object PostHandler(ForgottenPasswordResource resource)
        {
            IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();
            // Records whether this call did the elevation, so the finally block logs out only a
            // session it created and leaves an already signed-in caller to the check further down.
            bool raisedToSystemUser = !identityContext.IsAuthenticated;
            if (raisedToSystemUser)
            {
                identityContext.AuthenticateAsSystemUser();
            }
            try
            {

            // Only an exactly empty string is rejected here; a whitespace-only address, or a null
            // Value (which is not equal to string.Empty), goes on to the email service.
            if(resource.Email.Value == string.Empty)
            {
                Logger.Warn(this, "Password reset request failed, no email provided.");
                var errorResource = new ExtendedResRep(resource)
                {
                    Errors = new[]
                                {
                                    new ValidationStringifier(LoginLabels.NewPasswordNotSent.ToString()).Message
                                }
                };
                return errorResource;
            }

            var emailService = IoC.Container.Resolve<EmailNotificationService>();
            // A false result gives the same NewPasswordNotSent message as an empty address, so the
            // response does not tell the two cases apart.
            if (!emailService.RequestUserPasswordReset(resource.Email.Value))
            {
                var errorResource = new ExtendedResRep(resource)
                                        {
                                            Errors = new[]
                                                         {
                                                             new ValidationStringifier(LoginLabels.NewPasswordNotSent.ToString()).Message
                                                         }
                                        };
                return errorResource;
            }
            // If a real user was already signed in, that user is logged out after a successful
            // request. A session that was raised to the system user is logged out when the handler returns.
            if(!identityContext.AuthenticatedUser.IsSystemUser)
            {
                identityContext.Logout();
            }

            return new ExtendedResRep(resource);
            }
            finally
            {
                if (raisedToSystemUser)
                {
                    identityContext.Logout();
                }
            }
        }

        private static ExtendedResRep GetResourceBase()
        {
            var exresourceRep = new ExtendedResRep(new ForgottenPasswordResource());

            return exresourceRep;
        }

    }
}
