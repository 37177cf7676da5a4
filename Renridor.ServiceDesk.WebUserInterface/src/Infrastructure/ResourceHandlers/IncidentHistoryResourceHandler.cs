/*
 * Serves a single incident history entry under four URIs: by ID, by ID for deleted incidents, and
 * the same two narrowed to teams. Each branch loads the entry by its "ID" variable and checks the
 * entry's incident. The deleted variants require the incident to be deleted, and the others
 * require it not to be. The team variants also require the incident to be assigned to the teams in
 * "TeamID". If a check passes, the representation is bound to the URI; otherwise it is empty and
 * carries a not-found label. A URI matching none of the four throws.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    using System;
    using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
    using Renridor.ServiceDesk.HelpDesk;
    using ResourceRepresentations;

    [ResourceHandler(typeof(IncidentHistoryByIDDeletedResourceURI), typeof(IncidentHistoryByIDResourceURI), typeof(IncidentHistoryIDTeamTeamIDResourceURI), typeof(IncidentHistoryIDTeamTeamIDDeletedResourceURI))]
    [Component]
    public class IncidentHistoryResourceHandler : ResourceHandlerBase
    {
        public override object GetEmptyResource()
        {
            return new IncidentHistoryResource();
        }

        [ResourceGetHandler]
        public object GetHandler()
        {
            var requestedResource = IoC.Container.Resolve<RequestedResource>();
            var identityContext = IoC.Container.Resolve<IdentityContext>();

            if (requestedResource.IsResourceType(typeof(IncidentHistoryIDTeamTeamIDDeletedResourceURI)))
            {
                var ihRepository = IoC.Container.Resolve<IncidentHistoryEntryRepository>();
                var resource = requestedResource.GetResource<IncidentHistoryIDTeamTeamIDDeletedResourceURI>();
                var incidentHistory =
                    ihRepository.GetByID(resource.GetLongUriVariableValue("ID"));
                // TeamID can carry several IDs, and they are passed together as one array to
                // IsIncidentAssignedToTeams.
                var teamIDs = resource.GetUriVariableValueArray("TeamID");

                // Rejected when the entry is missing, when its incident is not deleted, or when
                // the incident is not assigned to the given teams.
                if ((incidentHistory != null && incidentHistory.Incident.Deleted) && incidentHistory.Incident.IsIncidentAssignedToTeams(teamIDs))
                {
                    return new ExtendedResRep(new IncidentHistoryResource(resource));
                }

                var incidentDoesNotExistResource = new IncidentHistoryResource();
                // The deleted variants use the NotFoundOrUnDeleted label, because a live incident
                // is also refused here.
                return new ExtendedResRep(incidentDoesNotExistResource) { Errors = new[] { ResourceNotFoundLabels.IncidentHistoryNotFoundOrUnDeleted.ToString() } };
            }

            if (requestedResource.IsResourceType(typeof(IncidentHistoryByIDDeletedResourceURI)))
            {
                var ihRepository = IoC.Container.Resolve<IncidentHistoryEntryRepository>();
                var incidentHistory =
                    ihRepository.GetByID(requestedResource.GetResource<IncidentHistoryByIDDeletedResourceURI>().GetLongUriVariableValue("ID"));
                // The incident is checked for null before its Deleted flag is read.
                if ((incidentHistory != null) && (incidentHistory.Incident != null)
                    && incidentHistory.Incident.Deleted)
                {
                    return new ExtendedResRep(new IncidentHistoryResource(requestedResource.GetResource<IncidentHistoryByIDDeletedResourceURI>()));
                }

                var incidentDoesNotExistResource = new IncidentHistoryResource();
                return new ExtendedResRep(incidentDoesNotExistResource) { Errors = new[] { ResourceNotFoundLabels.IncidentHistoryNotFoundOrUnDeleted.ToString() } };
            }

            if (requestedResource.IsResourceType(typeof(IncidentHistoryByIDResourceURI)))
            {
                var ihRepository = IoC.Container.Resolve<IncidentHistoryEntryRepository>();
                var incidentHistory =
                    ihRepository.GetByID(requestedResource.GetResource<IncidentHistoryByIDResourceURI>().GetLongUriVariableValue("ID"));
                // This is the mirror of the deleted branch: the incident must exist and must not
                // be deleted.
                if ((incidentHistory != null) && (incidentHistory.Incident != null)
                    && !incidentHistory.Incident.Deleted)
                {
                    return new ExtendedResRep(new IncidentHistoryResource(requestedResource.GetResource<IncidentHistoryByIDResourceURI>()));
                }

                var incidentDoesNotExistResource = new IncidentHistoryResource();
                // The live variants use the NotFoundOrDeleted label.
                return new ExtendedResRep(incidentDoesNotExistResource) { Errors = new[] { ResourceNotFoundLabels.IncidentHistoryNotFoundOrDeleted.ToString() } };
            }
            
            if (requestedResource.IsResourceType(typeof(IncidentHistoryIDTeamTeamIDResourceURI)))
            {
                var ihRepository = IoC.Container.Resolve<IncidentHistoryEntryRepository>();
                var resource = requestedResource.GetResource<IncidentHistoryIDTeamTeamIDResourceURI>();
                var incidentHistory =
                    ihRepository.GetByID(resource.GetLongUriVariableValue("ID"));
                var teamIDs = resource.GetUriVariableValueArray("TeamID");

                // The live team branch requires an entry whose incident is not deleted and is
                // assigned to at least the given teams, as IsIncidentAssignedToTeams decides.
                if ((incidentHistory != null) 
                    && (!incidentHistory.Incident.Deleted 
                    && incidentHistory.Incident.IsIncidentAssignedToTeams(teamIDs)))
                {
                    return new ExtendedResRep(new IncidentHistoryResource(resource));
                }

                var incidentDoesNotExistResource = new IncidentHistoryResource();
                return new ExtendedResRep(incidentDoesNotExistResource)
                {
                    Errors = 
                    new[] { ResourceNotFoundLabels.IncidentHistoryNotFoundOrDeleted.ToString() }
                };
            }

            // Reached only when the URI matches none of the four branches above.
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);
        }
    }
}
