/*
 * Renders one SQL text from an NVelocity template embedded as a resource, filling it with values
 * the caller supplies. The static constructor sets up one shared engine that loads templates from
 * assembly resources. Each ResolveQuery call then merges a hashtable into that template and
 * returns the text.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using Commons.Collections;
using NVelocity;
using NVelocity.App;

namespace Renridor.ServiceDesk.Application.Search
{
    public class SearchQueryLoader
    {
        #region private static members

        private const string _searchQueryResource = @"Renridor.ServiceDesk.Automation.Search.Search.sql";

        #endregion

        #region private static members

        private static readonly VelocityEngine _velocityEngine;

        #endregion

        static SearchQueryLoader()
        {
            _velocityEngine = new VelocityEngine();

            ExtendedProperties engine = new ExtendedProperties();
            engine.AddProperty("resource.loader", @"assembly");
            engine.AddProperty("assembly.resource.loader.class", @"NVelocity.Runtime.Resource.Loader.AssemblyResourceLoader, NVelocity");
            // Templates are looked up in the executing assembly by its simple name, so the SQL
            // template must be embedded in this same assembly.
            engine.AddProperty("assembly.resource.loader.assembly", Assembly.GetExecutingAssembly().GetName().Name);
            _velocityEngine.Init(engine);
        }

        #region public static methods

        public static string ResolveQuery(Hashtable queryParams)
        {
            using (StringWriter sw = new StringWriter())
            {
                // Each hashtable key becomes a variable name that the template can reference.
                VelocityContext ctx = new VelocityContext(queryParams);
                NVelocity.Template template = _velocityEngine.GetTemplate(_searchQueryResource);
                template.Merge(ctx, sw);

                // The merged output has been written to the writer's buffer, which is returned as
                // the final query text.
                return sw.GetStringBuilder().ToString();
            }
        }

        #endregion
    }
}
