/*
 * Maps PermissionsLog rows to the table permissionslog, indexed on AdminID. Each row records one
 * admin action: type code, display name, admin ID, account, name, free-text message, and entry
 * time and IP. Insert is the only write offered here, and PermissionsLogManager calls it after
 * filling every field.
 */
using System.Data.Entity;
using Lanravia.Models;
using Lanravia.MySystemData;

namespace Lanravia.DAL
{
    /// <summary>
    /// 管理员操作日志-数据操作类
    /// </summary>
    public class PermissionsLogServices : MySystemDataServiceBase<PermissionsLog>
    {
        /// <summary>
        /// 获取表名
        /// </summary>
        /// <returns></returns>
        public static string TableName()
        {
            return typeof(PermissionsLog).Name.ToLower();
        }

        /// <summary>
        /// 模型表结构
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<PermissionsLog>().ToTable(TableName());
            builder.Entity<PermissionsLog>().HasKey(m => m.ID);
            builder.Entity<PermissionsLog>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            // PermissionsLogManager fills LogType with the enum value's string form and
            // LogTypeName with its display name. Both are capped at 100 characters.
            builder.Entity<PermissionsLog>().Property(m => m.LogType).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PermissionsLog>().Property(m => m.LogTypeName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PermissionsLog>().Property(m => m.AdminID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<PermissionsLog>().Property(m => m.UserName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PermissionsLog>().Property(m => m.Name).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // Message is long text with no length cap, unlike the other text columns.
            builder.Entity<PermissionsLog>().Property(m => m.Message).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<PermissionsLog>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<PermissionsLog>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PermissionsLog>().HasIndex(m => m.AdminID);
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <returns>返回 主键>=0为 成功</returns>
        public static long Insert(PermissionsLog model)
        {
            // Returns model.ID after a successful insert, or -1 if InsertEntity reports failure,
            // so callers treat any key >= 0 as success.
            if (WriteContext.InsertEntity(model))
            {
                return model.ID;
            }
            return -1;
        }
    }
}
