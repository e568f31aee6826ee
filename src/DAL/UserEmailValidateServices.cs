/*
 * Stores and retrieves email-verification records, each holding a user, email address, verify
 * code, check count, result and expiry and last-access times. ModelCreating maps the entity to a
 * lowercase table named after the type, with ID as the key and an index on Email. GetDataColumn
 * lists the same fifteen columns with ID flagged apart from the rest. The static write methods all
 * go through the inherited WriteContext, and GetModelbyId reads through the inherited GetAllList,
 * so the class keeps no state of its own.
 */
using Lanravia.Enum;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Lanravia.MySystemData;
using Lanravia.Extensions;
using System.Linq.Expressions;


namespace Lanravia.DAL
{
    public class UserEmailValidateServices : MySystemDataServiceBase<UserEmailValidate>
    {
        /// <summary>
        /// 表名
        /// </summary>
        /// <returns></returns>
        public static string TableName()
        {
            // Lowercases the type name, so "UserEmailValidate" becomes "useremailvalidate";
            // ModelCreating uses this as the table name, so changing it points the mapping at a
            // different table.
            return typeof(UserEmailValidate).Name.ToLower();
        }
        /// <summary>
        /// 数据初始化
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {

            builder.Entity<UserEmailValidate>().ToTable(TableName());
            // ID is the only key column, and it is what GetModelbyId, DeletebyId and DeleteList
            // filter on.
            builder.Entity<UserEmailValidate>().HasKey(m => m.ID);

            builder.Entity<UserEmailValidate>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<UserEmailValidate>().Property(m => m.UserID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            // SendType is the only column here given HasEnumColumnType, with a default of 0.
            builder.Entity<UserEmailValidate>().Property(m => m.SendType).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            // Email is capped at 100 characters and indexed on the next line, so lookups by
            // address can use the index.
            builder.Entity<UserEmailValidate>().Property(m => m.Email).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserEmailValidate>().HasIndex(m => m.Email);
            builder.Entity<UserEmailValidate>().Property(m => m.UserName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // The verify code column allows at most 20 characters, so a longer code would not fit
            // the mapped column.
            builder.Entity<UserEmailValidate>().Property(m => m.VerifyCode).IsUnicode(IsUnicode).IsRequired().HasMaxLength(20).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserEmailValidate>().Property(m => m.Status).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<UserEmailValidate>().Property(m => m.CheckTimes).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserEmailValidate>().Property(m => m.Result).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<UserEmailValidate>().Property(m => m.ResultStatus).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);

            builder.Entity<UserEmailValidate>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<UserEmailValidate>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);

            builder.Entity<UserEmailValidate>().Property(m => m.ExpiredTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<UserEmailValidate>().Property(m => m.LastTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<UserEmailValidate>().Property(m => m.LastIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);

        }
        /// <summary>
        /// 获得数据结构
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // ID is the only entry passed true; the other fourteen properties use AddProperty's
            // default second argument, in the same order as the mapping above.
            Dictionary<string, bool> listAddData = new Dictionary<string, bool>();
            listAddData.AddProperty<UserEmailValidate>(m => m.ID, true);
            listAddData.AddProperty<UserEmailValidate>(m => m.UserID);
            listAddData.AddProperty<UserEmailValidate>(m => m.SendType);
            listAddData.AddProperty<UserEmailValidate>(m => m.Email);
            listAddData.AddProperty<UserEmailValidate>(m => m.UserName);
            listAddData.AddProperty<UserEmailValidate>(m => m.VerifyCode);
            listAddData.AddProperty<UserEmailValidate>(m => m.Status);
            listAddData.AddProperty<UserEmailValidate>(m => m.CheckTimes);
            listAddData.AddProperty<UserEmailValidate>(m => m.Result);
            listAddData.AddProperty<UserEmailValidate>(m => m.ResultStatus);
            listAddData.AddProperty<UserEmailValidate>(m => m.AddTime);
            listAddData.AddProperty<UserEmailValidate>(m => m.AddIp);
            listAddData.AddProperty<UserEmailValidate>(m => m.ExpiredTime);
            listAddData.AddProperty<UserEmailValidate>(m => m.LastTime);
            listAddData.AddProperty<UserEmailValidate>(m => m.LastIp);
            return listAddData;
        }
        /// <summary>
        ///  添加
        /// </summary>
        /// <param name="model">实体类</param>
        /// <returns>返回自增ID</returns>
        public static long Insert(UserEmailValidate model)
        {
            // The ID is read from the model only after InsertEntity reports success, so the
            // returned value is whatever the model holds after that call; -1 is returned on
            // failure and is never a valid ID to use afterwards.
            if ((WriteContext.InsertEntity<UserEmailValidate>(model)))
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
        public static bool Update(UserEmailValidate model)
        {
            return WriteContext.UpdateEntity<UserEmailValidate>(model);
        }
        /// <summary>
        /// 批量更新实体
        /// </summary>
        /// <param name="list">实体集合</param>
        /// <returns>返回 true 成功 false 失败</returns>
        public static bool UpdateList(IList<UserEmailValidate> list)
        {
            return WriteContext.UpdateListEntity<UserEmailValidate>(list);
        }

        /// <summary>
        /// 根据ID删除
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public static bool DeletebyId(long id)
        {
            // Deletes every row matching the predicate; since ID is the key, at most one row
            // matches.
            return WriteContext.DeleteEntity<UserEmailValidate>(model => model.ID == id);
        }
        /// <summary>
        /// 根据ID批量删除
        /// </summary>
        /// <param name="idlist">ID集合</param>
        public static bool DeleteList(IList<long> idlist)
        {
            // The predicate is built from idlist.Contains, so one call covers every ID in the
            // list.
            return WriteContext.DeleteEntity<UserEmailValidate>(model => idlist.Contains(model.ID));
        }
        /// <summary>
        /// 根据ID获得实体
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static UserEmailValidate GetModelbyId(long Id)
        {
            // Passes 1 together with the ID filter and ID ordering; the method then returns only
            // the first element of the result.
            var list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            // A null or empty result both give null, so callers must null-check rather than expect
            // an exception for a missing ID.
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

    }
}
