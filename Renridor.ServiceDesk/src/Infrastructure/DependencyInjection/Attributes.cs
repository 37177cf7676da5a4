using System;

namespace Renridor.ServiceDesk.Infrastructure.DependencyInjection
{
    /// <summary>
    /// How long an object built by the container is kept.
    /// </summary>
    public enum ObjectScope
    {
        /// <summary>A new object on every resolve (the default).</summary>
        Prototype,
        /// <summary>A new object on every resolve.</summary>
        PerRequest,
        /// <summary>One object for the whole application.</summary>
        Singleton,
        /// <summary>One object per HTTP request (per thread outside a request).</summary>
        Request,
        /// <summary>One object per thread.</summary>
        Thread,
        /// <summary>One object per help-desk instance.</summary>
        Instance,
        /// <summary>One object per help-desk instance.</summary>
        Session
    }

    /// <summary>
    /// Marks a class the container builds. Its object name is Name, else the name made from its type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ComponentAttribute : Attribute
    {
        public string Name { get; set; }
        public ObjectScope Scope { get; set; }
    }

    /// <summary>
    /// Marks a class whose static [FactoryMethod] methods build objects for the container.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class FactoryObjectAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class FactoryMethodAttribute : Attribute
    {
        public string ObjectName { get; set; }
        public ObjectScope Scope { get; set; }
    }

    /// <summary>
    /// A further object name under which a component or factory method is resolved.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class AliasAttribute : Attribute
    {
        public AliasAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
