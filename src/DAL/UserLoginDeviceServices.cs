/*
 * Data access for UserLoginDevice rows: maps the entity to a table named after its type, lists its
 * columns for generated SQL, and offers static insert, update, delete and lookup helpers over
 * WriteContext. ModelCreating sets the schema, while GetDataColumn supplies the column list to the
 * SQL-based Insert, which can queue a delete of the user's existing rows ahead of the insert in
 * one ExecuteNonQuery call. The remaining methods use entity-based WriteContext calls that report
 * success as a bool.
 */
using Lanravia;
using Lanravia.Data;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.Linq;
using System.Linq.Expressions;

namespace Lanravia.DAL
{
     public class UserLoginDeviceServices:MySystemDataServiceBase<UserLoginDevice>
    {               
          /// <summary>
          /// The name is the type name in lower case, for example UserLoginDevice gives
          /// "userlogindevice"; ModelCreating and every SQL helper call this, so the mapped table
          /// and generated statements name the same table.
          /// </summary>
          public static string TableName()
          {
              return typeof(UserLoginDevice).Name.ToLower();
          }    
          public override void ModelCreating(DbModelBuilder builder)
          {
              #region 数据表配置
              builder.Entity<UserLoginDevice>().ToTable(TableName());
              //主键
              builder.Entity<UserLoginDevice>().HasKey(m => m.ID);
              builder.Entity<UserLoginDevice>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();
              builder.Entity<UserLoginDevice>().Property(m => m.UserID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
              // The index covers the UserID filter used by GetDeletebyUserId and DeletebyUserId.
              builder.Entity<UserLoginDevice>().HasIndex(m => m.UserID);
              builder.Entity<UserLoginDevice>().Property(m => m.LoginType).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);//登录类型
              builder.Entity<UserLoginDevice>().Property(m => m.AccessToken).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);//访问令牌
              builder.Entity<UserLoginDevice>().Property(m => m.DeviceType).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);//终端类型
              builder.Entity<UserLoginDevice>().Property(m => m.Sdk_int).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);//终端版本号
              builder.Entity<UserLoginDevice>().Property(m => m.ClientId).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);//设备编码
              builder.Entity<UserLoginDevice>().Property(m => m.ClientName).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);//设备名称
              builder.Entity<UserLoginDevice>().Property(m => m.RegistrationID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);//设备包ID
              //ExpiredTime
              builder.Entity<UserLoginDevice>().Property(m => m.ExpiredTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
              builder.Entity<UserLoginDevice>().Property(m => m.AddTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
              builder.Entity<UserLoginDevice>().Property(m => m.AddIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);//添加IP
              #endregion
          }
          /// <summary>
          /// 得到表字段
          /// </summary>
          /// <returns></returns>
          public static Dictionary<string, bool> GetDataColumn()
          {
              var col = new Dictionary<string, bool>();
              // Only ID is added with the second argument true; every other column uses the
              // default.
              col.AddProperty<UserLoginDevice>(m => m.ID, true);
              col.AddProperty<UserLoginDevice>(m => m.UserID);
              col.AddProperty<UserLoginDevice>(m => m.LoginType);
              col.AddProperty<UserLoginDevice>(m => m.AccessToken);
              col.AddProperty<UserLoginDevice>(m => m.DeviceType);
              col.AddProperty<UserLoginDevice>(m => m.Sdk_int);
              col.AddProperty<UserLoginDevice>(m => m.ClientId);
              col.AddProperty<UserLoginDevice>(m => m.ClientName);
              col.AddProperty<UserLoginDevice>(m => m.RegistrationID);
              col.AddProperty<UserLoginDevice>(m => m.ExpiredTime);
              col.AddProperty<UserLoginDevice>(m => m.AddTime);
              col.AddProperty<UserLoginDevice>(m => m.AddIp);
              return col;
          }

          #region 数据库操作函数
          /// <summary>
          /// Returns the new row's ID, or -1 when the execution reports failure.
          /// </summary>
          public static long Insert(UserLoginDevice model,bool isDeleteOther)
          {
              List<DataExeHelper> helpers = new List<DataExeHelper>();
              // The delete is queued before the insert, so the row being added is not caught by
              // its own user's delete.
              if (isDeleteOther) {
                  helpers.Add(GetDeletebyUserId(model.UserID));
              }
              // The placeholder names the parameter that receives the generated ID; its name is
              // read back through SetParamName once the batch runs.
              var insertHelper = WriteContext.GetInsert<UserLoginDevice>(TableName(), model, GetDataColumn(), WriteContext.GetPlaceholder("UserLoginDeviceID"));
              helpers.Add(insertHelper);
              var result = WriteContext.ExecuteNonQuery(helpers);
              if (result.Key)
              {
                  // On success result.Value is a dictionary keyed by parameter name, so the
                  // generated ID is looked up with the insert helper's parameter name and
                  // converted to long.
                  return Convert.ToInt64(((Dictionary<string, object>)result.Value)[insertHelper.SetParamName]);
              }
              return -1;
        }
        public static Lanravia.Data.DataExeHelper GetDeletebyUserId(long userId)
        {
            // The filter matches the userId column exactly, so every row for that user is removed,
            // whatever its device or login type.
            var whereParams = new List<Lanravia.Data.DataExeWhereParam>(){
                      new Data.DataExeWhereParam("userId",DataFieldCompareType.等于,DataFieldParamAs.Parameter,userId)
                  };
            var dataHelper = WriteContext.GetDelete(TableName(), whereParams);
            // The delete SQL and parameters are rewrapped as a non-query step so Insert can run
            // them in the same list as the insert.
            return new Lanravia.Data.DataExeHelper(dataHelper.Sql, dataHelper.ParameterArray, DataExeOption.ExecuteNonQuery, DataExeCompare.NullValue, -1);
        }
          public static long Insert(UserLoginDevice model)
          {
              // After InsertEntity returns true, model.ID is read back from the same object and
              // returned; otherwise -1.
              if (WriteContext.InsertEntity(model))
              {
                  return model.ID; 
              }
              return -1;
          }
           public static bool Update(UserLoginDevice model)
          {
              return WriteContext.UpdateEntity(model);
          }
          //删除后返回此ID的标志
          public static bool DeletebyId(long id)
          {
              // Removes at most the rows whose ID equals id; the result is whatever DeleteEntity
              // reports.
              return WriteContext.DeleteEntity<UserLoginDevice>(model => model.ID == id);
          }
        public static bool DeletebyUserId(long userid, long udId)
        {
            // Removes the user's other device rows while keeping udId, for example userid 5 and
            // udId 12 deletes rows of user 5 except ID 12.
            return WriteContext.DeleteEntity<UserLoginDevice>(m => m.UserID == userid && m.ID != udId);
        }
        public static bool DeleteList(IList<long> idlist)
        {
              // Deletes every row whose ID appears in idlist.
              return WriteContext.DeleteEntity<UserLoginDevice>(m => idlist.Contains(m.ID));
        }
        public static bool ClearLoginKey()
        {
            // The ID > 0 condition matches every row with a positive ID, clearing the whole
            // table's login entries.
            return WriteContext.DeleteEntity<UserLoginDevice>(m => m.ID > 0);
        }
        public static UserLoginDevice GetModelbyId(long Id)
        {
            // Asks GetAllList for at most one row matching Id, ordered by ID, and returns it or
            // null when none comes back.
            var modelList = GetAllList(1, m => m.ID == Id, m => m.ID, false);
            if (modelList != null && modelList.Count > 0)
            {
                return modelList[0];
            }
            return null;
        }
        #endregion
    }
}
