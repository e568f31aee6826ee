/*
 * Records properties named by lambda expressions into an ordered column dictionary, the form
 * GetInsert and GetUpdate read to decide which columns to write and which to match on.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Lanravia
{
    /// <summary>
    /// 属性帮助
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// 按添加顺序记录属性名（键）与标志（true 为主键列）
        /// </summary>
        public static Dictionary<string, bool> AddProperty<T>(this Dictionary<string, bool> dic, Expression<Func<T, object>> property, bool flag = false)
        {
            // Value-type properties arrive wrapped in a conversion to object, e.g. m => m.Age, so
            // the conversion is stripped to reach the member; any other body shape throws on the
            // cast below.
            var body = property.Body is UnaryExpression ? ((UnaryExpression)property.Body).Operand : property.Body;
            // A repeated property overwrites its flag, and the same dictionary is returned for
            // chaining.
            dic[((MemberExpression)body).Member.Name] = flag;
            return dic;
        }
    }
}
