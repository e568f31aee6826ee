/*
 * Stores and retrieves records of files tied to a user, including type, upload mode, path, a cache
 * flag and when and from where each was added. ModelCreating maps the entity to a lowercase table
 * named after the type, keyed by ID and indexed on user, file type, path and add time.
 * GetDataColumn lists the same nine columns with ID flagged apart. Writes go through the inherited
 * WriteContext and single-record reads through the inherited GetAllList. GetUpdateRate is the one
 * helper that limits its column set to ID and IsCache.
 */
using Lanravia.Extensions;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using Lanravia.MySystemData;
using System.Linq;

namespace Lanravia.DAL
{
    /// <summary>
    /// 文件信息
    /// </summary>
    public class UserFilesServices : MySystemDataServiceBase<UserFiles>
    {
        /// <summary>
        /// 表名
        /// </summary>
        /// <returns></returns>
        public static string TableName()
        {
            // "UserFiles" becomes "userfiles"; GetUpdateRate passes this same name to GetUpdate,
            // so both the mapping and that update use one table name.
            return typeof(UserFiles).Name.ToLower();
        }
        /// <summary>
        /// 数据初始化
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<UserFiles>().ToTable(TableName());
            builder.Entity<UserFiles>().HasKey(m => m.ID);

            builder.Entity<UserFiles>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<UserFiles>().Property(m => m.UserID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserFiles>().HasIndex(m => m.UserID);
            builder.Entity<UserFiles>().Property(m => m.UserName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserFiles>().Property(m => m.UserFilesType).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            // UploadMode and FilePath share a 200-character cap, and FilePath is indexed further
            // down.
            builder.Entity<UserFiles>().Property(m => m.UploadMode).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserFiles>().Property(m => m.FilePath).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            // IsCache defaults to false and is the one column GetUpdateRate writes besides the
            // key.
            builder.Entity<UserFiles>().Property(m => m.IsCache).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<UserFiles>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<UserFiles>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserFiles>().HasIndex(m => m.UserID);
            builder.Entity<UserFiles>().HasIndex(m => m.UserFilesType);
            builder.Entity<UserFiles>().HasIndex(m => m.FilePath);
            builder.Entity<UserFiles>().HasIndex(m => m.AddTime);
        }
        /// <summary>
        /// 获得数据结构
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, bool> GetDataColumn()
        {
            Dictionary<string, bool> listAddData = new Dictionary<string, bool>();
            // ID alone is passed true; the eight other columns take AddProperty's default,
            // matching the order of the mapping.
            listAddData.AddProperty<UserFiles>(m => m.ID, true);
            listAddData.AddProperty<UserFiles>(m => m.UserID);
            listAddData.AddProperty<UserFiles>(m => m.UserName);
            listAddData.AddProperty<UserFiles>(m => m.UserFilesType);
            listAddData.AddProperty<UserFiles>(m => m.UploadMode);
            listAddData.AddProperty<UserFiles>(m => m.FilePath);
            listAddData.AddProperty<UserFiles>(m => m.IsCache);
            listAddData.AddProperty<UserFiles>(m => m.AddTime);
            listAddData.AddProperty<UserFiles>(m => m.AddIp);
            return listAddData;
        }
        /// <summary>
        ///  添加
        /// </summary>
        /// <param name="model">实体类</param>
        /// <returns>返回自增ID</returns>
        public static long Insert(UserFiles model)
        {
            // On success the model's ID is returned; on failure -1 is returned.
            if ((WriteContext.InsertEntity<UserFiles>(model)))
            {
                return model.ID;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="model">实体类</param>
        /// <returns>返回 true 成功 false 失败</returns>
        public static bool Update(UserFiles model)
        {
            return WriteContext.UpdateEntity<UserFiles>(model);
        }
        /// <summary>
        /// 更新缓存标记
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static Data.DataExeHelper GetUpdateRate(UserFiles model)
        {
            // AddProperty returns the dictionary, so the calls chain. The result holds only ID
            // flagged true and IsCache flagged false, the same flag pattern GetDataColumn uses for
            // the key and the other columns, so the set passed to GetUpdate covers just these two
            // columns.
            var listNowData = new Dictionary<string, bool>().AddProperty<UserFiles>(m => m.ID, true).AddProperty<UserFiles>(m => m.IsCache, false);
            // Unlike Update, this hands back the helper from GetUpdate instead of a bool, leaving
            // it to the caller what to do with it.
            return WriteContext.GetUpdate<UserFiles>(TableName(), model, listNowData);
        }
        /// <summary>
        /// 根据ID删除
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public static bool DeletebyId(long id)
        {
            return WriteContext.DeleteEntity<UserFiles>(model => model.ID == id);
        }
        /// <summary>
        /// 根据ID批量删除
        /// </summary>
        /// <param name="idlist">ID集合</param>
        public static bool DeleteList(IList<long> idlist)
        {
            // A single predicate over idlist covers every listed ID in one call.
            return WriteContext.DeleteEntity<UserFiles>(model => idlist.Contains(model.ID));
        }
        /// <summary>
        /// 根据ID获得实体
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static UserFiles GetModelbyId(long Id)
        {
            // The lookup is by key with 1 as its first argument, and only the first element of the
            // result is used.
            var list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            // A null or empty result both yield null for an unknown ID.
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
    }
}
