/*
 * Identifies a tagged entity by an integer entity type and a numeric ID, and finds such a record
 * again through the repository. An EntityInfo may also hold a reference to the entity itself, in
 * which case its ID is read from that entity, so equality and hashing follow the entity's current
 * ID.
 */
using System;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.Automation.Tagging
{
    [Serializable]
    [Component(Name = "Automation.EntityInfoRepository")]
    public class EntityInfoRepository : RepositoryBase<EntityInfo>
    {
        public EntityInfoRepository(IDataRepository dataRepository) : base(dataRepository)
        {
        }

        /// <summary>
        /// The enum is cast to int to match the stored EntityType; the as cast turns any result
        /// that is not an EntityInfo into null.
        /// </summary>
        public virtual EntityInfo GetByTaggee(EntityType taggedType, long taggedID)
        {
            return DataRepository.FindUniqueResult(new HqlQuery(
                   "FROM EntityInfo ei WHERE (ei.EntityType = :entitytype) AND (ei.EntityID = :entityid)",
                   "entitytype", (int)taggedType, "entityid", taggedID)) as EntityInfo;
        }
    }

    [Component(Name = "Automation.EntityInfo")]
    public class EntityInfo : EntityBase
    {
        #region Private fields

        int _taggedEntityType;
        long _taggedEntityID;
        IEntity _taggedEntity;

        #endregion

        #region Constructors

        public EntityInfo() { }

        /// <summary>
        /// Keeps both the entity's ID at this moment and the entity itself; EntityID later prefers
        /// the entity.
        /// </summary>
        public EntityInfo(EntityType entityType, IEntity entity)
        {
            _taggedEntityType = (int)entityType;
            _taggedEntityID = entity.ID;
            _taggedEntity = entity;
        }

        public EntityInfo(EntityType entityType, long entityID)
        {
            _taggedEntityType = (int)entityType;
            _taggedEntityID = entityID;
        }

        #endregion

        #region Public properties

        public virtual long EntityID
        {
            // While an entity reference is held, this getter ignores the setter's value: after
            // SetEntityToTag(e), setting EntityID to 5 still reads e.ID.
            get { return _taggedEntity != null ? _taggedEntity.ID : _taggedEntityID; }
            set { _taggedEntityID = value; }
        }

        public virtual int EntityType
        {
            get { return _taggedEntityType; }
            set { _taggedEntityType = value; }
        }

        #endregion

        #region System.Object overrides

        public override bool Equals(object obj)
        {
            EntityInfo ei = obj as EntityInfo;

            if (ei == null)
                return false;

            // Without a held entity the stored ID is compared, with one its live ID; the other
            // side's EntityID getter applies the same rule.
            if (_taggedEntity == null)
            {
                return _taggedEntityType == ei.EntityType && _taggedEntityID == ei.EntityID;
            }
            else
            {
                return _taggedEntityType == ei.EntityType && _taggedEntity.ID == ei.EntityID;
            }
        }

        /// <summary>
        /// The hash uses the current EntityID, the same ID that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return _taggedEntityType.GetHashCode() ^ EntityID.GetHashCode();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Both fields change together, so the stored ID and the reference agree at the time of the
        /// call.
        /// </summary>
        public void SetEntityToTag(IEntity entity) 
        {
            _taggedEntityID = entity.ID;
            _taggedEntity = entity;
        }

        #endregion
    }
}
