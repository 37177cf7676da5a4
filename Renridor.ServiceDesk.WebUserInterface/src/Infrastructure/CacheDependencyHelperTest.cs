/*
 * Holds an NUnit fixture whose single test method has an empty body, so running it checks nothing.
 */
using NUnit.Framework;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Web;
using System.Web;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{ 
    [TestFixture]
    public class CacheDependencyHelperTest
    {
        [Test]
        public void CacheDependencyHelperTest2()
        {
        }        
    }
}
