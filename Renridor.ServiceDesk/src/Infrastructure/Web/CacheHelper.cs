using System.Collections.Concurrent;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.Infrastructure.Web
{
    /// <summary>
    /// The application's caches, one per key type, each kept apart per help-desk instance and per
    /// user the request acts for (a cached result belongs to the user it was made for).
    /// </summary>
    public static class CacheHelper
    {
        public enum KeyType
        {
            UrlValue,
            Instance,
            Cache3
        }

        private static readonly ConcurrentDictionary<string, object>[] _caches =
        {
            new ConcurrentDictionary<string, object>(),
            new ConcurrentDictionary<string, object>(),
            new ConcurrentDictionary<string, object>()
        };

        public static object Get(string key, KeyType keyType)
        {
            object value;
            _caches[(int)keyType].TryGetValue(InstanceKey(key), out value);
            return value;
        }

        public static void Add(string key, KeyType keyType, object value)
        {
            _caches[(int)keyType][InstanceKey(key)] = value;
        }

        public static void Delete(string key, KeyType keyType)
        {
            object value;
            _caches[(int)keyType].TryRemove(InstanceKey(key), out value);
        }

        /// <summary>
        /// Empties every cache.
        /// </summary>
        public static void Deletes()
        {
            foreach (ConcurrentDictionary<string, object> cache in _caches) cache.Clear();
        }

        public static void Deletes(KeyType keyType)
        {
            _caches[(int)keyType].Clear();
        }

        private static string InstanceKey(string key)
        {
            User user = IoC.Container.Resolve<IdentityContext>().AuthenticatedUser;
            return AttributeIoCContainer.InstanceKey() + "|" + (user == null ? "" : user.GetType().Name + user.ID) + "|" + key;
        }
    }
}
