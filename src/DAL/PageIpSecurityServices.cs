/*
 * Maps PageIpSecurity rows to the table pageipsecurity, with an index on ipAddress, and offers a
 * static Insert. Each row holds an IP address, client ID, comment, ban type and unblock time.
 * PageIpSecurityManager reads these rows to build the set of IPs that are still banned.
 */
using System.Data.Entity;
using Lanravia.Models;
using Lanravia.MySystemData;

namespace Lanravia.DAL
{
    /// <summary>
    /// 受限IP-数据操作类
    /// </summary>
    public class PageIpSecurityServices : MySystemDataServiceBase<PageIpSecurity>
    {
        /// <summary>
        /// 获取表名
        /// </summary>
        /// <returns></returns>
        public static string TableName()
        {
            // Gives pageipsecurity, the lower-cased type name.
            return typeof(PageIpSecurity).Name.ToLower();
        }

        /// <summary>
        /// 模型表结构
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<PageIpSecurity>().ToTable(TableName());
            builder.Entity<PageIpSecurity>().HasKey(m => m.ID);
            builder.Entity<PageIpSecurity>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<PageIpSecurity>().Property(m => m.ipAddress).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PageIpSecurity>().Property(m => m.clientId).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PageIpSecurity>().Property(m => m.comment).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<PageIpSecurity>().Property(m => m.banType).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            // PageIpSecurityManager compares deblockingTime against the current time, so it
            // decides when timed bans end. Rows with BanType.永久 count as banned whatever this
            // value is.
            builder.Entity<PageIpSecurity>().Property(m => m.deblockingTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<PageIpSecurity>().HasIndex(m => m.ipAddress);
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <returns>返回 主键>=0为 成功</returns>
        public static long Insert(PageIpSecurity model)
        {
            // On success the method returns the key read from model.ID after the insert, otherwise
            // -1.
            if (WriteContext.InsertEntity(model))
            {
                return model.ID;
            }
            return -1;
        }
    }
}
