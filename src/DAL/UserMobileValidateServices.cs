/*
 * Maps the UserMobileValidate entity to a database table and offers static helpers to describe its
 * columns and to insert, update, delete and fetch rows. ModelCreating sets the table name from
 * TableName(), the key, an index and per-column rules on the DbModelBuilder. GetDataColumn builds
 * a property-to-flag map for callers that pick which columns to show. Writes go through the shared
 * WriteContext, while GetModelbyId reads through GetAllList, so both paths depend on the base
 * class rather than on any state held here.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.Linq;
using Lanravia;
using Lanravia.MySystemData;
using Lanravia.Models;

namespace Lanravia.DAL
{
    /// <summary>
    /// 服务类.
    /// </summary>
    public partial class UserMobileValidateServices : MySystemDataServiceBase<UserMobileValidate>
    {

        /// <summary>
        /// 表名称
        /// </summary>
        public static string TableName()
        {
            // The table name is the entity type's name lowercased, so "UserMobileValidate" becomes
            // "usermobilevalidate"; ModelCreating calls this, so the mapping and any other caller
            // of TableName get the same name.
            return typeof(UserMobileValidate).Name.ToLower();
        }

        /// <summary>
        /// Configures every mapped property of the entity as required and gives each a default.
        /// String columns also get a length cap, which is what limits stored values.
        /// </summary>
        public override void ModelCreating(DbModelBuilder builder)
        {
             builder.Entity<UserMobileValidate>().ToTable(TableName());
            // ID is the primary key, so DeletebyId and GetModelbyId, which filter on ID, match at
            // most one row.
            builder.Entity<UserMobileValidate>().HasKey(m => m.ID);
            builder.Entity<UserMobileValidate>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();
            builder.Entity<UserMobileValidate>().Property(m => m.UserID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            // The index on UserID serves lookups of a user's validation records.
            builder.Entity<UserMobileValidate>().HasIndex(m => m.UserID);
            builder.Entity<UserMobileValidate>().Property(m => m.SendType).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            // The caps are 50 for CountryCode, 100 for Mobile, 50 for UserName, 20 for VerifyCode
            // and 50 for AddIp and LastIp; longer values will not fit the column.
            builder.Entity<UserMobileValidate>().Property(m => m.CountryCode).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserMobileValidate>().Property(m => m.Mobile).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserMobileValidate>().Property(m => m.UserName).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserMobileValidate>().Property(m => m.VerifyCode).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(20).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserMobileValidate>().Property(m => m.Status).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<UserMobileValidate>().Property(m => m.CheckTimes).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserMobileValidate>().Property(m => m.Result).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<UserMobileValidate>().Property(m => m.ResultStatus).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<UserMobileValidate>().Property(m => m.AddTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<UserMobileValidate>().Property(m => m.AddIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserMobileValidate>().Property(m => m.ExpiredTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<UserMobileValidate>().Property(m => m.LastTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<UserMobileValidate>().Property(m => m.LastIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);

        }

        /// <summary>
        /// 获取可见列名
        /// </summary>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // Each entry pairs a property with a flag. ID is the only property passed true; the
            // other fifteen are passed false.
            Dictionary<string, bool> list = new Dictionary<string, bool>();
            list.AddProperty<UserMobileValidate>(m => m.ID, true);
            list.AddProperty<UserMobileValidate>(m => m.UserID, false);
            list.AddProperty<UserMobileValidate>(m => m.SendType, false);
            list.AddProperty<UserMobileValidate>(m => m.CountryCode, false);
            list.AddProperty<UserMobileValidate>(m => m.Mobile, false);
            list.AddProperty<UserMobileValidate>(m => m.UserName, false);
            list.AddProperty<UserMobileValidate>(m => m.VerifyCode, false);
            list.AddProperty<UserMobileValidate>(m => m.Status, false);
            list.AddProperty<UserMobileValidate>(m => m.CheckTimes, false);
            list.AddProperty<UserMobileValidate>(m => m.Result, false);
            list.AddProperty<UserMobileValidate>(m => m.ResultStatus, false);
            list.AddProperty<UserMobileValidate>(m => m.AddTime, false);
            list.AddProperty<UserMobileValidate>(m => m.AddIp, false);
            list.AddProperty<UserMobileValidate>(m => m.ExpiredTime, false);
            list.AddProperty<UserMobileValidate>(m => m.LastTime, false);
            list.AddProperty<UserMobileValidate>(m => m.LastIp, false);
            return list;
        }



        #region 通用数据操作方法
        /// <summary>
        /// 添加功能
        /// </summary>
        /// <returns>新增记录ID,失败返回-1</returns>
        public static long Insert(UserMobileValidate model)
        {
            // The ID is read from the model only after InsertEntity reports success, so the caller
            // gets whatever ID the model holds once the insert has run.
            if (WriteContext.InsertEntity(model))
            {
                return model.ID;
            }
            else
            {
                // Failure is reported as -1 rather than as an exception, so callers must compare
                // the result against -1.
                return -1;
            }

        }

        /// <summary>
        /// 修改功能
        /// </summary>
        /// <returns>true成功,false失败</returns>
        public static bool Update(UserMobileValidate model)
        {


            // The boolean comes straight from UpdateEntity; nothing here checks first that the row
            // exists.
            return WriteContext.UpdateEntity(model);

        }

        /// <summary>
        /// 删除功能
        /// </summary>
        /// <param name="id">唯一ID</param>
        /// <returns>true成功,false失败</returns>
        public static bool DeletebyId(long id)
        {
            // Because ID is the key, this predicate removes at most one row.
            return WriteContext.DeleteEntity<UserMobileValidate>((model) => model.ID == id);
        }



        /// <summary>
        /// 按条件的删除功能
        /// </summary>
        /// <param name="idlist">唯一ID清单</param>
        /// <returns>true成功,false失败</returns>
        public static bool DeleteList(IList<long> idlist)
        {

            // The filter keeps rows whose ID appears in idlist, so an empty list removes nothing.
            // Duplicate IDs in the list do not delete a row twice.
            return WriteContext.DeleteEntity<UserMobileValidate>((model) => idlist.Contains(model.ID));

        }


        /// <summary>
        /// 获取数据集中的单个对象
        /// </summary>
        /// <param name="Id">主键</param>
        public static UserMobileValidate GetModelbyId(long Id)
        {
            // Asks GetAllList for at most one row matching this ID, ordered by ID. With a unique
            // key the ordering has no effect on which row comes back.
            var modellist = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            // A null or empty result list both lead to a null return, so callers must check for
            // null before using the model.
            if (modellist != null && modellist.Count > 0)
            {
                return modellist[0];
            }
            else
            {
                return null;
            }

        }

        #endregion


    }
}
