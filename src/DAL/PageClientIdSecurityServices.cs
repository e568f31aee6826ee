/*
 * Maps PageClientIdSecurity rows to the table pageclientidsecurity, indexed on clientId. Each row
 * holds a client ID, an operation enum, a minute count and a comment. Only the model is declared
 * here, and reading goes through the inherited list query, as PageClientIdSecurityManager does.
 */
using System.Data.Entity;
using Lanravia.Models;
using Lanravia.MySystemData;

namespace Lanravia.DAL
{
    /// <summary>
    /// 受限客户端ID-数据操作类
    /// </summary>
    public class PageClientIdSecurityServices : MySystemDataServiceBase<PageClientIdSecurity>
    {
        /// <summary>
        /// 获取表名
        /// </summary>
        /// <returns></returns>
        public static string TableName()
        {
            // Lower-cases the type name, giving pageclientidsecurity.
            return typeof(PageClientIdSecurity).Name.ToLower();
        }

        /// <summary>
        /// 模型表结构
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<PageClientIdSecurity>().ToTable(TableName());
            builder.Entity<PageClientIdSecurity>().HasKey(m => m.ID);
            builder.Entity<PageClientIdSecurity>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<PageClientIdSecurity>().Property(m => m.clientId).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PageClientIdSecurity>().Property(m => m.childIpOperate).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            builder.Entity<PageClientIdSecurity>().Property(m => m.ipMinute).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<PageClientIdSecurity>().Property(m => m.comment).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            // clientId is indexed but not declared unique, so several rows can share a client ID.
            // PageClientIdSecurityManager keeps the row with the lowest ID.
            builder.Entity<PageClientIdSecurity>().HasIndex(m => m.clientId);
        }
    }
}
