/*
 * Maps the MemberUsers entity onto a database table and offers static calls to add, change, delete
 * and fetch its rows. ModelCreating sets the table name from TableName, the key, the length
 * limits, the defaults and three lookup indexes. GetDataColumn builds a separate dictionary of the
 * entity's columns in which only ID is flagged true. The write methods pass the model, the list or
 * a predicate to WriteContext and return its result, while GetModelbyId reads through GetAllList
 * and reduces the result to one row or null.
 */
using Lanravia.Models;
using System;
using System.Linq;
using Lanravia.MySystemData;
using System.Collections.Generic;
using Lanravia.PublicOtherProperty;
using System.Linq.Expressions;
using System.Data.Entity;
using Lanravia;
using Lanravia.Enum;

namespace Lanravia.DAL
{
    public class MemberUsersServices : MySystemDataServiceBase<MemberUsers>
    {
        #region 配置
        /// <summary>
        /// 表的名称
        /// </summary>
        public static string TableName()
        {
            // The name comes from the entity type, lower-cased, so MemberUsers gives
            // "memberusers"; renaming the class renames the table.
            return typeof(MemberUsers).Name.ToLower();
        }
        /// <summary>
        /// 创建数据表结构
        /// <param name="builder">DbModelBuilder模型</param>
        /// </summary>
        public override void ModelCreating(DbModelBuilder builder)
        {
            // The table name is taken from TableName, so the mapping and any caller of TableName
            // always agree on it.
            builder.Entity<MemberUsers>().ToTable(TableName());
            builder.Entity<MemberUsers>().HasKey(m => m.ID);
            builder.Entity<MemberUsers>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();
            // Each text column is required, has a fixed maximum length and defaults to
            // ColumnType_LimitText; a longer value would exceed the column limit set here.
            builder.Entity<MemberUsers>().Property(m => m.CountryCode).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsers>().Property(m => m.Mobile).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // Mobile, Email and UserName each get their own index for lookups; no uniqueness is
            // declared, so this mapping does not stop two rows sharing a value.
            builder.Entity<MemberUsers>().HasIndex(m => m.Mobile);
            builder.Entity<MemberUsers>().Property(m => m.Email).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsers>().HasIndex(m => m.Email);
            builder.Entity<MemberUsers>().Property(m => m.UserName).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsers>().HasIndex(m => m.UserName);
            builder.Entity<MemberUsers>().Property(m => m.UserPass).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsers>().Property(m => m.NickName).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsers>().Property(m => m.FirstName).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsers>().Property(m => m.LastName).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // The group id is required and defaults to 0 when no value is given.
            builder.Entity<MemberUsers>().Property(m => m.MemberUserGroupId).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<MemberUsers>().Property(m => m.Avatar).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            // Sex is stored through HasEnumColumnType and defaults to Sex.未选择.
            builder.Entity<MemberUsers>().Property(m => m.Sex).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(Sex.未选择);
            // Status is a required flag that defaults to false.
            builder.Entity<MemberUsers>().Property(m => m.Status).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
            // AddTime, ExTime, LastTime and ErrLoginTime all share the ColumnType_DateTime
            // default.
            builder.Entity<MemberUsers>().Property(m => m.AddTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<MemberUsers>().Property(m => m.AddIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsers>().Property(m => m.ExTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<MemberUsers>().Property(m => m.ExIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsers>().Property(m => m.LastTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<MemberUsers>().Property(m => m.LastIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // ErrLoginCount starts at 0 by default and sits next to ErrLoginTime in the schema.
            builder.Entity<MemberUsers>().Property(m => m.ErrLoginCount).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<MemberUsers>().Property(m => m.ErrLoginTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);

        }

        /// <summary>
        /// Builds a fresh dictionary on each call, so callers can change it freely.
        /// </summary>
        public static Dictionary<string, bool> GetDataColumn()
        {
            Dictionary<string, bool> op = new Dictionary<string, bool>();


            // ID is the only entry given true explicitly; the other twenty columns use
            // AddProperty's default for the flag.
            op.AddProperty<MemberUsers>(m => m.ID, true);

            // The order here differs from ModelCreating (MemberUserGroupId comes second, Sex
            // before Avatar).
            op.AddProperty<MemberUsers>(m => m.MemberUserGroupId);

            op.AddProperty<MemberUsers>(m => m.CountryCode);

            op.AddProperty<MemberUsers>(m => m.Mobile);

            op.AddProperty<MemberUsers>(m => m.Email);

            op.AddProperty<MemberUsers>(m => m.UserName);

            op.AddProperty<MemberUsers>(m => m.UserPass);

            op.AddProperty<MemberUsers>(m => m.NickName);

            op.AddProperty<MemberUsers>(m => m.FirstName);

            op.AddProperty<MemberUsers>(m => m.LastName);

            op.AddProperty<MemberUsers>(m => m.Sex);

            op.AddProperty<MemberUsers>(m => m.Avatar);

            op.AddProperty<MemberUsers>(m => m.Status);

            op.AddProperty<MemberUsers>(m => m.AddTime);

            op.AddProperty<MemberUsers>(m => m.AddIp);

            op.AddProperty<MemberUsers>(m => m.ExTime);

            op.AddProperty<MemberUsers>(m => m.ExIp);

            op.AddProperty<MemberUsers>(m => m.LastTime);

            op.AddProperty<MemberUsers>(m => m.LastIp);

            op.AddProperty<MemberUsers>(m => m.ErrLoginCount);

            op.AddProperty<MemberUsers>(m => m.ErrLoginTime);

            // The dictionary holds twenty-one column entries in total, one for each property
            // mapped above.
            return op;
        }
        /// <summary>
        /// 添加数据
        /// <para>返回-1表示操作出错</para>
        /// <para>否则返回主键的值</para>
        /// </summary>
        /// <param name="model">模型</param>
        public static long Insert(MemberUsers model)
        {
            // On success the method returns model.ID as it stands after InsertEntity; any failure
            // gives -1, so a caller must test for -1 before using the value as a key.
            if (WriteContext.InsertEntity(model))
                return model.ID;
            else
                return -1;
        }
        /// <summary>
        /// 修改操作
        /// <para>返回true成功</para>
        /// <para>返回false失败</para>
        /// </summary>
        /// <param name="model">模型</param>
        public static bool Update(MemberUsers model)
        {
            // Returns whatever UpdateEntity reports, with no extra checks on the model here.
            return WriteContext.UpdateEntity(model);
        }
        /// <summary>
        /// 批量修改数据
        /// <para>返回true成功</para>
        /// <para>返回false失败</para>
        /// </summary>
        /// <param name="list">模型列表</param>
        public static bool Update(IList<MemberUsers> list)
        {
            // The whole list is handed to UpdateListEntity in one call, and one bool comes back
            // for the batch.
            return WriteContext.UpdateListEntity(list);
        }
        /// <summary>
        /// 根据ID删除
        /// <para>返回true成功</para>
        /// <para>返回false失败</para>
        /// </summary>
        /// <param name="id">记录的ID</param>
        public static bool DeletebyId(long id)
        {
            // The row is chosen by a predicate on ID rather than by loading the entity first.
            return WriteContext.DeleteEntity<MemberUsers>(model => model.ID == id);
        }

        /// <summary>
        /// 根据列表删除
        /// <para>返回true成功</para>
        /// <para>返回false失败</para>
        /// </summary>
        /// <param name="idlist">需要删除记录的id列表</param>
        public static bool DeleteList(IList<long> idlist)
        {
            // The id list is captured in the predicate; an empty list matches no rows, since
            // Contains is false for every ID.
            return WriteContext.DeleteEntity<MemberUsers>(model => idlist.Contains(model.ID));
        }

        /// <summary>
        /// 根据ID获取数据
        /// </summary>
        /// <param name="Id">ID值</param>
        public static MemberUsers GetModelbyId(long Id)
        {
            // Asks GetAllList for rows with this ID, passing 1, ordering by ID and false.
            var list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            // A null result and an empty list both end as null, so callers only need one check for
            // a missing record.
            if (list != null && list.Count > 0)
                return list[0];
            return null;
        }



        #endregion
    }
}
