/*
 * Lists the kinds of search parameter (plain query, tag, own tag) and the one operator for
 * combining them, And.
 */
using Renridor.ServiceDesk.HelpDesk;
using Commons.Collections;

namespace Renridor.ServiceDesk.Application.Search
{
    enum SearchParameterType
    {
        PlainQuery,
        Tag,
        MyTag
    }

    enum SearchParameterOperator
    {
        And
    }
}
