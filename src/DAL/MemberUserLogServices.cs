/*
 * Maps the MemberUserLog entity to a table named after its lowercased type name and exposes static
 * helpers for writing and reading it. ModelCreating, an override of the base class hook, sets the
 * key, the required columns, their lengths and defaults, and an index on UserID. GetDataColumn
 * lists the same nine properties with a flag that marks ID. Insert, Update and the two deletes go
 * through WriteContext, while GetModelbyId reads through the inherited GetAllList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanravia.Models;
using Lanravia.MySystemData;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using Lanravia.Enum;
using System.Linq.Expressions;
namespace Lanravia.DAL
{
    public class MemberUserLogServices : MySystemDataServiceBase<MemberUserLog>
    {

		/// <summary>
		/// 获取表名
		/// </summary>
		/// <returns></returns>
        public static string TableName()
        {
            // Lowercases the CLR type name, so the table is "memberuserlog"; ModelCreating passes
            // this to ToTable, so renaming the class renames the table.
            return typeof(MemberUserLog).Name.ToLower();
        }

		/// <summary>
		/// 模型表结构
		/// </summary>
		/// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<MemberUserLog>()
                .ToTable(TableName());

            // ID is the primary key, and GetModelbyId, DeletebyId and DeleteList all filter on it.
            builder.Entity<MemberUserLog>()
                .HasKey(m => m.ID);


            builder.Entity<MemberUserLog>()
               .Property(m => m.ID)
               .IsUnicode(IsUnicode)
               .IsRequired();
     
            builder.Entity<MemberUserLog>()
                .Property(m => m.UserID)
                .IsUnicode(IsUnicode)
                .IsRequired().HasDefaultValue(0);
     
            // The enum property is mapped through HasEnumColumnType and defaults to 0, like UserID
            // above.
            builder.Entity<MemberUserLog>()
                .Property(m => m.MemberUsersLogType)
                .IsUnicode(IsUnicode)
                .IsRequired().HasEnumColumnType().HasDefaultValue(0);
     
            // Mobile, Email, UserName and AddIp cap their lengths at 50, 100, 50 and 50, while
            // Message below gets no maximum length.
            builder.Entity<MemberUserLog>()
                .Property(m => m.Mobile)
                .IsUnicode(IsUnicode)
                .IsRequired().HasMaxLength(50)
                .HasDefaultValue(ColumnType_LimitText);
     
            builder.Entity<MemberUserLog>()
                .Property(m => m.Email)
                .IsUnicode(IsUnicode)
                .IsRequired().HasMaxLength(100)
                .HasDefaultValue(ColumnType_LimitText);
     
            builder.Entity<MemberUserLog>()
                .Property(m => m.UserName)
                .IsUnicode(IsUnicode)
                .IsRequired().HasMaxLength(50)
                .HasDefaultValue(ColumnType_LimitText);
     
            builder.Entity<MemberUserLog>()
                .Property(m => m.Message)
                .IsUnicode(IsUnicode)
                .IsRequired()
                .HasDefaultValue(ColumnType_LongText);
     
            builder.Entity<MemberUserLog>()
                .Property(m => m.AddTime)
                .IsUnicode(IsUnicode)
                .IsRequired()
                .HasDefaultValue(ColumnType_DateTime);
     
            builder.Entity<MemberUserLog>()
                .Property(m => m.AddIp)
                .IsUnicode(IsUnicode)
                .IsRequired().HasMaxLength(50)
                .HasDefaultValue(ColumnType_LimitText);



            // Adds an index on UserID, the only column indexed here besides the key.
            builder.Entity<MemberUserLog>()
                .HasIndex(m => m.UserID);

        }
        /// <summary>
        /// 返回表中字段
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, bool> GetDataColumn()
        {
            Dictionary<string, bool> Dic = new Dictionary<string, bool>();
            // ID is the only entry flagged true, matching the key set in ModelCreating, so this
            // list must stay in step with the property mappings above.
            Dic.AddProperty<MemberUserLog>(k => k.ID, true);
            Dic.AddProperty<MemberUserLog>(k => k.UserID, false);
            Dic.AddProperty<MemberUserLog>(k => k.MemberUsersLogType, false);
            Dic.AddProperty<MemberUserLog>(k => k.Mobile, false);
            Dic.AddProperty<MemberUserLog>(k => k.Email, false);
            Dic.AddProperty<MemberUserLog>(k => k.UserName, false);
            Dic.AddProperty<MemberUserLog>(k => k.Message, false);
            Dic.AddProperty<MemberUserLog>(k => k.AddTime, false);
            Dic.AddProperty<MemberUserLog>(k => k.AddIp, false);
            return Dic;
        }
		/// <summary>
		/// 添加数据
		/// </summary>
		/// <returns>返回 主键>=0为 成功</returns>
        public static long Insert(MemberUserLog model)
        {
            // On success the ID is read back from the same model object after InsertEntity. On
            // failure -1 is returned, which is why callers treat a result of 0 or more as success.
            if (WriteContext.InsertEntity<MemberUserLog>(model))
            {
                return model.ID;
            }
            return -1;
        }
        /// <summary>
        /// 修改数据
        /// </summary>
		/// <returns></returns>
        public static bool Update(MemberUserLog model)
        {
            return WriteContext.UpdateEntity<MemberUserLog>(model);
        }
		/// <summary>
		/// 根据 主键 删除数据
		/// </summary>
		/// <returns></returns>
        public static bool DeletebyId(long id)
        {

            // The lambda captures id, so only rows whose key equals it are targeted.
            return WriteContext.DeleteEntity<MemberUserLog>(model => model.ID == id);
        }
		/// <summary>
		/// 批量 主键 删除数据
		/// </summary>
		/// <returns></returns>
        public static bool DeleteList(IList<long> idlist)
        {

            // Contains on the captured list targets every row whose ID appears in idlist, and
            // repeating an ID in the list changes nothing.
            return WriteContext.DeleteEntity<MemberUserLog>(model => idlist.Contains(model.ID));
        }

        /// <summary>
        /// 主键 得到访问类
        /// </summary>
		/// <returns></returns>
        public static MemberUserLog GetModelbyId(long Id)
        {
            // Filters on ID and orders by ID, and only the first element of whatever list comes
            // back is used.
            var modelList = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            // A null or empty list yields null rather than throwing, so callers must check the
            // result before using it.
            return (modelList != null && modelList.Count > 0) ? modelList[0] : null;
        }
    }
}
