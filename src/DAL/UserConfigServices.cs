/*
 * Maps the UserConfig entity to its database table and offers static operations to create, change,
 * delete and read its rows. ModelCreating sets the table name, key and column rules, and
 * GetDataColumn lists the same columns in the same order for callers that need a name-to-flag map.
 * Writes go through the shared MySystemDataServiceBase.WriteContext. GetModelbyId reads through
 * the generic base's GetAllList instead.
 */
using System;
using System.Web;
using System.Data.Entity;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Lanravia;
using Lanravia.MySystemData;
using Lanravia.Models;

namespace Lanravia.DAL
{
    /// <summary>
    /// UserConfigService
    /// </summary>
    public class UserConfigServices : MySystemDataServiceBase<UserConfig>
    {
        /// <summary>
        /// The table name is the entity type's name in lower case, so "UserConfig" becomes
        /// "userconfig". Renaming the UserConfig class therefore also renames the table that
        /// ModelCreating maps.
        /// </summary>
        public static string TableName()
        {
            return typeof(UserConfig).Name.ToLower();
        }
        #region 默认设置

        /// <summary>
        /// Sets the key to ID and marks every column as required, using the shared
        /// MyDataHelperAbstract.IsUnicode setting. The URL columns get a default of 0. AddTime and
        /// LastTime get ColumnType_DateTime, and AddIP and LastIP are capped at 50 characters with
        /// ColumnType_LimitText. A new UserConfig property needs a line here and one in
        /// GetDataColumn.
        /// </summary>
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<UserConfig>().ToTable(TableName());
            builder.Entity<UserConfig>().HasKey(m => m.ID);
            builder.Entity<UserConfig>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();
            builder.Entity<UserConfig>().Property(m => m.RegisterUrl).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserConfig>().Property(m => m.LoginUrl).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserConfig>().Property(m => m.LoginOutUrl).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserConfig>().Property(m => m.AccountUrl).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserConfig>().Property(m => m.EditPasswordUrl).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserConfig>().Property(m => m.ForgetUrl).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserConfig>().Property(m => m.ShopcartUrl).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserConfig>().Property(m => m.CheckOutUrl).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserConfig>().Property(m => m.OrdersUrl).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserConfig>().Property(m => m.EditEmailUrl).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserConfig>().Property(m => m.PaymentUrl).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserConfig>().Property(m => m.OrderDetailUrl).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserConfig>().Property(m => m.AddTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<UserConfig>().Property(m => m.AddIP).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserConfig>().Property(m => m.LastTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<UserConfig>().Property(m => m.LastIP).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
        }

        /// <summary>
        /// Returns a new dictionary on each call, filled by AddProperty from each property
        /// expression. ID is the only entry flagged true, which matches the key set in
        /// ModelCreating; every other column is flagged false.
        /// </summary>
        public static Dictionary<string, bool> GetDataColumn()
        {
            Dictionary<string, bool> columnList = new Dictionary<string, bool>();
            columnList.AddProperty<UserConfig>(m => m.ID, true);
            columnList.AddProperty<UserConfig>(m => m.RegisterUrl, false);
            columnList.AddProperty<UserConfig>(m => m.LoginUrl, false);
            columnList.AddProperty<UserConfig>(m => m.LoginOutUrl, false);
            columnList.AddProperty<UserConfig>(m => m.AccountUrl, false);
            columnList.AddProperty<UserConfig>(m => m.EditPasswordUrl, false);
            columnList.AddProperty<UserConfig>(m => m.ForgetUrl, false);
            columnList.AddProperty<UserConfig>(m => m.ShopcartUrl, false);
            columnList.AddProperty<UserConfig>(m => m.CheckOutUrl, false);
            columnList.AddProperty<UserConfig>(m => m.OrdersUrl, false);
            columnList.AddProperty<UserConfig>(m => m.EditEmailUrl, false);
            columnList.AddProperty<UserConfig>(m => m.PaymentUrl, false);
            columnList.AddProperty<UserConfig>(m => m.OrderDetailUrl, false);
            columnList.AddProperty<UserConfig>(m => m.AddTime, false);
            columnList.AddProperty<UserConfig>(m => m.AddIP, false);
            columnList.AddProperty<UserConfig>(m => m.LastTime, false);
            columnList.AddProperty<UserConfig>(m => m.LastIP, false);
            return columnList;
        }
        #endregion

        #region 基于模型的数据操作
        /// <summary>
        /// Returns the model's ID only when InsertEntity reports success; otherwise it returns -1.
        /// Callers must treat -1 as a failed insert, not as a row ID.
        /// </summary>
        public static long Insert(UserConfig model)
        {
            if (MySystemDataServiceBase.WriteContext.InsertEntity<UserConfig>(model))
                return model.ID;
            return -1;
        }
        /// <summary>
        /// Passes InsertEntity's sibling result straight through, so the caller gets the write
        /// context's success flag unchanged.
        /// </summary>
        public static bool Update(UserConfig model)
        {
            return MySystemDataServiceBase.WriteContext.UpdateEntity<UserConfig>(model);
        }
        /// <summary>
        /// Deletes by a predicate on ID rather than by loading the entity first; the result is
        /// whatever DeleteEntity reports for that predicate.
        /// </summary>
        public static bool DeletebyId(long id)
        {
            return MySystemDataServiceBase.WriteContext.DeleteEntity<UserConfig>(model => model.ID == id);
        }
        /// <summary>
        /// The id list is captured inside the predicate, so every row whose ID appears in idlist is
        /// targeted in one DeleteEntity call.
        /// </summary>
        public static bool DeleteList(IList<long> idlist)
        {
            return MySystemDataServiceBase.WriteContext.DeleteEntity<UserConfig>(model => idlist.Contains(model.ID));
        }

        /// <summary>
        /// Calls GetAllList with 1, an ID filter, ordering by ID and false. It returns the first
        /// element of the result, or null when the result is null or empty, so a missing ID gives
        /// null rather than an exception.
        /// </summary>
        public static UserConfig GetModelbyId(long Id)
        {
            var data = MySystemDataServiceBase<UserConfig>.GetAllList(1, model => model.ID == Id, model => model.ID, false);
            if (data != null && data.Count > 0)
                return data[0];
            return null;
        }
        #endregion
    }
}
