/*
 * Answers GET requests for incident history collections under four URI types: all histories, all
 * deleted histories, and per-team live and deleted variants. The team routes first load the
 * business unit by TeamID and reject it unless it exists, is not deleted and is of the Agent type.
 * Every success builds the representation from the matched URI, and an unmatched type throws.
 */
using System;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers
{
    [Component]
    [ResourceHandler(typeof(IncidentHistoriesResourceURI), 
        typeof(IncidentHistoriesTeamTeamIDResourceURI),
        typeof(IncidentHistoriesDeletedResourceURI), 
        typeof(IncidentHistoriesTeamTeamIDDeletedResourceURI))]
    public class IncidentHistoriesResourceHandler : ResourceHandlerBase
    {
        /// <summary>
        /// Team routes are tested before the global ones, and each branch returns as soon as its
        /// type matches.
        /// </summary>
        [ResourceGetHandler]
        public object GetHandler()
        {
            RequestedResource requestedResource = IoC.Container.Resolve<RequestedResource>();

            //Returns the incident histories of a team by its ID (DELETED only )
            if (requestedResource.IsResourceType(typeof(IncidentHistoriesTeamTeamIDDeletedResourceURI)))
            {
                var team = IoC.Container.Resolve<BusinessUnitRepository>()
                    .GetByID(requestedResource.GetResource<IncidentHistoriesTeamTeamIDDeletedResourceURI>().
                    GetLongUriVariableValue("TeamID"));

                // The team must exist, must not be deleted and must be an Agent business unit; any
                // other unit type gets the same not-found label as a missing team. On this deleted
                // route, the deleted flag is still required to be false on the team itself.
                if (team == null || team.Deleted || team.BusinessUnitType != BusinessUnitType.Agent)
                {
                    return new ExtendedResRep(new IncidentHistoriesResource()) { Errors = new[] { ResourceNotFoundLabels.TeamNotFoundOrDeleted.ToString() } };
                }
                return
                    new ExtendedResRep(
                        new IncidentHistoriesResource(requestedResource.GetResource<IncidentHistoriesTeamTeamIDDeletedResourceURI>()));
            }
            //Returns the incident histories of a team by its ID.
            if (requestedResource.IsResourceType(typeof(IncidentHistoriesTeamTeamIDResourceURI)))
            {
                var team = IoC.Container.Resolve<BusinessUnitRepository>()
                    .GetByID(requestedResource.GetResource<IncidentHistoriesTeamTeamIDResourceURI>().GetLongUriVariableValue("TeamID"));

                // This check is the same as on the deleted route, so both team routes need a live
                // Agent team.
                if (team == null || team.Deleted || team.BusinessUnitType != BusinessUnitType.Agent)
                {
                    return new ExtendedResRep(new IncidentHistoriesResource()) { Errors = new[] { ResourceNotFoundLabels.TeamNotFoundOrDeleted.ToString() } };
                }


                return
                    new ExtendedResRep(
                        new IncidentHistoriesResource(requestedResource.GetResource<IncidentHistoriesTeamTeamIDResourceURI>()));
            }

            //Get all DELETED Incident histories
            if (requestedResource.IsResourceType(typeof(IncidentHistoriesDeletedResourceURI)))
            {
                // The global routes do no lookup and build the representation directly from the
                // URI.
                return new ExtendedResRep(new IncidentHistoriesResource(requestedResource.GetResource<IncidentHistoriesDeletedResourceURI>()));
            }

            //Get all Incident histories
            if (requestedResource.IsResourceType(typeof(IncidentHistoriesResourceURI)))
            {
                return new ExtendedResRep(new IncidentHistoriesResource(requestedResource.GetResource<IncidentHistoriesResourceURI>()));
            }

            // A URI type matching none of the four branches throws, with the resource in the
            // message.
            throw new ApplicationException("Cannot find proper initializer for resource: " + requestedResource.Resource);

        }

        /// <summary>
        /// Supplies a blank IncidentHistoriesResource.
        /// </summary>
        public override object GetEmptyResource()
        {
            return new IncidentHistoriesResource();
        }
    }
}
