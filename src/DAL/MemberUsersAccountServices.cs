/*
 * Maps MemberUsersAccount rows to the table memberusersaccount. Each row holds a control type,
 * display flags, validation rules and error texts. ModelCreating declares every column as
 * required, gives each a length limit or default, and adds an index on ModelType. Insert, Update
 * and GetModelbyId are instance methods over the same base-class write context and list query used
 * by the other data services. UnIncludeColumns supplies the MemberUsers properties that are
 * excluded from form fields.
 */
using Lanravia.Models;
using Lanravia.MySystemData;
using System.Collections.Generic;
using System.Data.Entity;

namespace Lanravia.DAL
{
    /// <summary>
    /// MemberUsersAccount数据服务（会员表单字段配置）
    /// </summary>
    public class MemberUsersAccountServices : MySystemDataServiceBase<MemberUsersAccount>
    {
        /// <summary>
        /// 表名
        /// </summary>
        public static string TableName()
        {
            // Yields memberusersaccount, the lower-cased type name.
            return typeof(MemberUsersAccount).Name.ToLower();
        }

        /// <summary>
        /// 实体建模
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<MemberUsersAccount>().ToTable(TableName());
            builder.Entity<MemberUsersAccount>().HasKey(m => m.ID);
            builder.Entity<MemberUsersAccount>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            // ModelType, DoNetControl, FormValidType and ValidList all go through
            // HasEnumColumnType with a column default of 0.
            builder.Entity<MemberUsersAccount>().Property(m => m.ModelType).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            builder.Entity<MemberUsersAccount>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsersAccount>().Property(m => m.Name).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsersAccount>().Property(m => m.DoNetControl).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            builder.Entity<MemberUsersAccount>().Property(m => m.Pid).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<MemberUsersAccount>().Property(m => m.Param).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            // DefaultValue is the only text column here with no HasMaxLength, and it uses
            // ColumnType_LongText instead of ColumnType_LimitText.
            builder.Entity<MemberUsersAccount>().Property(m => m.DefaultValue).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<MemberUsersAccount>().Property(m => m.OnShow).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsersAccount>().Property(m => m.IsDisplay).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<MemberUsersAccount>().Property(m => m.IsDisabled).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<MemberUsersAccount>().Property(m => m.IsRequired).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<MemberUsersAccount>().Property(m => m.FormValidType).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            // MinLength and MaxLength are text columns of up to 100 characters rather than
            // numbers, so any numeric limit is stored as a string.
            builder.Entity<MemberUsersAccount>().Property(m => m.MinLength).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsersAccount>().Property(m => m.MaxLength).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsersAccount>().Property(m => m.LengthError).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsersAccount>().Property(m => m.EqFieldKey).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsersAccount>().Property(m => m.EqFieldError).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsersAccount>().Property(m => m.ValidList).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            builder.Entity<MemberUsersAccount>().Property(m => m.ValidError).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsersAccount>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<MemberUsersAccount>().Property(m => m.AddIP).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<MemberUsersAccount>().Property(m => m.LastTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<MemberUsersAccount>().Property(m => m.LastIP).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // ModelType is the only indexed column besides the ID key.
            builder.Entity<MemberUsersAccount>().HasIndex(m => m.ModelType);
        }

        /// <summary>
        /// 插入对象（返回新对象的ID -1表示失败）
        /// </summary>
        public long Insert(MemberUsersAccount model)
        {
            // Returns model.ID as it reads after a successful InsertEntity, and -1 on failure.
            if (WriteContext.InsertEntity(model))
            {
                return model.ID;
            }
            return -1;
        }

        /// <summary>
        /// 更新对象（成功返回true）
        /// </summary>
        public bool Update(MemberUsersAccount model)
        {
            return WriteContext.UpdateEntity(model);
        }

        /// <summary>
        /// 获取对象（不存在返回null）
        /// </summary>
        public MemberUsersAccount GetModelbyId(long Id)
        {
            // Fetches at most one row with the given ID, in ascending ID order, and returns null
            // when the query gives null or nothing.
            var list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 不能作为表单字段的 MemberUsers 属性（小写）
        /// </summary>
        public List<string> UnIncludeColumns()
        {
            // A new list is built on every call, so a caller may add or remove entries without
            // affecting later calls. The entries are lower-case, so compare them against
            // lower-cased property names.
            return new List<string> { "id", "memberusergroupid", "status", "addtime", "addip", "extime", "exip", "lasttime", "lastip", "errlogincount", "errlogintime", "lang", "isagree" };
        }
    }
}
