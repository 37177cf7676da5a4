/*
 * Entity factory that returns a registered object for a type when one has been set, and otherwise
 * resolves the type from the IoC container. The tests pass it to TaggingService so they can
 * control what CreateEntity hands back.
 */
using System;
using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.Automation.Tagging
{
    public class FakeEntityFactory : IEntityFactory
    {
        public void SetRemapedCreation(Type type, Object obj)
        {
            // Registering the same type again replaces the earlier object.
            _remapCreatedObjects[type] = obj;
        }

        public TEntityType CreateEntity<TEntityType>() where TEntityType : IEntity
        {
            if (_remapCreatedObjects.ContainsKey(typeof(TEntityType)))
                return (TEntityType)_remapCreatedObjects[typeof(TEntityType)];

            return IoC.Container.Resolve<TEntityType>();
        }

        private Dictionary<Type, Object> _remapCreatedObjects = new Dictionary<Type, Object>();
    }
}
