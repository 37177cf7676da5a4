/*
 * Tests the attribute-based container on small types of this assembly: constructor injection, each
 * object scope, reaching a factory method's product by its alias, and refusing a class without a
 * component attribute. Each test gets a fresh AttributeIoCContainer that scans only this assembly,
 * so scoped objects do not carry over between tests.
 */
using System;
using System.Threading;
using NUnit.Framework;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.Tests
{
    public interface IClock { }

    [Component(Scope = ObjectScope.Singleton)]
    public class Clock : IClock { }

    [Component]
    public class Handler
    {
        public readonly IClock Clock;
        public Handler(IClock clock) { Clock = clock; }
    }

    [Component(Scope = ObjectScope.Thread)]
    public class PerThread { }

    [Component(Scope = ObjectScope.Request)]
    public class PerRequest { }

    [Component(Scope = ObjectScope.Instance)]
    public class PerInstance { }

    public interface IWork { }

    /// <summary>
    /// Work has no component attribute, and the tests reach it through WorkFactory's method.
    /// </summary>
    public class Work : IWork { }

    [Component]
    public class SpareWork : IWork { }

    [FactoryObject]
    public class WorkFactory
    {
        [FactoryMethod(ObjectName = "Tests.WorkSession", Scope = ObjectScope.Request)]
        [Alias("Tests.Work")]
        public static Work Create() { return new Work(); }
    }

    public class NoComponent { }

    [TestFixture]
    public class ContainerTest
    {
        private IIoCContainer _container;

        [SetUp]
        public void CreateContainer()
        {
            _container = new AttributeIoCContainer(new[] { GetType().Assembly });
        }

        [Test]
        public void Builds_By_Constructor_Injection_And_Keeps_Each_Scope()
        {
            Handler handler = _container.Resolve<Handler>();
            // A plain component is built anew on each resolve, while its singleton dependency is
            // shared. Request-scoped and instance-scoped objects repeat within this test.
            Assert.AreNotSame(handler, _container.Resolve<Handler>());
            Assert.AreSame(handler.Clock, _container.Resolve<Handler>().Clock);
            Assert.AreSame(_container.Resolve<PerRequest>(), _container.Resolve<PerRequest>());
            Assert.AreSame(_container.Resolve<PerInstance>(), _container.Resolve<PerInstance>());

            PerThread mine = _container.Resolve<PerThread>();
            PerThread other = null;
            // A thread-scoped object is the same within one thread and different on another.
            Thread thread = new Thread(() => other = _container.Resolve<PerThread>());
            thread.Start();
            thread.Join();
            Assert.AreSame(mine, _container.Resolve<PerThread>());
            Assert.AreNotSame(mine, other);
        }

        [Test]
        public void Reaches_A_Factory_Method_By_Its_Alias()
        {
            // IWork is named "Tests.Work" (namespace part and name without the I); SpareWork would be a second candidate.
            Assert.IsInstanceOf<Work>(_container.Resolve<IWork>());
            // Resolving Work by its class returns the same request-scoped object the factory made
            // for IWork.
            Assert.AreSame(_container.Resolve<IWork>(), _container.Resolve<Work>());
        }

        [Test]
        public void Refuses_A_Type_That_Is_No_Component()
        {
            // NoComponent has no attribute, so resolving it throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => _container.Resolve<NoComponent>());
        }
    }
}
