/*
 * Gives every entity service static read queries over its table through LinqToDB. Each call opens
 * a connection from MySystemDataServiceInit.GetConnection, passes the query through Where and then
 * OrderBy, and materializes the result before the connection is disposed. The single-field
 * overloads turn their order argument into the multi-field dictionary through ToOrder, so all
 * ordering goes through one path. Subclasses supply ModelCreating, which the initializer runs once
 * to learn the table layout that queries are mapped against.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using LinqToDB;

namespace Lanravia.MySystemData
{
    /// <summary>
    /// 实体数据服务基类：建模与查询
    /// </summary>
    public abstract class MySystemDataServiceBase<T> : MySystemDataServiceBase where T : class
    {
        /// <summary>
        /// 定长文本列的默认值
        /// </summary>
        public const string ColumnType_LimitText = "";

        /// <summary>
        /// 长文本列的默认值
        /// </summary>
        public const string ColumnType_LongText = "";

        /// <summary>
        /// 时间列的默认值（当前时间）
        /// </summary>
        public const string ColumnType_DateTime = "CURRENT_TIMESTAMP";

        /// <summary>
        /// 文本列是否使用Unicode
        /// </summary>
        public const bool IsUnicode = MyDataHelperAbstract.IsUnicode;

        /// <summary>
        /// 实体建模
        /// </summary>
        public abstract void ModelCreating(DbModelBuilder builder);

        /// <summary>
        /// 分页列表（pageIndex 从1开始，pageSize 为0取全部；linqOrder 为空则按ID倒序）
        /// </summary>
        public static IList<T> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<T, object>> linqOrder = null, bool isDesc = false, Expression<Func<T, bool>> linqWhere = null)
        {
            // isDesc only matters when linqOrder is given; with no order, OrderBy applies its
            // default newest-first ordering.
            return GetAllList(pageSize, pageIndex, out doCount, ToOrder(linqOrder, isDesc), linqWhere);
        }

        /// <summary>
        /// 分页列表，多字段排序（值为 true 表示正序，false 表示倒序）
        /// </summary>
        public static IList<T> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<T, object>>, bool> linqOrder, Expression<Func<T, bool>> linqWhere = null)
        {
            using (var db = MySystemDataServiceInit.GetConnection())
            {
                var query = Where(db, linqWhere);
                // Counted before ordering and paging, so doCount is the total of rows matching
                // linqWhere, not the page length; it is a separate round trip from the page query.
                doCount = query.LongCount();
                query = OrderBy(query, linqOrder);
                if (pageSize > 0)
                {
                    // A pageIndex below 1 is treated as 1; e.g. pageSize 20 and pageIndex 3 skip
                    // 40 rows and take rows 41 to 60.
                    query = query.Skip((Math.Max(pageIndex, 1) - 1) * pageSize).Take(pageSize);
                }
                // Materialized inside the using block because the deferred query needs the
                // connection still open.
                return query.ToList();
            }
        }

        /// <summary>
        /// 前N条列表（count 为0取全部；linqOrder 为空则按ID倒序）
        /// </summary>
        public static IList<T> GetAllList(int count = 0, Expression<Func<T, bool>> linqWhere = null, Expression<Func<T, object>> linqOrder = null, bool isDesc = false)
        {
            return GetAllList(count, linqWhere, ToOrder(linqOrder, isDesc));
        }

        /// <summary>
        /// 前N条列表，多字段排序（值为 true 表示正序，false 表示倒序）
        /// </summary>
        public static IList<T> GetAllList(int count, Expression<Func<T, bool>> linqWhere, Dictionary<Expression<Func<T, object>>, bool> linqOrder)
        {
            using (var db = MySystemDataServiceInit.GetConnection())
            {
                var query = OrderBy(Where(db, linqWhere), linqOrder);
                // A count of zero or below returns every matching row.
                if (count > 0)
                {
                    query = query.Take(count);
                }
                return query.ToList();
            }
        }

        /// <summary>
        /// 条数
        /// </summary>
        public static long GetCount(Expression<Func<T, bool>> linqWhere = null)
        {
            using (var db = MySystemDataServiceInit.GetConnection())
            {
                return Where(db, linqWhere).LongCount();
            }
        }

        private static IQueryable<T> Where(IDataContext db, Expression<Func<T, bool>> linqWhere)
        {
            IQueryable<T> query = db.GetTable<T>();
            // A null filter leaves the whole table.
            return linqWhere == null ? query : query.Where(linqWhere);
        }

        private static Dictionary<Expression<Func<T, object>>, bool> ToOrder(Expression<Func<T, object>> linqOrder, bool isDesc)
        {
            // The dictionary value means ascending, hence the inversion: isDesc true stores false.
            return linqOrder == null ? null : new Dictionary<Expression<Func<T, object>>, bool> { { linqOrder, !isDesc } };
        }

        private static IQueryable<T> OrderBy(IQueryable<T> query, Dictionary<Expression<Func<T, object>>, bool> linqOrder)
        {
            // The default requires T to have a property named ID, since Expression.Property throws
            // if it is missing; the key is boxed to object to fit Func<T, object>.
            if (linqOrder == null || linqOrder.Count == 0)
            {
                // 默认最新在前
                var m = Expression.Parameter(typeof(T), "m");
                linqOrder = new Dictionary<Expression<Func<T, object>>, bool>
                {
                    { Expression.Lambda<Func<T, object>>(Expression.Convert(Expression.Property(m, "ID"), typeof(object)), m), false }
                };
            }
            IOrderedQueryable<T> ordered = null;
            // The first entry becomes the primary sort and each later one a tie-breaker, in the
            // dictionary's enumeration order; e.g. {Sort: true, ID: false} orders by Sort
            // ascending, then ID descending.
            foreach (var item in linqOrder)
            {
                if (ordered == null)
                {
                    ordered = item.Value ? query.OrderBy(item.Key) : query.OrderByDescending(item.Key);
                }
                else
                {
                    ordered = item.Value ? ordered.ThenBy(item.Key) : ordered.ThenByDescending(item.Key);
                }
            }
            // Never null here, because the dictionary holds at least one entry once the default is
            // applied.
            return ordered;
        }
    }
}
