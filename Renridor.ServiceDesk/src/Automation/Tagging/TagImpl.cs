/*
 * A named tag entity with a creation time and the set of user taggings that use it.
 */
using System;
using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;


namespace Renridor.ServiceDesk.Automation.Tagging
{
    [Component(Name = "Automation.Tag")]
    public class TagImpl : EntityBase, ITag
    {
        private string _name;
        private DateTime _createdOn;
        /// <summary>
        /// The HashSet relies on EntityUserTagInfo's Equals and GetHashCode, so one user tagging
        /// the same entity with this tag is stored once.
        /// </summary>
        private ISet<EntityUserTagInfo> _enEntityUserTagInfos = new HashSet<EntityUserTagInfo>();

        public TagImpl()
        { }

        public virtual string Name
        {
            get { return _name; }
            // Name and CreatedOn have internal setters, so only this assembly can change them.
            internal set { _name = value; }
        }

        public ISet<EntityUserTagInfo> EntityUserTaggingInfo
        {
            get { return _enEntityUserTagInfos; }
            protected set { _enEntityUserTagInfos = value; }
        }

        public DateTime CreatedOn
        {
            get { return _createdOn; }
            internal set { _createdOn = value; }
        }
    }
}
