/*
 * Lists team templates as an array of fragments, each pointing at one template by ID. The two URI
 * constructors differ in the repository query they run, for live or for deleted templates. Both
 * queries are limited to BusinessUnitType.Team and narrowed by the URI's query values. They also
 * differ in the URI kind each fragment carries. The parameterless constructor leaves Items unset.
 */
using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using System.Linq;


namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{

    public class TeamTemplatesResource : ResourceRepresentation<TeamsResource>
    {

        public readonly Property<TeamTemplateResourceFragment[]> Items = new Property<TeamTemplateResourceFragment[]>();


        public TeamTemplatesResource()
        {
        }


        public TeamTemplatesResource( TeamTemplatesResourceURI resourceURI )
            : base( resourceURI )
        {
            var templateRepository = IoC.Container.Resolve<BusinessUnitTemplateRepository>();

            var fragmentList = new List<TeamTemplateResourceFragment>();

            // The URI's query-string values go to the repository filter unchanged, and an empty
            // result gives an empty Items array rather than null.
            foreach ( BusinessUnitTemplate templateResource in templateRepository.GetFiltered( BusinessUnitType.Team, resourceURI.GetQueryValueVariables() ) )
            {
                fragmentList.Add( new TeamTemplateResourceFragment( new TeamTemplateByIdResourceURI( templateResource.ID ) ) );
            }

            Items.Value = fragmentList.ToArray();
        }


        public TeamTemplatesResource( TeamTemplatesDeletedResourceURI resourceURI )
            : base( resourceURI )
        {
            var templateRepository = IoC.Container.Resolve<BusinessUnitTemplateRepository>();

            var fragmentList = new List<TeamTemplateResourceFragment>();

            foreach ( BusinessUnitTemplate templateResource in templateRepository.GetDeletedAndFiltered( BusinessUnitType.Team, resourceURI.GetQueryValueVariables() ) )
            {
                // Deleted templates get the deleted-template URI kind, so each fragment addresses
                // its template through that kind.
                fragmentList.Add( new TeamTemplateResourceFragment( new TeamTemplateByIdDeletedResourceURI( templateResource.ID ) ) );
            }

            Items.Value = fragmentList.ToArray();
        }
    }
}
