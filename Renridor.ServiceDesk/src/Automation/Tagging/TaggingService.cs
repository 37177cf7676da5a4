/*
 * Parses, validates, applies and reads back comma-separated tags on entities. Public tags are
 * shared, while private tags belong to one user. Tag links each tag to an EntityInfo record for
 * the tagged entity through EntityUserTagInfo entries held on the tag itself. It creates a tag and
 * adds it to the repository when a name is unknown. For an entity that already exists, Tag first
 * compares the requested names with the stored ones, drops links that are no longer wanted, and
 * skips names already present. The read methods fetch one tag set from the repository and join the
 * names with commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Environment;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.Automation.Tagging
{
	[Serializable]
	[Component(Name = "Automation.TaggingService")]
	public class TaggingService
	{
		/// <summary>
		/// Used to create EntityInfo and TagImpl instances, so a substitute factory can decide what
		/// gets built.
		/// </summary>
		private readonly IEntityFactory _entityFactory;
        private readonly TagRepository _tagRepository;

		internal TaggingService(IEntityFactory entityFactory, TagRepository tagRepository)
		{
			_entityFactory = entityFactory;
			_tagRepository = tagRepository;
		}
        
        /// <summary>
        /// Splits on commas, drops pieces that are completely empty, then trims each piece. For
        /// example, "a, ,b," gives "a", "" and "b": a piece made only of whitespace survives as an
        /// empty string. A null input throws.
        /// </summary>
        public static String[] GetTagsArray(String tagsInString)
        {
            String[] tag_array = tagsInString.Split(
                new String[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            for (Int32 i = 0; i < tag_array.Length; i++)
                tag_array[i] = tag_array[i].Trim();

            return tag_array;
        }

        /// <summary>
        /// Keeps the first occurrence of each name and drops empty ones. The comparison is
        /// case-sensitive, so "a, b, a, A" gives "a", "b" and "A".
        /// </summary>
        public static String[] FilterDuplicateTags(String tagsListAsString)
		{
			List<String> filtered_list = new List<String>();
            List<String> unfiltered_list = new List<String>(GetTagsArray(tagsListAsString));

            for (Int32 i = 0; i < unfiltered_list.Count; i++)
                if (!String.IsNullOrEmpty(unfiltered_list[i].Trim()) && !filtered_list.Contains(unfiltered_list[i]))
                    filtered_list.Add(unfiltered_list[i]);

			return filtered_list.ToArray();
		}

        public static ValidationResult ValidateTags(String tagsListAsString)
        {
            return ValidateTags(GetTagsArray(tagsListAsString));
        }

        /// <summary>
        /// Both lists are checked, and any private errors are appended to the public result object,
        /// which is then returned. Both arguments must be non-null because of the Trim calls.
        /// </summary>
        public static ValidationResult ValidateTags(String tagsListAsString, String tagsListAsString2)
        {
            ValidationResult public_result = ValidateTags(GetTagsArray(tagsListAsString.Trim()));
            ValidationResult private_result = ValidateTags(GetTagsArray(tagsListAsString2.Trim()));
            if (!private_result.IsValid)
                foreach (ConstraintViolation cv in private_result.Errors)
                    public_result.Errors.Add(cv);
            return public_result;
        }

		/// <summary>
		/// Each tag longer than 255 characters adds its own violation, so two long tags give two
		/// identical errors. An empty array gives a result with no errors.
		/// </summary>
		public static ValidationResult ValidateTags(String[] tags)
		{
            ValidationResult result = new ValidationResult();

            foreach (String t in tags)
                if (t.Length > 255)
                {
                    result.Errors.Add(new ConstraintViolation(CommonValidationLabels.PropertyMustNotExceed, "Tag", 255u));
                }
                    
		    return result;
        }
		
		/// <summary>
		/// Because the private list is empty, calling this on an existing entity removes every
		/// private tag this user had on it.
		/// </summary>
		public virtual void Tag(IEntity entityToTag, EntityType etype, User user, String[] public_tags)
		{
			Tag(entityToTag, etype, user, public_tags, new String[] { });
		}

        public virtual void Tag(IEntity entityToTag, EntityType etype, User user, String[] public_tags, String[] private_tags)
        {
            // A null list counts as empty. For an existing entity, that means all of its current
            // tags of that kind are removed.
            List<String> public_tag_names = new List<String>(public_tags == null ? new String[] { } : public_tags);
            List<String> private_tag_names = new List<String>(private_tags == null ? new String[] { } : private_tags);

            // Resolved from the container at call time rather than injected, so tests must install
            // a container that can supply it.
            EntityInfoRepository eir = IoC.Container.Resolve<EntityInfoRepository>();
            EntityInfo entityInfo = null;

            // A new entity has no usable ID yet, so its record is bound to the entity object
            // itself.
            if (entityToTag.IsNew)
            {
                entityInfo = _entityFactory.CreateEntity<EntityInfo>();
                entityInfo.EntityType = (int)etype;
                entityInfo.SetEntityToTag(entityToTag);
            }
            else
            {
                // An existing entity without a stored record gets a new one keyed by its ID.
                entityInfo = eir.GetByTaggee(etype, entityToTag.ID);
                if (entityInfo == null)
                {
                    entityInfo = _entityFactory.CreateEntity<EntityInfo>();
                    entityInfo.EntityType = (int)etype;
                    entityInfo.EntityID = entityToTag.ID;
                }
            }

            // Reconciliation runs only for existing entities. For example, with stored {a, b} and
            // requested [b, c], the link for a is removed, b is dropped from the list, and only c
            // is added below.
            if (!entityToTag.IsNew)
            {
                IQueryResult public_tag_names_for_public_entity = _tagRepository.GetPublicTagsForTaggedEntity(entityToTag, etype);
                IQueryResult private_tag_names_for_public_entity = _tagRepository.GetPrivateTagsForTaggedEntityByUser(entityToTag, etype, user);

                // Only the first matching link is removed before the loop breaks, so one tag can
                // lose at most one link per call.
                foreach (TagImpl t in public_tag_names_for_public_entity)
                    if (!public_tag_names.Contains(t.Name))
                    {
                        foreach (EntityUserTagInfo eut in t.EntityUserTaggingInfo)
                            if (eut.IsPublic && eut.Tag == t && eut.TaggedEntity.Equals(entityInfo))
                            {
                                t.EntityUserTaggingInfo.Remove(eut);
                                break;
                            }
                    }
                    else
                        public_tag_names.Remove(t.Name);

                // Same as the public pass, except that a link must also belong to this user's ID.
                // Other users' private tags are left alone.
                foreach (TagImpl t in private_tag_names_for_public_entity)
                    if (!private_tag_names.Contains(t.Name))
                    {
                        foreach (EntityUserTagInfo eut in t.EntityUserTaggingInfo)
                            if (!eut.IsPublic && eut.Tag == t && eut.TaggedEntity.Equals(entityInfo) && eut.User.ID == user.ID)
                            {
                                t.EntityUserTaggingInfo.Remove(eut);
                                break;
                            }
                    }
                    else
                        private_tag_names.Remove(t.Name);
            }

            // Each name still in the list gets a new link. An unknown name first becomes a new tag
            // stamped with the provider's current time.
            foreach (String t in public_tag_names)
            {
                TagImpl tag = _tagRepository.GetByName(t) as TagImpl;
                if (tag == null)
                {
                    tag = _entityFactory.CreateEntity<TagImpl>();
                    tag.Name = t;
                    tag.CreatedOn = IoC.Container.Resolve<IDateTimeProvider>().CurrentTime;
                    _tagRepository.Add(tag);
                }

                // The true flag marks the link as public. The private loop below passes false.
                EntityUserTagInfo eut = new EntityUserTagInfo(user, entityInfo, true, tag);
                tag.EntityUserTaggingInfo.Add(eut);
            }

            foreach (String t in private_tag_names)
            {
                TagImpl tag = _tagRepository.GetByName(t) as TagImpl;
                if (tag == null)
                {
                    tag = _entityFactory.CreateEntity<TagImpl>();
                    tag.Name = t;
                    tag.CreatedOn = IoC.Container.Resolve<IDateTimeProvider>().CurrentTime;
                    _tagRepository.Add(tag);
                }

                EntityUserTagInfo eut = new EntityUserTagInfo(user, entityInfo, false, tag);
                tag.EntityUserTaggingInfo.Add(eut);
            }
        }
        
        /// <summary>
        /// New entities return an empty string without querying the repository. The other four
        /// getters follow the same steps and differ only in which repository query they call.
        /// </summary>
        public virtual String GetPublicTagsAsStringForTaggedEntity(IEntity entity, EntityType type)
        {
            if (entity.IsNew)
                return String.Empty;

            IQueryResult tags = _tagRepository.GetPublicTagsForTaggedEntity(entity, type);
            StringBuilder sb = new StringBuilder();

            foreach (ITag tag in tags)
                if (!String.IsNullOrEmpty(tag.Name))
                    sb.Append(tag.Name + ", ");

            // With tags "tag1" and "tag2", the builder holds "tag1, tag2, ". Trim gives "tag1,
            // tag2,", and TrimEnd gives "tag1, tag2".
            return sb.ToString().Trim().TrimEnd(",".ToCharArray());
        }

        /// <summary>
        /// Uses the repository's "all tags with user" query.
        /// </summary>
        public virtual String GetAllTagsAsStringForTaggedEntityWithUser(IEntity taggedEntity, EntityType taggedEntityType, User user)
        {
            if (taggedEntity.IsNew)
                return String.Empty;

            IQueryResult tags = _tagRepository.GetAllTagsForTaggedEntityWithUser(taggedEntity, taggedEntityType, user);
            StringBuilder sb = new StringBuilder();

            foreach (ITag tag in tags)
                if (!String.IsNullOrEmpty(tag.Name))
                    sb.Append(tag.Name + ", ");

            return sb.ToString().Trim().TrimEnd(",".ToCharArray());

        }

        /// <summary>
        /// Uses the repository's "all tags by user" query.
        /// </summary>
        public virtual String GetAllTagsAsStringForTaggedEntityByUser(IEntity taggedEntity, EntityType taggedEntityType, User user)
        {
            if (taggedEntity.IsNew)
                return String.Empty;

            IQueryResult tags = _tagRepository.GetAllTagsForTaggedEntityByUser(taggedEntity, taggedEntityType, user);
            StringBuilder sb = new StringBuilder();

            foreach (ITag tag in tags)
                if (!String.IsNullOrEmpty(tag.Name))
                    sb.Append(tag.Name + ", ");

            return sb.ToString().Trim().TrimEnd(",".ToCharArray());

        }

        /// <summary>
        /// Only public tags tied to the given user.
        /// </summary>
        public virtual String GetPublicTagsAsStringForTaggedEntityByUser(IEntity taggedEntity, EntityType taggedEntityType, User user)
        {
            if (taggedEntity.IsNew)
                return String.Empty;

            IQueryResult tags = _tagRepository.GetPublicTagsForTaggedEntityByUser(taggedEntity, taggedEntityType, user);
            StringBuilder sb = new StringBuilder();

            foreach (ITag tag in tags)
                if (!String.IsNullOrEmpty(tag.Name))
                    sb.Append(tag.Name + ", ");

            return sb.ToString().Trim().TrimEnd(",".ToCharArray());
        }

        /// <summary>
        /// Only the given user's private tags.
        /// </summary>
        public virtual String GetPrivateTagsAsStringForTaggedEntityByUser(IEntity taggedEntity, EntityType taggedEntityType, User user)
        {
            if (taggedEntity.IsNew)
                return String.Empty;

            IQueryResult tags = _tagRepository.GetPrivateTagsForTaggedEntityByUser(taggedEntity, taggedEntityType, user);
            StringBuilder sb = new StringBuilder();

            foreach (ITag tag in tags)
                if (!String.IsNullOrEmpty(tag.Name))
                    sb.Append(tag.Name + ", ");

            return sb.ToString().Trim().TrimEnd(",".ToCharArray());

        }   
	}
}
