/*
 * Holds the basic fields of a Language (name, default flag, deleted flag and timestamps) as a
 * resource representation. Each constructor resolves a Language from the URI type or creates an
 * empty one, then calls the virtual Initialise. CopyTo writes editable fields back to an entity
 * and stamps the modification time.
 */
using System;
using Renridor.ServiceDesk.WebUserInterface.ResourceDefinitions;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceHandlers;
using Renridor.ServiceDesk.HelpDesk.Configuration;
using Renridor.ServiceDesk.Infrastructure.Environment;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class LanguageResourceFragment : EntityResourceRepresentation<Language, LanguageResource>
    {
        public readonly Property<string> LanguageName = new Property<string>();
        public readonly Property<bool> Default = new Property<bool>();
        public readonly Property<bool> IsDeleted = new Property<bool>();

        public readonly Property<DateTime> CreatedOn = new Property<DateTime>();
        public readonly Property<DateTime> ModifiedOn = new Property<DateTime>();

        /// <summary>
        /// With no URI, or with the collection URI, the fragment describes a new, empty Language
        /// from the entity factory.
        /// </summary>
        public LanguageResourceFragment()
        {
            var ef = IoC.Container.Resolve<IEntityFactory>();
            Initialise(ef.CreateEntity<Language>());
        }

        public LanguageResourceFragment(LanguageResourceURI resourceURI)
            : base(resourceURI)
        {
            var ef = IoC.Container.Resolve<IEntityFactory>();
            Initialise(ef.CreateEntity<Language>());
        }

        public LanguageResourceFragment(LanguageLanguageNameResourceURI resourceURI)
            : base(resourceURI)
        {
            var rep = IoC.Container.Resolve<LanguageRepository>();
            var language = (Language)rep.GetNotDeletedByName(resourceURI.GetUriVariableValue("LanguageName"));
            // When no non-deleted language has the given name, the fragment falls back to the
            // first language returned by GetAllLanguages.
            if (language == null)
            {
                language = rep.GetAllLanguages()[0] as Language;
            }
            Initialise(language);
        }

        public LanguageResourceFragment(LanguageLanguageNameDeletedResourceURI resourceURI)
            : base(resourceURI)
        {
            var rep = IoC.Container.Resolve<LanguageRepository>();
            Initialise(rep.GetDeletedByName(resourceURI.GetUriVariableValue("LanguageName")));
        }


        /// <summary>
        /// Only entities with ID 0, which are not yet saved, take the name. Existing languages keep
        /// their name, while the deleted flag and modification time are always updated.
        /// </summary>
        public virtual void CopyTo(Language entity)
        {
            if (entity.ID == 0) // Name cannot be changed.
            {
                entity.Name = LanguageName.Value;
            }
            entity.Deleted = IsDeleted.Value;
            entity.ModifiedOn = IoC.Container.Resolve<IDateTimeProvider>().CurrentTime;
        }


        /// <summary>
        /// Initialise also records the entity as RepresentedEntity, and the other properties are
        /// copied from that same entity.
        /// </summary>
        protected virtual void Initialise(Language entity)
        {
            RepresentedEntity = entity;
            ID.Value = entity.ID;
            ModifiedOn.Value = entity.ModifiedOn;
            CreatedOn.Value = entity.CreatedOn;
            LanguageName.Value = entity.Name;
            // True when this language's ID equals the configured default language ID in
            // OptionsService.
            Default.Value = entity.ID == IoC.Container.Resolve<OptionsService>().DefaultLanguage;
            IsDeleted.Value = entity.Deleted;
        }
    }
}
