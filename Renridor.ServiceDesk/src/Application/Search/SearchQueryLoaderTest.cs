/*
 * Checks that SearchQueryLoader.ResolveQuery, called with null, returns non-null template content,
 * which the test name expects from an embedded resource.
 */
using NUnit.Framework;

using Renridor.ServiceDesk.Infrastructure.Testing;

namespace Renridor.ServiceDesk.Application.Search
{
    [TestFixture]
    public class SearchQueryLoaderTest
    {
        [Test]
        public void Should_successfully_load_velocity_template_from_embedded_resource()
        {
            string templateContent = SearchQueryLoader.ResolveQuery(null);
            Specify.That(templateContent).ShouldNotBeNull();
        }
    }
}
