/*
 * Stores and reads UserNotice records through the shared WriteContext and base-class queries.
 * ModelCreating maps the entity to a lower-cased table with ID as key, per-column rules and an
 * index on UserID. GetDataColumn lists the column names in a fixed order, and InsertAllList builds
 * raw SQL from that list to copy one notice to every row of the member users table. The other
 * methods hand single or batch inserts, updates, deletes and a lookup by ID to the context,
 * passing on its success flag or result.
 */
using Lanravia.Models;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Text;

namespace Lanravia.DAL
{
    /// <summary>
    /// UserNotice数据服务
    /// </summary>
    public class UserNoticeServices : MySystemDataServiceBase<UserNotice>
    {
        /// <summary>
        /// 表名
        /// </summary>
        public static string TableName()
        {
            // The entity type name lower-cased, so UserNotice maps to the table usernotice.
            return nameof(UserNotice).ToLower();
        }
        /// <summary>
        /// 实体建模
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            #region 表名
            builder.Entity<UserNotice>().ToTable(TableName());
            #endregion

            #region 主键
            builder.Entity<UserNotice>().HasKey(m => m.ID);
            #endregion

            #region 字段
            #region ID
            // Every column gets the same Unicode setting from MyDataHelperAbstract, including the
            // numeric, boolean and date columns.
            builder.Entity<UserNotice>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();
            #endregion
            #region UserID
            builder.Entity<UserNotice>().Property(m => m.UserID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            #endregion
            #region NoticeName
            // The text columns are capped in length: NoticeName at 100, Title, AddIp and ReadIp at
            // 50; Message and Comment have no cap.
            builder.Entity<UserNotice>().Property(m => m.NoticeName).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            #endregion
            #region Title
            builder.Entity<UserNotice>().Property(m => m.Title).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            #endregion
            #region Message
            builder.Entity<UserNotice>().Property(m => m.Message).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            #endregion
            #region Comment
            builder.Entity<UserNotice>().Property(m => m.Comment).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            #endregion
            #region IsRead
            builder.Entity<UserNotice>().Property(m => m.IsRead).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
            #endregion
            #region AddTime
            builder.Entity<UserNotice>().Property(m => m.AddTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            #endregion
            #region AddIp
            builder.Entity<UserNotice>().Property(m => m.AddIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            #endregion
            #region ReadTime
            builder.Entity<UserNotice>().Property(m => m.ReadTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            #endregion
            #region ReadIp
            builder.Entity<UserNotice>().Property(m => m.ReadIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            #endregion
            #endregion

            #region 索引
            // Indexes UserID, the column that InsertAllList fills with one value per member user.
            builder.Entity<UserNotice>().HasIndex(m => m.UserID);
            #endregion
        }
        /// <summary>
        /// 返回真正的数据列
        /// </summary>
        public static Dictionary<string, bool> GetDataColumn()
        {
            //用于存储数据列属性
            var dic = new Dictionary<string, bool>();
            //添加属性
            dic.AddProperty<UserNotice>(m => m.ID, true);
            // InsertAllList follows the order of this list, so ID must stay first and UserID
            // second to line up with its null and a.ID select items.
            dic.AddProperty<UserNotice>(m => m.UserID);
            dic.AddProperty<UserNotice>(m => m.NoticeName);
            dic.AddProperty<UserNotice>(m => m.Title);
            dic.AddProperty<UserNotice>(m => m.Message);
            dic.AddProperty<UserNotice>(m => m.Comment);
            dic.AddProperty<UserNotice>(m => m.IsRead);
            dic.AddProperty<UserNotice>(m => m.AddTime);
            dic.AddProperty<UserNotice>(m => m.AddIp);
            dic.AddProperty<UserNotice>(m => m.ReadTime);
            // Any column added here also joins InsertAllList's column list and, unless flagged
            // true, its parameter list.
            dic.AddProperty<UserNotice>(m => m.ReadIp);
            //返回结果
            return dic;
        }
        /// <summary>
        /// 插入对象（返回新对象的ID -1表示失败）
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static long Insert(UserNotice model)
        {
            //获取状态
            if (WriteContext.InsertEntity(model))
            {
                // Reads the ID back from the model after the context reports that the insert
                // succeeded.
                return model.ID;
            }
            else
            {
                // -1 signals failure, since callers get a long rather than a bool.
                return -1;
            }
        }
        /// <summary>
        /// 批量插入对象集合成功返回true
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool InsertList(IList<UserNotice> list)
        {
            // One flag covers the whole list; no per-item result is returned.
            return WriteContext.InsertListEntity(list);
        }
        /// <summary>
        /// 批量插入对象（全部用户）
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool InsertAllList(UserNotice model)
        {
            // Builds a single INSERT ... SELECT, so the whole broadcast is one statement instead
            // of one insert per user.
            var sbsql = new StringBuilder();
            sbsql.AppendFormat("INSERT INTO {0} (", TableName());
            int columnIndex = 0;
            foreach (KeyValuePair<string, bool> item in GetDataColumn())
            {
                // A comma goes before each column except the first.
                if (columnIndex > 0)
                {
                    sbsql.Append(",");
                }
                sbsql.AppendFormat(item.Key);
                columnIndex++;
            }
            sbsql.Append(") SELECT ");
            // The first column is ID, which gets null rather than a value from the model.
            sbsql.Append(" null");
            // Each member user's ID fills UserID, giving one new row per user; with users 5, 8 and
            // 9, three rows are written with UserID 5, 8 and 9.
            sbsql.Append(" ,a.ID");
            var parames = new MyDataParameter();
            foreach (KeyValuePair<string, bool> item in GetDataColumn())
            {
                // Columns flagged true in GetDataColumn are skipped here, along with ID and UserID.
                if (!item.Value && item.Key != nameof(model.ID) && item.Key != nameof(model.UserID))
                {
                    // The select item is a placeholder in the same position as its column, so the
                    // model's value is repeated in every generated row.
                    sbsql.AppendFormat(" ,{0}", WriteContext.GetPlaceholder(item.Key));
                    // The parameter name matches the placeholder above, and the value is read from
                    // the model by property name.
                    parames.Add(WriteContext.GetPlaceholder(item.Key), model.Get(item.Key));
                }
            }
            // No WHERE clause, so every row in the member users table receives the notice.
            sbsql.AppendFormat(" FROM {0} as a", MemberUsersServices.TableName());
            var result = WriteContext.ExecuteNonQuery(new Data.DataExeHelper(sbsql.ToString(), parames));
            // Only the Key part of the execution result is returned, as the success flag.
            return result.Key;
        }

        /// <summary>
        /// 更新对象（成功返回true）
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool Update(UserNotice model)
        {
            //返回状态
            return WriteContext.UpdateEntity(model);
        }
        /// <summary>
        /// 删除指定id（成功返回true）
        /// </summary>
        public static bool DeletebyId(long id)
        {
            //返回结果
            return WriteContext.DeleteEntity<UserNotice>(model => model.ID == id);

        }
        /// <summary>
        /// 删除批量ID（成功返回true）
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static bool DeleteList(IList<long> idlist)
        {
            //返回结果
            return WriteContext.DeleteEntity<UserNotice>(model => idlist.Contains(model.ID));
        }
        /// <summary>
        /// 获取对象
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static UserNotice GetModelbyId(long Id)
        {
            //返回结果
            var list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            // GetAllList was asked for at most one row matching the ID, so either zero or one
            // entry is expected here.
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            else
            {
                // A null or empty result means no notice has that ID.
                return null;
            }
        }

    }
}
