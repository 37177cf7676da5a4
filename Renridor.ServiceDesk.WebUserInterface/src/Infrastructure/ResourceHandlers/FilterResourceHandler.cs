/*
 * Serves saved views (PredefinedView entities) through GET, POST, PUT and DELETE, either by plain
 * ID or by an ID scoped to a user given as MyID in the URI. The user-scoped routes look the view
 * up with GetByIDAndUser, so a view that is not returned for that user is treated as absent or not
 * authorised. Each handler resolves its repositories and the requested resource from the IoC
 * container on every call. Failures come back as an ExtendedResRep with a localized message in
 * Errors, and writes commit only after ValidateForCheckin passes.
 */
using System;
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [ResourceHandler(typeof(FilterResourceURI),
        typeof(FilterIUserMyIDResourceURI),
        typeof(ViewByIdResourceURI),
        typeof(FilterIDIUserMyIDResourceURI)
        )]
    [Component]
    public class FilterResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new FilterResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            RequestedResource resource = IoC.Container.Resolve<RequestedResource>();

            // By plain ID the view only has to exist. The returned resource is built from the URI,
            // and the loaded view is used only as an existence check.
            if (resource.IsResourceType(typeof(ViewByIdResourceURI)))
            {
                PredefinedViewRepository rep = IoC.Container.Resolve<PredefinedViewRepository>();
                PredefinedView view = rep.GetByID(resource.GetResource<ViewByIdResourceURI>().GetLongUriVariableValue("ID"));

                if (view != null)
                {
                    return new ExtendedResRep(new FilterResource(resource.GetResource<ViewByIdResourceURI>()));
                }

                FilterResource emptyResource = new FilterResource();
                return new ExtendedResRep(emptyResource)
                {
                    Errors = new string[] {ResourceNotFoundLabels.ViewNotFoundOrDeleted.ToString()}
                };

            }
			// For a user-scoped read, MyID is resolved to a user and passed along with the ID. A
			// view not returned for that user gets the same not-found message as a missing one.
			if (resource.IsResourceType(typeof(FilterIDIUserMyIDResourceURI)))
			{
				long resourceId = resource.GetResource<FilterIDIUserMyIDResourceURI>().GetLongUriVariableValue("ID");
				long loggedInUserId = resource.GetResource<FilterIDIUserMyIDResourceURI>().GetLongUriVariableValue("MyID");

				UserRepository userRepository = IoC.Container.Resolve<UserRepository>();
				PredefinedViewRepository rep = IoC.Container.Resolve<PredefinedViewRepository>();
				PredefinedView view = rep.GetByIDAndUser(resourceId, userRepository.GetByID(loggedInUserId));
				
				if (view != null)
				{
					return new ExtendedResRep(new FilterResource(resource.GetResource<FilterIDIUserMyIDResourceURI>()));
				}

				FilterResource emptyResource = new FilterResource();
				return new ExtendedResRep(emptyResource)
				{
					Errors = new string[] { ResourceNotFoundLabels.ViewNotFoundOrDeleted.ToString() }
				};
			}

			// The collection and user-only URI shapes fall through to an empty FilterResource with
			// no error.
			return new ExtendedResRep(new FilterResource());
        }


    	[ResourcePostHandler]
        public object PostHandler(FilterResource data)
        {
            long newID;

            IUnitOfWork work = IoC.Container.Resolve<IUnitOfWork>();
            using (ITransaction t = work.BeginTransaction())
            {
                // On failed validation the method returns inside the using block, before Add and
                // Commit, and echoes the submitted data with the message.
                var fctory = IoC.Container.Resolve<IEntityFactory>();
                var newFilter = fctory.CreateEntity<PredefinedView>();
                data.CopyTo(newFilter);
                var validationResult = newFilter.ValidateForCheckin();
                if (validationResult.IsValid == false)
				{
					return new ExtendedResRep(data)
					{
						Errors = new string[] { new ValidationStringifier(validationResult).Message }
					};
                }
                IDataRepository rep = IoC.Container.Resolve<IDataRepository>();
                rep.Add(newFilter);
                t.Commit();
                // The 201 response points at the plain by-ID URI for the new view, whatever URI
                // shape the POST used.
                newID = newFilter.ID;
            }
			SetStatusCode(System.Net.HttpStatusCode.Created);
            return
                new ExtendedResRep(new FilterResource(new ViewByIdResourceURI(newID)));
        }

        [ResourcePutHandler]
        public object PutHandler(FilterResource data)
        {
            RequestedResource resource = IoC.Container.Resolve<RequestedResource>();

			// A plain update does the lookup, copy, validation and save in one transaction. A
			// missing view returns the not-found message without Commit.
			if (resource.IsResourceType(typeof(ViewByIdResourceURI)))
			{
				long id = resource.GetResource<ViewByIdResourceURI>().GetLongUriVariableValue("ID");

				IUnitOfWork work = IoC.Container.Resolve<IUnitOfWork>();
				using (ITransaction t = work.BeginTransaction())
				{

					PredefinedViewRepository rep = IoC.Container.Resolve<PredefinedViewRepository>();
					var template = rep.GetByID(id);
					if (template == null)
					{
						return new ExtendedResRep(new FilterResource()) { Errors = new string[] { ResourceNotFoundLabels.ViewNotFoundOrDeleted.ToString() } };
					}

					data.CopyTo(template);
					// A failed check here returns an ExtendedResRep holding only the message, not
					// the submitted data.
					var validationResult = template.ValidateForCheckin();
					if (validationResult.IsValid == false)
					{
						return new ExtendedResRep()
						{
							Errors = new string[] { new ValidationStringifier(validationResult).Message }
						};
					}

					IDataRepository rep2 = IoC.Container.Resolve<IDataRepository>();
					rep2.Add(template);
					t.Commit();
				}
			}
			else if (resource.IsResourceType(typeof(FilterIDIUserMyIDResourceURI)))
			{
				// A user-scoped update gives a view not returned for this user the not-authorised
				// message rather than not-found; otherwise its steps match the plain update.
				long resourceId = resource.GetResource<FilterIDIUserMyIDResourceURI>().GetLongUriVariableValue("ID");
				long loggedInUserId = resource.GetResource<FilterIDIUserMyIDResourceURI>().GetLongUriVariableValue("MyID");

				IUnitOfWork work = IoC.Container.Resolve<IUnitOfWork>();
				using (ITransaction t = work.BeginTransaction())
				{
					UserRepository userRepository = IoC.Container.Resolve<UserRepository>();
					PredefinedViewRepository rep = IoC.Container.Resolve<PredefinedViewRepository>();
					var template = rep.GetByIDAndUser(resourceId, userRepository.GetByID(loggedInUserId));
					if (template == null)
					{
						return new ExtendedResRep()
						{
							Errors = new string[] { ResourceNotFoundLabels.HomeNotAuthorisedToSee.ToString() }
						};
					}

					data.CopyTo(template);
					var validationResult = template.ValidateForCheckin();
					if (validationResult.IsValid == false)
					{
						return new ExtendedResRep()
						{
							Errors = new string[] { new ValidationStringifier(validationResult).Message }
						};
					}

					IDataRepository rep2 = IoC.Container.Resolve<IDataRepository>();
					rep2.Add(template);
					t.Commit();
				}
			}

			// Both branches, and any other URI type, return no body, and no status code is set
			// here.
			return null;
        }

        [ResourceDeleteHandler]
        public object DeleteHandler()
        {
            IdentityContext identityContext = IoC.Container.Resolve<IdentityContext>();
            RequestedResource resource = IoC.Container.Resolve<RequestedResource>();

            // A plain delete goes straight to DefaultDeleteHandler with every ID in the URI.
            if (resource.IsResourceType(typeof(ViewByIdResourceURI)))
            {
                long[] idArray = resource.GetResource<ViewByIdResourceURI>().GetUriVariableValueArray("ID");
                return DefaultDeleteHandler<PredefinedView>(idArray);
            }
            else if (resource.IsResourceType(typeof(FilterIDIUserMyIDResourceURI)))
            {

                long[] idArray = resource.GetResource<FilterIDIUserMyIDResourceURI>().GetUriVariableValueArray("ID");
                long loggedInUserId = resource.GetResource<FilterIDIUserMyIDResourceURI>().GetLongUriVariableValue("MyID");
                UserRepository userRepository = IoC.Container.Resolve<UserRepository>();

                // Every ID is checked against the user before any deletion, so one view not
                // returned for this user rejects the whole batch.
                foreach (long var in idArray)
                {
                    PredefinedViewRepository rep = IoC.Container.Resolve<PredefinedViewRepository>();
                    if (rep.GetByIDAndUser(var, userRepository.GetByID(loggedInUserId)) == null)
                    {
                        return new ExtendedResRep()
                        {
                            Errors = new string[] { ResourceNotFoundLabels.HomeNotAuthorisedToSee.ToString() }
                        };
                    }
                }
                return DefaultDeleteHandler<PredefinedView>(idArray);
            }
			// Any URI shape other than the two by-ID forms is answered with 400 and no body.
			SetStatusCode(System.Net.HttpStatusCode.BadRequest);
    		return null;
        }
    }
}
