/*
 * Registers a new contact from submitted registration data, building it from the contact template
 * named by the URI ID. POST signs in as the system user when no one is authenticated. It then runs
 * the password, email and template-based checks inside one transaction and commits only if all
 * pass. The finally block logs the system user out again, so the elevated identity lasts only for
 * this method's work. GET returns a blank registration resource for the same URI.
 */
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.WebUserInterface.Desktops;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using System.Net;
using System;


namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [ResourceHandler(typeof(RegisterContactIDResourceURI))]
    [Component]
    public class RegisterContactResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new RegisterContactIDResourceURI();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            return GetResourceBase();
        }


        [ResourcePostHandler]
        public object PostHandler(RegisterContactResource data)
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            var identityContext = IoC.Container.Resolve<IdentityContext>();
            try
            {
                // Anonymous callers are switched to the system user for the rest of this method.
                if (!identityContext.IsAuthenticated)
                {
                    identityContext.AuthenticateAsSystemUser();
                }

                var unitOfWork = IoC.Container.Resolve<IUnitOfWork>();

                using (var transaction = unitOfWork.BeginTransaction())
                {
                    // Checked only when both values are present; trimming means "abc " and "abc"
                    // match.
                    if (data.Password.Value != null && data.RepeatPassword.Value != null && data.Password.Value.Trim() != data.RepeatPassword.Value.Trim())
                    {
                        Logger.Warn(this, "Registering new Contact failed. Password and repeated password do not match.");
                        return new ExtendedResRep(data) { Errors = new string[] { new ValidationStringifier(RegisterContactLabels.PasswordsDontMatch.ToString()).Message } };
                    }

                    // Checks run in a fixed order: passwords, then email validity, then email
                    // match. The first failure returns the posted data with a single error, and
                    // returning here skips Commit, so nothing is saved.
                    var validEmailSpecification = new ValidEmailSpecification(false);
                    if (!validEmailSpecification.IsSatisfiedBy(data.Email.Value))
                    {
                        Logger.Warn(this, "Registering new Contact failed. Not valid email entered.");
                        return new ExtendedResRep(data) { Errors = new string[] { new ValidationStringifier(RegisterContactLabels.EmailIsRequired.ToString()).Message } };
                    }

                    if (data.Email.Value != null && data.RepeatEmail.Value != null && data.Email.Value.Trim() != data.RepeatEmail.Value.Trim())
                    {
                        Logger.Warn(this, "Registering new Contact failed. Email and repeated email do not match.");
                        return new ExtendedResRep(data) { Errors = new string[] { new ValidationStringifier(RegisterContactLabels.EmailsDontMath.ToString()).Message } };
                    }

                    // Create contact as copy of the prepopulated contact template
                    var contactTemplateRepository = IoC.Container.Resolve<ContactTemplateRepository>();
                    // The URI ID names the contact template, not a contact; CopyTo then applies
                    // the posted data on top of the template's values.
                    var contactTemplateID = requestedResource.GetResource<RegisterContactIDResourceURI>().GetLongUriVariableValue("ID");
                    var contactTemplate = contactTemplateRepository.GetByID(contactTemplateID);
                    var contact = contactTemplate.ConstructEntity();

                    data.CopyTo(contact);
                    var validationResult = contact.ValidateForCheckin();
                    if (!validationResult.IsValid)
                    {
                        string message = new ValidationStringifier(validationResult).Message;
                        Logger.Warn(this, "Registering new Contact failed. Contact did not passed validation: [{0}], ", message);
                        return new ExtendedResRep(data) { Errors = new string[] { message } };
                    }

                    // Set after validation, so only a contact that goes on to be added and
                    // committed is marked to send the user-creation notification.
                    contact.InternalSendNotification = SendUserNotificationType.SendForUserOnUserCreate;

                    var repository = IoC.Container.Resolve<IDataRepository>();
                    repository.Add(contact);
                    transaction.Commit();

                    // Writing the new ID back into the posted data lets the 201 response carry it.
                    data.ID.Value = contact.ID;
                    Logger.Info(this, "Registered new Contact with ID: [{0}] and username: [{1}]", contact.ID, contact.Username);
                }
            }
            catch (Exception exception)
            {
                Logger.Error(this, exception, "Error while registering new Contact.");
                // Errors are logged and rethrown unchanged; the finally block still runs.
                throw;
            }
            finally
            {
                // This logs out whenever the current user is the system user at this point,
                // including one already signed in as the system user before the call. It also runs
                // on every early return above.
                if (identityContext.AuthenticatedUser.IsSystemUser)
                {
                    identityContext.Logout();
                }
            }
           
            SetStatusCode(HttpStatusCode.Created);
            return new ExtendedResRep(data);
        }


        private static ExtendedResRep GetResourceBase()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();

            if (requestedResource.IsResourceType(typeof(RegisterContactIDResourceURI)))
            {
                return new ExtendedResRep(new RegisterContactResource(requestedResource.GetResource<RegisterContactIDResourceURI>()));
            }
            else
            {
                // Only the registration URI is handled; anything else is an error.
                throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
            }
        }
    }
}
