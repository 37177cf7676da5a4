/*
 * Records that a user applied a tag to an entity, whether the tagging is public, and when it
 * happened. The tagged entity is held as an EntityInfo, which the first constructor looks up
 * through EntityInfoRepository or creates through IEntityFactory, while the second takes one
 * ready-made; both stamp the time from IDateTimeProvider.
 */
using System;

using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Environment;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using NVelocity.Runtime;

namespace Renridor.ServiceDesk.Automation.Tagging
{
    [Component(Name = "Automation.EntityUserTagInfo")]
    public class EntityUserTagInfo
    {
        private User _user;
        private EntityInfo _taggedEntity;
        private TagImpl _tag;
        private bool _isPublic;
        private DateTime _timeStamp;

        public EntityUserTagInfo()
        {
        }

        public EntityUserTagInfo(User user
                               ,IEntity taggedEntity
                               ,EntityType taggedEntityType
                               ,bool isPublic
                               ,TagImpl tag)
        {
            _user = user;

            // The lookup below keys on taggedEntity.ID, so an entity that IsNew is rejected with
            // RuntimeException before any container call; such an entity goes through the other
            // constructor with an EntityInfo instead.
            if (taggedEntity.IsNew)
                throw new RuntimeException("Cannot tag new entites via this constructor, use other one.");

            // if auditentityID = 0, we need to create a new auditentity, giving back the new ID.
            EntityInfoRepository repo = IoC.Container.Resolve<EntityInfoRepository>();
            EntityInfo auditEntity = repo.GetByTaggee(taggedEntityType, taggedEntity.ID);
            // A freshly created EntityInfo carries only type and ID, without a reference to the
            // entity, and nothing here saves it.
            if (auditEntity == null)
            {
                IEntityFactory factory = IoC.Container.Resolve<IEntityFactory>();
                auditEntity = factory.CreateEntity<EntityInfo>();
                auditEntity.EntityType = (int)taggedEntityType;
                auditEntity.EntityID = taggedEntity.ID;
            }
            _taggedEntity = auditEntity;

            _tag = tag; 
            _isPublic = isPublic;
            // The time comes from the resolved IDateTimeProvider rather than the system clock
            // directly.
            _timeStamp = IoC.Container.Resolve<IDateTimeProvider>().CurrentTime;
        }

        public EntityUserTagInfo(User user, EntityInfo entityInfo, bool isPublic, TagImpl tag)
        {
            _user = user;
            _taggedEntity = entityInfo;
            _tag = tag;
            _isPublic = isPublic;
            _timeStamp = IoC.Container.Resolve<IDateTimeProvider>().CurrentTime;
        }

        #region Public Properties

        public virtual User User
        {
            get { return _user; }
            protected set { _user = value; }
        }
        
        public virtual EntityInfo TaggedEntity
        {
            get { return _taggedEntity; }
            protected set { _taggedEntity = value; }
        }

        public virtual TagImpl Tag
        {
            get { return _tag; }
            protected set { _tag = value; }
        }

        public virtual bool IsPublic
        {
            get { return _isPublic; }
            protected set { _isPublic = value; }
        }

        public virtual DateTime TimeStamp
        {
            get { return _timeStamp; }
            protected set { _timeStamp = value; }
        }

        #endregion

        #region System.Object overrides

        public override bool Equals(object obj)
        {
            EntityUserTagInfo euti = obj as EntityUserTagInfo;
            if (euti == null)
                return false;

            // User and tag are compared with ==, the entity by its type and EntityID, so two
            // records for the same user, tag and entity are equal even when IsPublic or TimeStamp
            // differ.
            return  _user == euti.User
                && _taggedEntity.EntityID == euti.TaggedEntity.EntityID
                && _taggedEntity.EntityType == euti.TaggedEntity.EntityType
                && _tag ==  euti.Tag;
        }

        public override int GetHashCode()
        {
            // Hashes the same three parts Equals compares; EntityInfo's own hash is built from its
            // type and EntityID.
            return _user.GetHashCode() 
                 ^ _tag.GetHashCode() 
                 ^ _taggedEntity.GetHashCode();
        }

        #endregion
    }
}
