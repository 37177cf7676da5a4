/*
 * NHibernate custom type for a DateTime column that reads and writes values through NHibernate's
 * built-in DateTime type. Because IsMutable is false, the copy, replace, cache and merge hooks
 * hand values back unchanged instead of cloning them.
 */
using System;
using System.Data.Common;
using NHibernate;
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;

namespace Renridor.ServiceDesk.Infrastructure.DataAccess
{
    /// <summary>
    /// DateTime column that the data repository session sets to the current time whenever the
    /// entity is flushed dirty (mapped as type="...ModifiedTimeType, Renridor.ServiceDesk").
    /// </summary>
    public class ModifiedTimeType : IUserType
    {
        public SqlType[] SqlTypes
        {
            get { return new[] { NHibernateUtil.DateTime.SqlType }; }
        }

        public Type ReturnedType
        {
            get { return typeof(DateTime); }
        }

        public bool IsMutable
        {
            get { return false; }
        }

        /// <summary>
        /// Hides object.Equals(object, object) and calls the static version, so two nulls are equal
        /// and boxed DateTimes compare by value.
        /// </summary>
        public new bool Equals(object x, object y)
        {
            return object.Equals(x, y);
        }

        /// <summary>
        /// Null gives 0, in line with Equals treating two nulls as equal.
        /// </summary>
        public int GetHashCode(object x)
        {
            return x == null ? 0 : x.GetHashCode();
        }

        /// <summary>
        /// Only the first column name is read; the owner is not used.
        /// </summary>
        public object NullSafeGet(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
        {
            return NHibernateUtil.DateTime.NullSafeGet(rs, names[0], session);
        }

        public void NullSafeSet(DbCommand cmd, object value, int index, ISessionImplementor session)
        {
            NHibernateUtil.DateTime.NullSafeSet(cmd, value, index, session);
        }

        public object DeepCopy(object value)
        {
            return value;
        }

        public object Replace(object original, object target, object owner)
        {
            return original;
        }

        public object Assemble(object cached, object owner)
        {
            return cached;
        }

        public object Disassemble(object value)
        {
            return value;
        }
    }
}
