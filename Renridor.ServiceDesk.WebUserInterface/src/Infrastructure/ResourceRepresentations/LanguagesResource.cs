/*
 * Lists languages as LanguageResourceFragment items, one per Language, each addressed by the
 * language's name rather than an ID. The live and deleted constructors fetch from
 * LanguageRepository with the URI's query values and share _Initialise, whose flag picks between
 * the live and the deleted name URI. The static helper tells which of the two lists a
 * RequestedResource asks for.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.DataAccess;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class LanguagesResource
        : ResourceRepresentation<LanguagesResource>
    {
        #region METHODS

        public LanguagesResource ()
        { }

        public LanguagesResource(LanguagesResourceURI resourceURI)
            : base(resourceURI)
        {
            LanguageRepository repository = IoC.Container.Resolve<LanguageRepository>();
            IQueryResult results = repository.GetByFilter(resourceURI.GetQueryValueVariables());
            // false selects the live name URI for every item.
            _Initialise(results, false);
        }
        
        public LanguagesResource(LanguagesDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            LanguageRepository repository = IoC.Container.Resolve<LanguageRepository>();
            IEnumerable results = repository.GetDeletedByFilter(resourceURI.GetQueryValueVariables());
            _Initialise(results, true);
        }

        /// <summary>
        /// True only for the deleted-languages URI; any other URI type, the live list included,
        /// gives false.
        /// </summary>
        public static bool IsRequestedResourceUriForDeletedResource(RequestedResource requestedResource)
        {
            return requestedResource.IsResourceType(typeof(LanguagesDeletedResourceURI));
        }
        #endregion

        #region HELPERS
        void _Initialise(IEnumerable entities, bool areDeleted)
        {
            List<LanguageResourceFragment> items = new List<LanguageResourceFragment>();
            foreach (Language language in entities)
            {
                // areDeleted picks the URI type: true gives LanguageLanguageNameDeletedResourceURI
                // and false gives LanguageLanguageNameResourceURI, so each entity yields exactly
                // one fragment.
                LanguageResourceFragment languageResource = !areDeleted ? new LanguageResourceFragment(new LanguageLanguageNameResourceURI(language.Name)) : (areDeleted ? new LanguageResourceFragment(new LanguageLanguageNameDeletedResourceURI(language.Name)) : null);
                if (languageResource != null)
                {
                    items.Add(languageResource);
                }
            }
            Items.Value = items.ToArray();
        }
        #endregion

        #region PROPERTIES

        public readonly Property<LanguageResourceFragment[]> Items = new Property<LanguageResourceFragment[]>();

        #endregion
    }
}
