using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.HelpDesk.Authorization;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    /// <summary>
    /// Login <see cref="ResourceHandlerBase"/> .
    /// </summary>
    [ResourceHandler(false, false, typeof(LoginResourceURI))]
    [Component]
    public class LoginResourceHandler : ResourceHandlerBase
    {

        /// <summary>
        /// Handles Posts on <see cref="LoginResourceURI"/> resource.
        /// </summary>
        /// <param name="resource">Posted resource</param>
        /// <returns>JSon serialized <see cref="LoginResource"/></returns>
        [ResourcePostHandler]
        public object PostHandler(LoginResource resource)
        {
            // Starts as failed so a post with neither username nor token is rejected.
            AuthenticationResult result = AuthenticationResult.FailedNotExisting;
            //User name, password is used first.
            //This is required because the social network plugins post the token to      
            //login resource with application's own credentials
            if (!string.IsNullOrEmpty(resource.Username.Value))
            {
                // Username and password win over a token when both are sent.
                result = AuthenticationHelper.Authenticate(resource.Username.Value, resource.Password.Value, false);
            }
            else if (!string.IsNullOrEmpty(resource.Token.Value))
            {
                result = AuthenticationHelper.Authenticate(resource.Token.Value);
            }

            // Any result other than Succeeded, including the default when nothing was posted,
            // returns the posted resource with a localized error message.
            if (result != AuthenticationResult.Succeeded)
            {
                // The posted resource, password included, is echoed back on failure; only the
                // success path blanks the password.
                var errorResource = new ExtendedResRep(resource);
                ValidationStringifier stringifier = new ValidationStringifier(result);
                errorResource.Errors = new string[] { stringifier.Message };
                return errorResource;
            }

            //Clean user credentials from transmission, don't send clear text password back.
            resource.Password.Value = string.Empty;
            //Added starting URL property after authentication, based on the information who logged in
            var context = IoC.Container.Resolve<IdentityContext>();
            
            //change answer location if user is ContactUser
            if (context.AuthenticatedUser is ContactUser)
                resource.StartingURL.Value = UrlHelper.GetUrl("/incidentcontacts/contact/iperson/" + context.AuthenticatedUser.ID + "?maxresults=100");
            else
                resource.StartingURL.Value = UrlHelper.GetUrl("/incidents?maxresults=100");

            // The ID comes from the identity context set by authentication, not from the posted
            // data.
            resource.AuthenticatedUserID.Value = context.AuthenticatedUser.ID;
            return new ExtendedResRep(resource);
        }
        /// <summary>
        /// Handles deletion of the long session cookie from client and database.
        /// </summary>
        [ResourceDeleteHandler]
        public void DeleteHandler()
        {
            // Called with no resource data; only the current session is signed out.
            AuthenticationHelper.Logout();
        }

        /// <summary>
        /// Handles login requests.
        /// </summary>
        /// <returns><see cref="LoginResource"/> with login name.</returns>
        [ResourceGetHandler]
        public object GetHandler()
        {
            // GET reports who is signed in; it never authenticates.
            var identityContext = IoC.Container.Resolve<IdentityContext>();
            LoginResource loginResource = new LoginResource();
            if (identityContext.IsAuthenticated)
            {
                loginResource.Username.Value = identityContext.AuthenticatedUser.Username;
                return new ExtendedResRep(loginResource);
            }
            else
            {
                // When nobody is signed in the response carries only an error and no login
                // resource body.
                var resource = new ExtendedResRep();
                ValidationStringifier stringifier = new ValidationStringifier(CommonValidationLabels.LoginCannotGetWhenNotLoggedIn.ToString());
                resource.Errors = new string[] { stringifier.Message };
                return resource;
            }
        }

        /// <summary>
        /// Returned where the framework needs a blank LoginResource shape.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new LoginResource();
        }
    }
}
