/*
 * Generic helper over a field-configuration entity type. List queries delegate to the static
 * methods of MySystemDataServiceBase<TModel>. DeleteList and CopyList write through the shared
 * MySystemDataServiceBase.WriteContext, and on success they clear every cache entry whose key
 * starts with the model type name and an underscore. Outcomes are returned as ResultModel codes
 * named after the model type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Lanravia.MySystemData;

namespace Lanravia
{
    /// <summary>
    /// 表单字段配置管理基类（TServices 为数据服务，TModel 为配置实体，TTarget 为字段所属的实体）
    /// </summary>
    public class IModelConfigManager<TServices, TModel, TTarget>
        where TServices : MySystemDataServiceBase<TModel>, new()
        where TModel : IModelConfig<TTarget>
    {
        /// <summary>
        /// 数据服务
        /// </summary>
        public static TServices GetWriteContext()
        {
            // A new TServices is built on every call, and nothing is cached.
            return new TServices();
        }

        /// <summary>
        /// 前N条列表（count 为0取全部）
        /// </summary>
        public static IList<TModel> GetAllList(int count, Expression<Func<TModel, bool>> linqWhere, Expression<Func<TModel, object>> linqOrder, bool isDesc = false)
        {
            return MySystemDataServiceBase<TModel>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 分页列表，多字段排序（值为 true 表示倒序）
        /// </summary>
        public static IList<TModel> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<TModel, object>>, bool> linqOrder, Expression<Func<TModel, bool>> linqWhere)
        {
            return MySystemDataServiceBase<TModel>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        public static ResultModel DeleteList(List<long> ids, long webId)
        {
            var result = new ResultModel(typeof(TModel).Name);
            if (MySystemDataServiceBase.WriteContext.DeleteEntity<TModel>(m => ids.Contains(m.ID)))
            {
                // Cache entries are removed only when the delete reports success, so after a
                // failure cached lists stay as they were.
                CacheHelper.RemoveStart(typeof(TModel).Name + "_");
                result.Set(true, 30001, "操作成功！");
            }
            else
            {
                result.Set(false, 30002, "操作失败！");
            }
            return result;
        }

        /// <summary>
        /// 批量复制（新记录）
        /// </summary>
        public static ResultModel CopyList(List<long> ids)
        {
            var result = new ResultModel(typeof(TModel).Name);
            var list = GetAllList(0, m => ids.Contains(m.ID), m => m.ID);
            if (list == null || list.Count == 0)
            {
                // Unknown ids, or an empty list, end here with 40001 and nothing inserted.
                result.Set(false, 40001, "未找到该信息！");
                return result;
            }
            foreach (var model in list)
            {
                // Zeroing ID makes each loaded row insert as a new record. The add and last stamps
                // share one time and the current IP, or an empty string when no IP is found.
                model.ID = 0;
                model.AddTime = TimeHelper.Now;
                model.AddIP = IPUrlHelper.GetIP() ?? "";
                model.LastTime = model.AddTime;
                model.LastIP = model.AddIP;
            }
            if (MySystemDataServiceBase.WriteContext.InsertListEntity(list))
            {
                CacheHelper.RemoveStart(typeof(TModel).Name + "_");
                result.Set(true, 40002, "操作成功！");
            }
            else
            {
                result.Set(false, 40003, "操作失败！");
            }
            return result;
        }
    }
}
