using System;
using System.Collections.Generic;

namespace Renridor.ServiceDesk.Application.Search {

    /// <summary>
    /// A SearchParameter is composed in the way:
    /// [optional(AND/OR/NEAR/NOT)]+[optional(TagKeyword:)]*[QUERY]
    /// is optional
    /// * is can occur multiple times.
    ///
    /// The way the Parameter is encoded would be:
    /// "\"this is a test\"~tag:test,flow;and//"
    /// so if the "TagKeyword:" comes, we have to unquote until we find "\""
    /// and after the found quotation mark we wait for the "~" char so if
    /// it exists we know there are more after tags.
    /// this quoting behaviour is valid for Queries and for TagKeywords.
    /// </summary>
    internal class SearchParameter {
        private const string _keywordTag = "tag";
        private const string _keywordMyTag = "mytag";
        private const string _keywordQuotation = @"""";
        
        private SearchParameterType _type;
        private SearchParameterOperator _operator;
        private string _query;
        private int _parameterId;

        public SearchParameter(string search, int parameterId) {
            if (!this.ParseTagParameterType(search)
            && !this.ParseMyTagParameterType(search)
            && !this.ParsePlainParameterType(search))
                throw new ArgumentException();

            _parameterId = parameterId;
        }

        public static string[] BreakParameters(string query) {
            List<string> result = new List<string>();

            if (string.IsNullOrEmpty(query)) {
                // A null or empty query yields one empty string, which the SearchParameters
                // constructor turns into a single empty plain term, so IsEmpty is false even then.
                return new string[] { "" };
            }

            // set spaces between also speciel chars... easier for parsing...
            // replace every "\"" with " \" " <= yes there are surronding whitespaces...
            string workingQuery = query.Replace(";", "; ");
            // Padding each quote with spaces makes it a token of its own, so "a b" splits into the
            // quote, a, b and the quote again, and RemoveUnclosedQuotations can find lone quotes.
            workingQuery = workingQuery.Replace(_keywordQuotation, " " + _keywordQuotation + " ");

            // split query at whitespaces, including the quotation marks...
            string[] parts = workingQuery.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);

            bool tagParameterMode = false;
            bool quotationParameterMode = false;
            string tmpParameter = string.Empty;

            // remove unclosed quotations, because they break our algorithm...
            parts = RemoveUnclosedQuotations(parts);

            foreach (string part in parts) {
                // Only the first token of a tag list starts tag mode; while in it, a later token
                // starting with "tag" is just appended to the current list.
                if (!tagParameterMode && !quotationParameterMode && (IsTagKeywordStart(part, _keywordTag) || IsTagKeywordStart(part, _keywordMyTag))) {
                    // check if it is a singel tag parameter or the first of a list...
                    if (-1 == part.IndexOf(";")) {
                        tagParameterMode = true;
                        tmpParameter = part;
                        continue;
                    }
                    else {
                        result.Add(part);
                        continue;
                    }
                }
            
                if (tagParameterMode) {
                    tmpParameter += " " + part;
                    if (-1 != part.IndexOf(";")) {
                        tagParameterMode = false;
                        result.Add(tmpParameter);
                    }
                }
                else if (!quotationParameterMode && part.StartsWith(_keywordQuotation)) { 
                    // start combining all to one part...
                    if (-1 == part.IndexOf(_keywordQuotation, 1)) {
                        quotationParameterMode = true;
                        tmpParameter = part.Remove(0, 1);
                    }
                    else {
                        result.Add(part.Trim('\"', ' '));
                    }
                }
                else if (quotationParameterMode) {
                    tmpParameter += " " + part;
                    if (-1 != part.IndexOf(_keywordQuotation)) {
                        quotationParameterMode = false;
                        result.Add(tmpParameter.Trim('\"', ' '));
                    }
                }
                else {
                    result.Add(part);
                }
            }

            // A tag list never closed by ';' is still kept as one parameter, unlike an unclosed
            // quotation.
            if (tagParameterMode)
                result.Add(tmpParameter);
            
            return result.ToArray();
        }

        private static bool IsTagKeywordStart(string part, string keyword) {
            return part.Equals(keyword, StringComparison.CurrentCultureIgnoreCase)
                || part.StartsWith(keyword + ":", true, null);
        }

        /// <summary>
        /// Pairs lone quote tokens in order; when the count is odd, the last unmatched quote is
        /// dropped, so tokens after it become plain terms instead of being swallowed.
        /// </summary>
        private static string[] RemoveUnclosedQuotations(IEnumerable<string> list) {
            List<string> myList = new List<string>(list);

            int lastUnclosedQuotationIndex = -1;
            for (int i = 0; i < myList.Count; i++) {
                if (myList[i] == _keywordQuotation) {
                    if (lastUnclosedQuotationIndex == -1)
                        lastUnclosedQuotationIndex = i;
                    else
                        lastUnclosedQuotationIndex = -1;
                }
            }

            // if not closed quotation found, remove the last unclosed quotation, so we have no breaking query...
            if (lastUnclosedQuotationIndex != -1)
                myList.RemoveAt(lastUnclosedQuotationIndex);

            return myList.ToArray();
        }

        /// <summary>
        /// Matches "tag" then ':' with any whitespace between, and keeps only the text before the
        /// first ';' as the tag name, e.g. "tag : bug; x" gives "bug".
        /// </summary>
        private bool ParseTagParameterType(string search) {
            // find out if we have a tag firt...
            if (search.StartsWith(_keywordTag, true, null) && _keywordTag.Length < search.Length) {
                string tmpSearch = search.Remove(0, _keywordTag.Length).Trim();

                // find out if the next sign is a ":"
                if (tmpSearch.StartsWith(":")) {
                    // remove the ":" and remove heading and tailing whitespace stuff...
                    tmpSearch = tmpSearch.Remove(0, 1).Trim();

                    // check if we have a competely valid query...
                    int commaIndex = tmpSearch.IndexOf(';');
                    if (-1 != commaIndex)
                        tmpSearch = tmpSearch.Remove(commaIndex, tmpSearch.Length - commaIndex).Trim();

                    _query = tmpSearch;
                    _type = SearchParameterType.Tag;
                    _operator = SearchParameterOperator.And;

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the tag parser this keeps any ';' and what follows it in the query.
        /// </summary>
        private bool ParseMyTagParameterType(string search) {
            // find out if we have a tag firt...
            if (search.StartsWith(_keywordMyTag, true, null) && _keywordMyTag.Length < search.Length) {
                string tmpSearch = search.Remove(0, _keywordMyTag.Length).Trim();

                // find out if the next sign is a ":"
                if (tmpSearch.StartsWith(":")) {
                    _query = tmpSearch.Remove(0, 1).Trim();
                    _type = SearchParameterType.MyTag;
                    _operator = SearchParameterOperator.And;

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fallback that accepts anything, so the constructor's ArgumentException is never thrown
        /// with a non-null search.
        /// </summary>
        private bool ParsePlainParameterType(string search) {
            _query = search.Trim();
            _type = SearchParameterType.PlainQuery;
            _operator = SearchParameterOperator.And;
            return true;
        }

        public SearchParameterType Type {
            get { return _type; }
        }

        public SearchParameterOperator Operator {
            get { return _operator; }
        }

        public string Query {
            get { return _query; }
        }

        public int ParameterId {
            get { return _parameterId; }
        }
    }
}
