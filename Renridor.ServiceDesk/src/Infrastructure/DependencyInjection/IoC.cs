using System;

namespace Renridor.ServiceDesk.Infrastructure.DependencyInjection
{
    public interface IIoCContainer
    {
        T Resolve<T>();
        object Resolve(Type type);

        /// <summary>
        /// Fills the empty public properties of an object the container did not build.
        /// </summary>
        void ConfigureExistingObject(object target);
    }

    /// <summary>
    /// A container tests can mock: the generic Resolve goes through Resolve(Type).
    /// </summary>
    public abstract class MockableIoCContainer : IIoCContainer
    {
        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public abstract object Resolve(Type type);

        public abstract void ConfigureExistingObject(object target);
    }

    /// <summary>
    /// The application's container.
    /// </summary>
    public static class IoC
    {
        private static IIoCContainer _container;
        private static readonly object _locker = new object();

        public static IIoCContainer Container
        {
            get
            {
                if (_container == null)
                {
                    lock (_locker)
                    {
                        if (_container == null) _container = new AttributeIoCContainer();
                    }
                }
                return _container;
            }
        }

        /// <summary>
        /// Puts the given container in place of the application's one.
        /// </summary>
        public static void SetMockingEnvironment(IIoCContainer container)
        {
            _container = container;
        }
    }
}
