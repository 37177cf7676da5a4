/*
 * Builds small pieces of text for HTML markup: the selected attribute of an option element, and a
 * dotted member path read from a lambda expression.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public class HtmlHelper
    {
        public static string OptionSelect(bool select)
        {
            if (select == false)
            {
                return string.Empty;
            }
            return "selected=\"selected\"";
        }

        /// <summary>
        /// Walks the member chain from the last member back toward the root, putting each name in
        /// front of the result. The returned value lags one step behind, so the root member is left
        /// out. For () =&gt; order.Customer.Name, with order a captured local (itself a field
        /// access in the tree), the steps give Name, Customer.Name and order.Customer.Name, and
        /// Customer.Name is returned.
        /// </summary>
        public static string ResolveName<T>(Expression<Func<T>> expr)
        {
            string result = string.Empty;
            string tmpResult = string.Empty;

            // iterate as long as the expression is a member expression
            for (MemberExpression memberExpression = expr.Body as MemberExpression;
                 memberExpression != null;
                 memberExpression = memberExpression.Expression as MemberExpression)
            {
                tmpResult = result;

                //abort if this is not a property or field expression.
                if (memberExpression.Member.MemberType != MemberTypes.Property && 
                    memberExpression.Member.MemberType != MemberTypes.Field)
                    break;

                if (!string.IsNullOrEmpty(result))
                    result = "." + result;

                result = memberExpression.Member.Name + result;
            }

            return tmpResult;
        }
    }
}
