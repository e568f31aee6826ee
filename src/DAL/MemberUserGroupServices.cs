/*
 * Maps MemberUserGroup entities to a table named after the lower-cased type and wraps the shared
 * write context and list query for insert, update, delete and single-row lookup by ID.
 * ModelCreating declares the key, the required columns, their lengths and defaults, and the Title
 * and Level indexes. The static methods then act on rows shaped that way.
 */
using Lanravia.Models;
using Lanravia.MySystemData;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Lanravia.DAL
{
    /// <summary>
    /// MemberUserGroup数据服务
    /// </summary>
    public class MemberUserGroupServices : MySystemDataServiceBase<MemberUserGroup>
    {
        /// <summary>
        /// 表名
        /// </summary>
        public static string TableName()
        {
            // Lower-cases the CLR type name, so MemberUserGroup maps to the table memberusergroup,
            // and renaming the class renames the table.
            return typeof(MemberUserGroup).Name.ToLower();
        }

        /// <summary>
        /// 实体建模
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<MemberUserGroup>().ToTable(TableName());
            builder.Entity<MemberUserGroup>().HasKey(m => m.ID);
            builder.Entity<MemberUserGroup>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();
            builder.Entity<MemberUserGroup>().Property(m => m.Level).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<MemberUserGroup>().Property(m => m.Title).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUserGroup>().Property(m => m.AddTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<MemberUserGroup>().Property(m => m.AddIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUserGroup>().Property(m => m.LastTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<MemberUserGroup>().Property(m => m.LastIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // Title and Level get two separate single-column indexes, not one composite index.
            builder.Entity<MemberUserGroup>().HasIndex(m => m.Title);
            builder.Entity<MemberUserGroup>().HasIndex(m => m.Level);
        }

        /// <summary>
        /// 插入对象（返回新对象的ID -1表示失败）
        /// </summary>
        public static long Insert(MemberUserGroup model)
        {
            // On success the method returns model.ID as it reads after InsertEntity, so the new
            // key is expected to be filled in by the insert. Any failure yields -1.
            if (WriteContext.InsertEntity(model))
            {
                return model.ID;
            }
            return -1;
        }

        /// <summary>
        /// 更新对象（成功返回true）
        /// </summary>
        public static bool Update(MemberUserGroup model)
        {
            return WriteContext.UpdateEntity(model);
        }

        /// <summary>
        /// 删除指定id（成功返回true）
        /// </summary>
        public static bool DeletebyId(long id)
        {
            return WriteContext.DeleteEntity<MemberUserGroup>(model => model.ID == id);
        }

        /// <summary>
        /// 删除批量ID（成功返回true）
        /// </summary>
        public static bool DeleteList(IList<long> idlist)
        {
            // The ID list is captured in the predicate, so an empty list matches no row.
            return WriteContext.DeleteEntity<MemberUserGroup>(model => idlist.Contains(model.ID));
        }

        /// <summary>
        /// 获取对象（不存在返回null）
        /// </summary>
        public static MemberUserGroup GetModelbyId(long Id)
        {
            // Asks for at most one row whose ID equals Id, in ascending ID order. A null or empty
            // result falls through to null.
            var list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
    }
}
