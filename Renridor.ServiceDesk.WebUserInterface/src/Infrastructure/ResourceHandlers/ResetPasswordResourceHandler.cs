/*
 * Completes a password reset. GET returns a blank ResetPasswordResource. PUT finds the user by the
 * GUID token in the URI, checks that the two entered passwords match, and then stores the new
 * password and clears the token in one transaction. An unauthenticated caller is signed in as the
 * system user for the length of the PUT, and the finally block signs that session out again. Every
 * failure path except a check-in validation failure returns the same generic PasswordResetFailed
 * message, with the specific reason written only to the log.
 */
using System;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.WebUserInterface.Desktops;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(false, false, typeof(ResetPasswordGUIDResourceURI), typeof(ResetPasswordResourceURI))]
    public class ResetPasswordResourceHandler : ResourceHandlerBase
    {
        #region GET handler (entity by id and function based)

        [ResourceGetHandler]
        public object GetHandler()
        {
            return GetResourceBase();
        }

        public override object GetEmptyResource()
        {
            return new ResetPasswordResource();
        }

        #endregion

        #region PUT handler

        [ResourcePutHandler]
        public object PutHandler(ResetPasswordResource resource)
        {
            // Resolved before the try so the finally block can reach it; an unauthenticated caller
            // is switched to the system user before the lookup and save below.
            var identityContext = IoC.Container.Resolve<IdentityContext>();
            if (!identityContext.IsAuthenticated)
            {
                identityContext.AuthenticateAsSystemUser();
            }

            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            string guid = requestedResource.GetResource<ResetPasswordGUIDResourceURI>().GetUriVariableValue("GUID");
            if (string.IsNullOrEmpty(guid))
            {
                Logger.Warn(this, "Password reset failed. Guid (token) is not provided.");
                return new ExtendedResRep
                       {
                           Errors = new[] { new ValidationStringifier(ResetPasswordLabels.PasswordResetFailed.ToString()).Message }
                       };
            }

          
            try
            {
                var userRepository = IoC.Container.Resolve<UserRepository>();
                // new Guid throws FormatException on a malformed token, and the catch below turns
                // that into the generic failure message.
                var user = userRepository.GetByResetPasswordGuid(new Guid(guid));
                if (user == null || user.Deleted)
                {
                    Logger.Warn(this, "Password reset failed. Person not defined or is deleted.");
                    return new ExtendedResRep
                    {
                        Errors = new[] { new ValidationStringifier(ResetPasswordLabels.PasswordResetFailed.ToString()).Message }
                    };
                }

                // Both values are trimmed before comparing and saving, so leading or trailing
                // spaces are neither required to match nor stored; a null Password or
                // RepeatPassword value throws here and also ends in the generic failure.
                if (resource.Password.Value.Trim() != resource.RepeatPassword.Value.Trim())
                {
                    Logger.Warn(this, "Password reset failed. Password and repeat password do not match.");
                    return new ExtendedResRep
                    {
                        Errors = new[] { new ValidationStringifier(ResetPasswordLabels.PasswordResetFailed.ToString()).Message }
                    };
                }

                var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();
                using (var transaction = unitOfWork.BeginTransaction())
                {
                    // Because the reset GUID is cleared together with setting the new password,
                    // once committed the token is no longer stored on the user.
                    user.ResetPasswordGUID = Guid.Empty;
                    user.Password = new Password(resource.Password.Value.Trim());

                    var res = user.ValidateForCheckin();
                    // Returning here skips Commit, so the using block disposes the transaction
                    // uncommitted; the entity's own validation messages are returned instead of
                    // the generic one.
                    if (!res.IsValid)
                    {
                        return new ExtendedResRep { Errors = new[] { new ValidationStringifier(res).Message } };
                    }
                  
                    transaction.Commit();

                    Logger.Info(this, "Password reset successful.");
                }
            }
            catch (Exception ex)
            {
                Logger.Error(this, ex, "Exception while resseting password.");
                return new ExtendedResRep
                {
                    Errors = new[] { new ValidationStringifier(ResetPasswordLabels.PasswordResetFailed.ToString()).Message }
                };
            }
            finally
            {
                // This runs on every exit path, including validation returns and exceptions. It
                // logs out the session when the authenticated user is the system user.
                if (identityContext.AuthenticatedUser.IsSystemUser)
                {
                    identityContext.Logout();
                }
            }

            // Null is returned only after a successful commit.
            return null;
        }

        #endregion

        private static ExtendedResRep GetResourceBase()
        {
            var resource = new ResetPasswordResource();
            return new ExtendedResRep(resource);
        }
    }
}
