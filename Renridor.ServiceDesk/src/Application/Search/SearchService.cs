/*
 * Turns a raw search string into a SQL query and runs it through the data repository. Find parses
 * the string into SearchParameters, and GetQuery builds a map of flags and per-type parameter
 * indices from the parsed terms, the current identity and the database kind. SearchQueryLoader
 * resolves that map into SQL text, which is paired with parameter values generated from the same
 * terms.
 */
using System;
using System.Collections;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.Application.Search
{
    [Component(Name = "Application.SearchService")]
    public class SearchService
    {
        #region private fields

        private readonly IDataRepository _dataRepository;
        private readonly IdentityContext _identityContext;
        private readonly IPostgresServerInfoProvider _postgresServerInfoProvider;

        #endregion

        public SearchService(IDataRepository dataRepository, IdentityContext identityContext, IPostgresServerInfoProvider postgresServerInfoProvider)
        {
            _dataRepository = dataRepository;
            _identityContext = identityContext;
            _postgresServerInfoProvider = postgresServerInfoProvider;
        }

        /// <summary>
        /// Returns null rather than an empty result when parsing yields no parameters, so callers
        /// must check for null.
        /// </summary>
        public IQueryResult Find(String search)
        {
            SearchParameters searchParameters = new SearchParameters(search);

            if (searchParameters.IsEmpty)
                return null;

            return _dataRepository.Find(GetQuery(searchParameters));
        }

        private IDataQuery GetQuery(SearchParameters searchParameters)
        {
            Hashtable paramsMap = new Hashtable();

            // The authenticated_user_id key is only added for a signed-in user; anonymous searches
            // leave it out of the map.
            if (_identityContext.IsAuthenticated)
                paramsMap["authenticated_user_id"] = _identityContext.AuthenticatedUser.ID;

            // These two flags are always opposite: for an anonymous user, IsSupporterOdAdmin is
            // false, so exclude_hidden is true and search_users is false.
            paramsMap["exclude_hidden"] = !IsSupporterOdAdmin;
            paramsMap["search_users"] = IsSupporterOdAdmin;
            paramsMap["search_tags"] = searchParameters.ContainsType(SearchParameterType.Tag) || searchParameters.ContainsType(SearchParameterType.MyTag);
            paramsMap["is_postgres"] = IsPostgres;

            paramsMap["tag_conditions"] = searchParameters.ParameterIndices(SearchParameterType.Tag);
            paramsMap["mytag_conditions"] = searchParameters.ParameterIndices(SearchParameterType.MyTag);
            paramsMap["plain_conditions"] = searchParameters.ParameterIndices(SearchParameterType.PlainQuery);

            // The same IsSupporterOdAdmin value drives both the SQL text and its parameter values,
            // so the two stay consistent.
            return new SqlQuery(SearchQueryLoader.ResolveQuery(paramsMap), searchParameters.GenerateQueryParameters(IsSupporterOdAdmin));
        }

        #region private properties

        private bool IsSupporterOdAdmin
        {
            // Short-circuiting ensures AuthenticatedUser is only read when IsAuthenticated is
            // true.
            get { return _identityContext.IsAuthenticated && !_identityContext.AuthenticatedUser.IsAccountUser; }
        }

        private bool IsPostgres
        {
            get { return _postgresServerInfoProvider.PostgresServerEnabled;  }
        }

        #endregion
    }
}
