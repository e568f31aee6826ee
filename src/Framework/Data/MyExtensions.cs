/*
 * Builds combinable LINQ predicates and provides reflection helpers for model objects.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Lanravia
{
    /// <summary>
    /// 条件拼接与实体扩展
    /// </summary>
    public static class MyExtensions
    {
        /// <summary>
        /// 恒真条件
        /// </summary>
        public static Expression<Func<T, bool>> True<T>()
        {
            // Seed for And chains. For example, True<T>().And(m => m.ID > 5) yields m => true &&
            // m.ID > 5.
            return m => true;
        }

        /// <summary>
        /// 并且（right 的参数换成 left 的参数，不用 Invoke）
        /// </summary>
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            // The two lambdas own distinct parameter objects even when their names match.
            // Rebinding right's parameter to left's leaves a single parameter, with no Invoke
            // node, so the result stays translatable by query providers such as Entity Framework.
            var body = new ParameterReplacer(right.Parameters[0], left.Parameters[0]).Visit(right.Body);
            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(left.Body, body), left.Parameters);
        }

        /// <summary>
        /// 按属性名取值
        /// </summary>
        public static object Get(this IModels model, string name)
        {
            // The lookup is case-sensitive on public properties. An unknown name makes GetProperty
            // return null, and the call then throws.
            return model.GetType().GetProperty(name).GetValue(model);
        }

        /// <summary>
        /// 浅复制
        /// </summary>
        public static T Clone<T>(this IModels model)
        {
            // Invokes object.MemberwiseClone by reflection, so reference-type members are shared
            // with the original.
            return (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(model, null);
        }

        private class ParameterReplacer : ExpressionVisitor
        {
            private readonly ParameterExpression from;
            private readonly ParameterExpression to;

            public ParameterReplacer(ParameterExpression from, ParameterExpression to)
            {
                this.from = from;
                this.to = to;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // Matching is by reference, so only the exact replaced parameter changes.
                return node == from ? to : node;
            }
        }
    }
}
