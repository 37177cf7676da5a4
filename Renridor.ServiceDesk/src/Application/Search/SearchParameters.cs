/*
 * Turns a raw search string into a numbered list of SearchParameter objects and renders them as
 * name/value pairs for a query. The constructor splits the text with
 * SearchParameter.BreakParameters, drops operator words and any tag parameter of the other tag
 * kind, and numbers the rest in order. ParameterIndices and GenerateQueryParameters read those
 * numbers back, and the list is filled only in the constructor.
 */
using System;
using System.Collections.Generic;


namespace Renridor.ServiceDesk.Application.Search {

    internal class SearchParameters {
        private List<SearchParameter> _parameterList = new List<SearchParameter>();

        public SearchParameters(string search) {
            // Only kept parameters take an id, so ids run without gaps: for "foo and bar" the word
            // "and" is skipped, foo gets 0 and bar gets 1.
            int currentParameterId = 0;
            // A null or empty search comes back as one empty string, which becomes a PlainQuery
            // with an empty query, so IsEmpty is then false.
            string[] searchParameters = SearchParameter.BreakParameters(search);
            SearchParameter parameter;
            foreach (string s in searchParameters) {
                // we are currently not using operators at all...
                // so ignore them...
                if(string.Compare("and", s, true) == 0
                ||string.Compare("not", s, true) == 0
                ||string.Compare("near", s, true) == 0
                ||string.Compare("or", s, true) == 0)
                    continue;

                // Whichever of tag and mytag appears first stays; later parameters of the other
                // kind are dropped, while more of the same kind are kept.
                parameter = new SearchParameter(s, currentParameterId);
                
                // if it is a mytag parameter, we need to check if there was already 
                // a tag parameter, because in that case, we need to ignore the mytag parameter.
                if (parameter.Type == SearchParameterType.MyTag && ContainsType(SearchParameterType.Tag))
                    continue;
                // and vice versa
                if (parameter.Type == SearchParameterType.Tag && ContainsType(SearchParameterType.MyTag))
                    continue;

                _parameterList.Add(parameter);
                currentParameterId++;
            }
        }

        /// <summary>
        /// Returns the ParameterIds of the parameters of this type, the numbers
        /// GenerateQueryParameters names their values by.
        /// </summary>
        public IList<int> ParameterIndices(SearchParameterType type) {
            List<int> ret = new List<int>();

            foreach (SearchParameter p in _parameterList) {
                if (p.Type == type)
                    ret.Add(p.ParameterId);
            }
            return ret;
        }

        public bool IsEmpty {
            get {
                return (_parameterList.Count == 0);
            }
        }

        public bool ContainsType(SearchParameterType type) {
            return this.CountOf(type) > 0;
        }

        /// <summary>
        /// Returns a flat array alternating name and value. A plain query "foo" with id 0 yields
        /// contains0d, "foo*" in quotes, like0d, %foo%, and with includUserSearchParameters also
        /// user0d, %foo%; a tag or mytag with id 1 yields tagName1d and its query unchanged. Other
        /// types add nothing.
        /// </summary>
        public object[] GenerateQueryParameters(bool includUserSearchParameters) {
            List<string> ret = new List<string>();
            foreach (SearchParameter p in _parameterList) {
                if (p.Type == SearchParameterType.PlainQuery) {
                    ret.Add("contains" + p.ParameterId + "d");
                    ret.Add("\"" + p.Query + "*\"");
                    ret.Add("like" + p.ParameterId + "d");
                    ret.Add("%" + p.Query + "%");
                    if (includUserSearchParameters) {
                        ret.Add("user" + p.ParameterId + "d");
                        ret.Add("%" + p.Query + "%");
                    }
                }
                else if (p.Type == SearchParameterType.Tag || p.Type == SearchParameterType.MyTag) {
                    ret.Add("tagName" + p.ParameterId + "d");
                    ret.Add(p.Query);
                }
            }
            return ret.ToArray();
        }

        private int CountOf(SearchParameterType type) {
            int ret = 0;
            foreach (SearchParameter p in _parameterList) {
                if (p.Type == type)
                    ret++;
            }

            return ret;
        }
    }
}
