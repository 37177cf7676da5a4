/*
 * Scans assemblies for [Component] classes and static [FactoryMethod] methods on [FactoryObject]
 * classes, keeps a Registration for each, and indexes them by object name and alias. Resolve maps
 * a type to a registration, cached per asked type, then Build either creates a new object or
 * reuses one held in the store its scope selects: application-wide, per thread, per HTTP request
 * or per help-desk instance key. Create calls the factory method or the largest constructor it can
 * fill, resolving every argument the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;

namespace Renridor.ServiceDesk.Infrastructure.DependencyInjection
{
    /// <summary>
    /// Builds the [Component] classes and the [FactoryMethod] products of the Renridor.ServiceDesk*
    /// assemblies, by constructor injection, and keeps each object for its scope.
    /// An object is found by its object name: the first namespace part after "Renridor.ServiceDesk."
    /// and the type name without the interface "I" (IUnitOfWork: "Infrastructure.UnitOfWork"),
    /// else by the one component of the asked type.
    /// </summary>
    public class AttributeIoCContainer : MockableIoCContainer
    {
        /// <summary>
        /// Used both to pick assembly files and names in FindAssemblies and to shorten namespaces
        /// in ObjectName.
        /// </summary>
        private const string AssemblyPrefix = "Renridor.ServiceDesk";

        /// <summary>
        /// One registration per component class or factory method; the same object is the key in
        /// every scope store, so all its names and aliases share one kept instance.
        /// </summary>
        private class Registration
        {
            public Type Type;
            public MethodInfo FactoryMethod;
            public ObjectScope Scope;
            public string Key;
        }

        /// <summary>
        /// Object name, derived name and alias to registration; a later registration under the same
        /// name replaces the earlier one.
        /// </summary>
        private readonly Dictionary<string, Registration> _byName = new Dictionary<string, Registration>();
        private readonly List<Registration> _registrations = new List<Registration>();
        /// <summary>
        /// Cache from asked type to its found registration, also used as the lock for lookups;
        /// failed lookups are not cached.
        /// </summary>
        private readonly Dictionary<Type, Registration> _byType = new Dictionary<Type, Registration>();
        private readonly Hashtable _singletons = new Hashtable();
        private readonly Dictionary<string, Hashtable> _instances = new Dictionary<string, Hashtable>();

        /// <summary>
        /// Thread-static fields start null on every thread, so StoreFor creates each table on first
        /// use.
        /// </summary>
        [ThreadStatic]
        private static Hashtable _threadObjects;
        [ThreadStatic]
        private static Hashtable _threadRequestObjects;

        public AttributeIoCContainer()
            : this(FindAssemblies())
        {
        }

        /// <summary>
        /// Only attributes declared on the type itself count, since Inherited is false, and only
        /// static methods of [FactoryObject] classes become factories.
        /// </summary>
        public AttributeIoCContainer(IEnumerable<Assembly> assemblies)
        {
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                // An assembly that fails to load some types still gives the types that did load.
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }

                foreach (Type type in types)
                {
                    ComponentAttribute component = (ComponentAttribute)Attribute.GetCustomAttribute(type, typeof(ComponentAttribute), false);
                    if (component != null)
                    {
                        Register(new Registration { Type = type, Scope = component.Scope }, type, component.Name);
                    }
                    if (Attribute.IsDefined(type, typeof(FactoryObjectAttribute), false))
                    {
                        foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                        {
                            FactoryMethodAttribute factory = (FactoryMethodAttribute)Attribute.GetCustomAttribute(method, typeof(FactoryMethodAttribute));
                            if (factory != null)
                            {
                                Register(new Registration { Type = method.ReturnType, FactoryMethod = method, Scope = factory.Scope }, method, factory.ObjectName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Example: a component of type
        /// Renridor.ServiceDesk.Infrastructure.DataAccess.SqlRepository with Name "Data.Store" is
        /// found under "Data.Store" and "Infrastructure.SqlRepository", plus each Alias on the
        /// class or factory method.
        /// </summary>
        private void Register(Registration registration, MemberInfo member, string name)
        {
            registration.Key = name ?? ObjectName(registration.Type);
            _registrations.Add(registration);
            _byName[registration.Key] = registration;
            _byName[ObjectName(registration.Type)] = registration;
            foreach (AliasAttribute alias in Attribute.GetCustomAttributes(member, typeof(AliasAttribute)))
            {
                _byName[alias.Name] = registration;
            }
        }

        /// <summary>
        /// The loaded Renridor.ServiceDesk* assemblies and those beside them (the bin folder).
        /// </summary>
        private static IEnumerable<Assembly> FindAssemblies()
        {
            // RelativeSearchPath holds semicolon-separated folders relative to the base directory;
            // files that are not .NET assemblies are skipped, and an assembly loaded twice is kept
            // once by full name.
            List<string> folders = new List<string> { AppDomain.CurrentDomain.BaseDirectory };
            if (AppDomain.CurrentDomain.RelativeSearchPath != null)
            {
                folders.AddRange(AppDomain.CurrentDomain.RelativeSearchPath.Split(';')
                    .Select(p => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p)));
            }
            foreach (string folder in folders.Where(Directory.Exists))
            {
                foreach (string file in Directory.GetFiles(folder, AssemblyPrefix + "*.dll"))
                {
                    try { Assembly.Load(AssemblyName.GetAssemblyName(file)); }
                    catch (BadImageFormatException) { }
                }
            }
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetName().Name.StartsWith(AssemblyPrefix, StringComparison.Ordinal))
                .GroupBy(a => a.FullName).Select(g => g.First()).ToList();
        }

        public static string ObjectName(Type type)
        {
            string ns = type.Namespace ?? "";
            if (ns.StartsWith(AssemblyPrefix + ".", StringComparison.Ordinal))
                ns = ns.Substring(AssemblyPrefix.Length + 1);
            int dot = ns.IndexOf('.');
            if (dot >= 0) ns = ns.Substring(0, dot);

            string name = type.Name;
            if (type.IsInterface && name.Length > 1 && name[0] == 'I' && char.IsUpper(name[1]))
                name = name.Substring(1);
            return ns + "." + name;
        }

        /// <summary>
        /// Throws InvalidOperationException when nothing gives the type; otherwise the scope
        /// decides whether a kept object is returned.
        /// </summary>
        public override object Resolve(Type type)
        {
            return Build(FindRegistration(type));
        }

        public override void ConfigureExistingObject(object target)
        {
            // Only writable, non-indexed properties whose getter returns null are set, so
            // value-typed properties are never filled and the getter of each writable property is
            // called.
            foreach (PropertyInfo property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanWrite && property.GetIndexParameters().Length == 0 &&
                    property.GetValue(target, null) == null && FindRegistrationOrNull(property.PropertyType) != null)
                {
                    property.SetValue(target, Resolve(property.PropertyType), null);
                }
            }
        }

        private Registration FindRegistration(Type type)
        {
            Registration registration = FindRegistrationOrNull(type);
            if (registration == null)
                throw new InvalidOperationException(string.Format("No component or factory method gives [{0}].", type.FullName));
            return registration;
        }

        /// <summary>
        /// Search order: cached result, the registration under the type's own object name if it
        /// gives the type, one registered with exactly this type, then the single registration
        /// assignable to it; two or more assignable ones throw.
        /// </summary>
        private Registration FindRegistrationOrNull(Type type)
        {
            lock (_byType)
            {
                Registration registration;
                if (_byType.TryGetValue(type, out registration)) return registration;

                if (!_byName.TryGetValue(ObjectName(type), out registration) || !type.IsAssignableFrom(registration.Type))
                    registration = _registrations.FirstOrDefault(r => r.Type == type);
                if (registration == null)
                {
                    List<Registration> found = _registrations.Where(r => type.IsAssignableFrom(r.Type)).Distinct().ToList();
                    if (found.Count > 1)
                        throw new InvalidOperationException(string.Format("Several components give [{0}]: {1}.", type.FullName, string.Join(", ", found.Select(r => r.Key))));
                    registration = found.FirstOrDefault();
                }
                if (registration != null) _byType[type] = registration;
                return registration;
            }
        }

        /// <summary>
        /// Prototype and PerRequest have no store and get a new object each time. Locking the
        /// registration makes other threads wait for the one object being built, while the store
        /// lock is held only briefly so other registrations in that store stay free.
        /// </summary>
        private object Build(Registration registration)
        {
            Hashtable store = StoreFor(registration.Scope);
            if (store == null) return Create(registration);

            // One object is built at a time per registration; the store is locked only to read and write it.
            lock (registration)
            {
                object existing;
                lock (store) existing = store[registration];
                if (existing == null)
                {
                    existing = Create(registration);
                    lock (store) store[registration] = existing;
                }
                return existing;
            }
        }

        private Hashtable StoreFor(ObjectScope scope)
        {
            switch (scope)
            {
                case ObjectScope.Singleton:
                    return _singletons;
                case ObjectScope.Thread:
                    return _threadObjects ?? (_threadObjects = new Hashtable());
                case ObjectScope.Request:
                    HttpContext context = HttpContext.Current;
                    // Outside an HTTP request the Request scope falls back to one table per
                    // thread.
                    if (context == null) return _threadRequestObjects ?? (_threadRequestObjects = new Hashtable());
                    Hashtable items = (Hashtable)context.Items[typeof(AttributeIoCContainer)];
                    if (items == null) context.Items[typeof(AttributeIoCContainer)] = items = new Hashtable();
                    return items;
                case ObjectScope.Instance:
                case ObjectScope.Session:
                    // Without a request InstanceKey is empty, so all such callers share one store.
                    string instance = InstanceKey();
                    lock (_instances)
                    {
                        Hashtable objects;
                        if (!_instances.TryGetValue(instance, out objects)) _instances[instance] = objects = new Hashtable();
                        return objects;
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// A help-desk instance is reached under its own first path segment (its shadow).
        /// </summary>
        internal static string InstanceKey()
        {
            HttpContext context = HttpContext.Current;
            HttpRequest request;
            try { request = context == null ? null : context.Request; }
            catch (HttpException) { request = null; }  // Application_Start has no request
            if (request == null) return "";
            string path = request.Path.Substring(request.ApplicationPath.TrimEnd('/').Length).TrimStart('/');
            int slash = path.IndexOf('/');
            return request.Url.Authority + "/" + (slash >= 0 ? path.Substring(0, slash) : path);
        }

        private object Create(Registration registration)
        {
            try
            {
                // Factory methods are static, so they are invoked without a target, their
                // parameters resolved like constructor arguments.
                if (registration.FactoryMethod != null)
                    return registration.FactoryMethod.Invoke(null, ResolveArguments(registration.FactoryMethod));

                ConstructorInfo[] constructors = registration.Type.GetConstructors();
                if (constructors.Length == 0)
                    constructors = registration.Type.GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance);
                // The largest constructor whose parameters the container can give.
                ConstructorInfo constructor = constructors.OrderByDescending(c => c.GetParameters().Length)
                    .First(c => c.GetParameters().All(p => FindRegistrationOrNull(p.ParameterType) != null));
                // When no constructor fits, First has already thrown InvalidOperationException,
                // which carries no registration key.
                return constructor.Invoke(ResolveArguments(constructor));
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps what the constructor or factory threw; the inner exception is
                // kept as the cause, with the registration's key in the message.
                throw new InvalidOperationException(string.Format("Building [{0}] failed.", registration.Key), e.InnerException);
            }
        }

        private object[] ResolveArguments(MethodBase method)
        {
            // Each argument goes through Resolve, so a scoped dependency is the same kept object a
            // direct Resolve would return.
            return method.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
        }
    }
}
