namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using Renridor.ServiceDesk.Infrastructure.Domain;
    using Renridor.ServiceDesk.Infrastructure.Localization;

    /// <summary>
    /// Validates a NamevalueCollection
    /// </summary>
    public static class QueryValidator
    {
        #region Public methods

        /// <summary>
        /// Tests the queries.
        /// </summary>
        /// <param name="allowedQueriesEnum">The allowed queries enum.</param>
        /// <param name="queries">The queries.</param>
        /// <returns>a list of invalid querieses</returns>
        public static List<string> TestQueries(Type allowedQueriesEnum, NameValueCollection queries)
        {
            // Enum names are lowercased here and each key is lowercased below, so matching ignores
            // case: an allowed name "Status" accepts "status" or "STATUS".
            var allowedQueries = new List<string>(System.Enum.GetNames(allowedQueriesEnum).Select(s => s.ToLower()));
            var invalidQuery = new List<string>();

            // A key that repeats in the collection appears once in Keys, so it is reported at most
            // once.
            foreach (string query in queries.Keys)
            {
                if (!allowedQueries.Contains(query.ToLower()))
                {
                    // The key is kept as the caller spelled it, not lowercased, so the message
                    // shows what was actually sent.
                    invalidQuery.Add(query);
                    continue;
                }
            }

            return invalidQuery;
        }

        /// <summary>
        /// Validates the queries.
        /// </summary>
        /// <typeparam name="T">The type of resource urivariables accepting query strings.</typeparam>
        /// <param name="allowedQueriesEnum">The allowed queries enum.</param>
        /// <param name="resource">The resource.</param>
        /// <returns>a constraint violation with a list of invalid queries or ConstraintViolation.NotViolated when no invalid queries are present.</returns>
        public static ConstraintViolation ValidateQueries<T>(Type allowedQueriesEnum, RequestedResource resource)
            where T : ResourceDefinitions.ResourceUriBase
        {
            var resourceURI = resource.GetResource<T>();
            var queryValueVars = resourceURI.GetQueryValueVariables();
            var invalidQueries = TestQueries(allowedQueriesEnum, queryValueVars);
            if (invalidQueries.Count == 0)
                return ConstraintViolation.NotViolated;

            // The list is non-empty here, so the two-character trim below is always in range:
            // ["a","b"] gives "a, b, " and then "a, b".
            var queryList = string.Empty;
            foreach (var query in invalidQueries)
                queryList += query + ", ";

            return new ConstraintViolation(CommonValidationLabels.InvalidFilters, queryList.Substring(0, queryList.Length-2));
        }
        #endregion

        #region private methods

        /// <summary>
        /// Validates the queries.
        /// </summary>
        /// <param name="allowedQueriesEnum">The allowed queries enum.</param>
        /// <param name="resource">The resource.</param>
        /// <returns>a constraint violation with a list of invalid queries or ConstraintViolation.NotViolated when no invalid queries are present.</returns>
        private static ConstraintViolation ValidateQueries(Type allowedQueriesEnum, RequestedResource resource)
        {
            // Resolves the resource as ResourceUriBase, where the generic overload resolves it as
            // T; the rest matches that overload.
            var resourceURI = resource.GetResource<ResourceDefinitions.ResourceUriBase>();
            var queryValueVars = resourceURI.GetQueryValueVariables();
            var invalidQueries = TestQueries(allowedQueriesEnum, queryValueVars);
            if (invalidQueries.Count == 0)
                return ConstraintViolation.NotViolated;

            var queryList = string.Empty;
            foreach (var query in invalidQueries)
                queryList += query + ", ";

            return new ConstraintViolation(CommonValidationLabels.InvalidFilters, queryList.Substring(0, queryList.Length - 2));
        }
        #endregion
    }
}
