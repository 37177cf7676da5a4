/*
 * Builds a list of user templates from the UserTemplateRepository resolved from IoC.Container and
 * wraps each one as a UserTemplateResource addressed by its ID. The plain URI filters by the URI's
 * query values and links each template by its regular by-ID URI. The deleted URI takes every
 * deleted template, ignores any query values, and links each one by its deleted by-ID URI. The
 * parameterless constructor leaves Items unassigned.
 */
#region

using System.Collections.Generic;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

#endregion

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class UserTemplatesResource : ResourceRepresentation<UserTemplatesResource>
    {
        public readonly Property<UserTemplateResource[]> Items = new Property<UserTemplateResource[]> ();

        public UserTemplatesResource ()
        {
        }

        public UserTemplatesResource ( UserTemplatesResourceURI resourceURI )
            : base(resourceURI)
        {
            var list = new List<UserTemplateResource>();
            var repository = IoC.Container.Resolve<UserTemplateRepository>();
            foreach (
                UserTemplate userTemplate in
                    repository.GetFiltered(resourceURI.GetQueryValueVariables()))
            {
                list.Add(new UserTemplateResource(new UserTemplateByIdResourceURI(userTemplate.ID)));
            }
            Items.Value = list.ToArray();
        }

        public UserTemplatesResource ( UserTemplatesDeletedResourceURI resourceURI )
            : base(resourceURI)
        {
            var list = new List<UserTemplateResource>();
            var repository = IoC.Container.Resolve<UserTemplateRepository>();
            foreach (UserTemplate userTemplate in repository.GetAllDeletedTemplates())
            {
                list.Add(new UserTemplateResource(new UserTemplateByIdDeletedResourceURI(userTemplate.ID)));
            }
            // An empty result gives an empty array, not null.
            Items.Value = list.ToArray();
        }
    }
}
