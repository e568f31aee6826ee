/*
 * Performs writes in two styles. Entity methods map objects through the LinqToDB connection from
 * MySystemDataServiceInit.GetConnection, while the Get* builders produce parameterized SQL in
 * DataExeHelper objects that ExecuteNonQuery later runs together in one MySQL transaction. Insert
 * IDs flow back either into the entity's ID property through SetId or, for built statements, into
 * the result dictionary under each statement's SetParamName. Every public write catches all
 * exceptions, logs them through Trace and reports failure as false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Lanravia.Data;
using LinqToDB;
using MySqlConnector;

namespace Lanravia.MySystemData
{
    /// <summary>
    /// 写操作：实体增删改，以及在一个事务里执行的SQL
    /// </summary>
    public class MySystemDataWriteContext
    {
        /// <summary>
        /// 插入实体，新ID写回实体的ID
        /// </summary>
        public bool InsertEntity<T>(T model) where T : class
        {
            try
            {
                using (var db = MySystemDataServiceInit.GetConnection())
                {
                    // InsertWithInt64Identity returns the generated key, which SetId converts to
                    // the type of the ID property.
                    SetId(model, db.InsertWithInt64Identity(model));
                    return true;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 批量插入（一个事务），新ID写回各实体
        /// </summary>
        public bool InsertListEntity<T>(IList<T> list) where T : class
        {
            try
            {
                using (var db = MySystemDataServiceInit.GetConnection())
                {
                    // All inserts share one transaction. If any insert throws, CommitTransaction
                    // is not reached and none of the rows are committed, though models processed
                    // earlier keep the IDs already written back.
                    db.BeginTransaction();
                    foreach (var model in list)
                    {
                        SetId(model, db.InsertWithInt64Identity(model));
                    }
                    db.CommitTransaction();
                    return true;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 按主键更新实体
        /// </summary>
        public bool UpdateEntity<T>(T model) where T : class
        {
            return UpdateListEntity(new List<T> { model });
        }

        /// <summary>
        /// 按主键批量更新（一个事务）
        /// </summary>
        public bool UpdateListEntity<T>(IList<T> list) where T : class
        {
            try
            {
                using (var db = MySystemDataServiceInit.GetConnection())
                {
                    db.BeginTransaction();
                    bool isok = true;
                    foreach (var model in list)
                    {
                        // Update is evaluated before isok, so the short-circuit of && never skips
                        // it. The result is false if any model matched no row, yet the other
                        // updates are still committed.
                        isok = db.Update(model) > 0 && isok;
                    }
                    db.CommitTransaction();
                    return isok;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 按条件删除
        /// </summary>
        public bool DeleteEntity<T>(Expression<Func<T, bool>> where) where T : class
        {
            try
            {
                using (var db = MySystemDataServiceInit.GetConnection())
                {
                    // Returns true even when no row matched; a null condition throws inside Where
                    // and is reported as false.
                    db.GetTable<T>().Where(where).Delete();
                    return true;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 参数占位符
        /// </summary>
        public string GetPlaceholder(string name)
        {
            return "@" + name;
        }

        /// <summary>
        /// 插入语句（标志为 true 的列不插入）；执行后新ID在结果里的键名为 setParamName
        /// </summary>
        public DataExeHelper GetInsert<T>(string table, T model, Dictionary<string, bool> columns, string setParamName) where T : IModels
        {
            var parameters = new MyDataParameter();
            // Columns flagged true, such as an auto-increment key, are left out; e.g. {ID: true,
            // Name: false, Age: false} gives INSERT INTO t (Name,Age) VALUES (@Name,@Age).
            var names = columns.Where(m => !m.Value).Select(m => m.Key).ToList();
            foreach (var name in names)
            {
                parameters.Add(GetPlaceholder(name), model.Get(name));
            }
            var sql = "INSERT INTO " + table + " (" + string.Join(",", names) + ") VALUES (" + string.Join(",", names.Select(GetPlaceholder)) + ")";
            // ExecuteNonQuery stores this statement's LastInsertedId under SetParamName.
            return new DataExeHelper(sql, parameters) { SetParamName = setParamName };
        }

        /// <summary>
        /// 更新语句（标志为 true 的列作为条件，其余列更新）
        /// </summary>
        public DataExeHelper GetUpdate<T>(string table, T model, Dictionary<string, bool> columns) where T : IModels
        {
            var parameters = new MyDataParameter();
            foreach (var item in columns)
            {
                // Every column is bound, both the SET columns and the key columns used in WHERE.
                parameters.Add(GetPlaceholder(item.Key), model.Get(item.Key));
            }
            // E.g. {ID: true, Name: false} gives UPDATE t SET Name=@Name WHERE ID=@ID. Table and
            // column names go into the text as given; only values are parameters.
            var sql = "UPDATE " + table + " SET " + string.Join(",", columns.Where(m => !m.Value).Select(m => m.Key + "=" + GetPlaceholder(m.Key)))
                + " WHERE " + string.Join(" AND ", columns.Where(m => m.Value).Select(m => m.Key + "=" + GetPlaceholder(m.Key)));
            return new DataExeHelper(sql, parameters);
        }

        /// <summary>
        /// 删除语句
        /// </summary>
        public DataExeHelper GetDelete(string table, List<DataExeWhereParam> where)
        {
            var parameters = new MyDataParameter();
            foreach (var item in where)
            {
                parameters.Add(GetPlaceholder(item.Column), item.Value);
            }
            // Conditions are equality tests joined with AND; e.g. items Type and Pid give DELETE
            // FROM t WHERE Type=@Type AND Pid=@Pid.
            var sql = "DELETE FROM " + table + " WHERE " + string.Join(" AND ", where.Select(m => m.Column + "=" + GetPlaceholder(m.Column)));
            return new DataExeHelper(sql, parameters);
        }

        /// <summary>
        /// 执行一条SQL
        /// </summary>
        public KeyValuePair<bool, object> ExecuteNonQuery(DataExeHelper helper)
        {
            return ExecuteNonQuery(new List<DataExeHelper> { helper });
        }

        /// <summary>
        /// 在一个事务里依次执行；成功时 Value 为 Dictionary&lt;string, object&gt;：各插入语句的 SetParamName -> 新ID
        /// </summary>
        public KeyValuePair<bool, object> ExecuteNonQuery(List<DataExeHelper> helpers)
        {
            try
            {
                // Uses a plain MySqlConnection with the shared connection string rather than the
                // LinqToDB connection.
                using (var conn = new MySqlConnection(MySystemDataServiceInit.ConnectionString))
                {
                    conn.Open();
                    using (var tran = conn.BeginTransaction())
                    {
                        var values = new Dictionary<string, object>();
                        // Statements run in list order. Parameters are fixed when the helpers are
                        // built, so a later statement cannot use an ID produced earlier in the
                        // same call.
                        foreach (var helper in helpers)
                        {
                            using (var cmd = new MySqlCommand(helper.Sql, conn, tran))
                            {
                                foreach (var p in helper.ParameterArray)
                                {
                                    // Enum values are sent as their Int64 value, matching enum
                                    // columns stored as integers.
                                    cmd.Parameters.AddWithValue(p.Key, p.Value is System.Enum ? Convert.ToInt64(p.Value) : p.Value);
                                }
                                cmd.ExecuteNonQuery();
                                if (!string.IsNullOrEmpty(helper.SetParamName))
                                {
                                    // A repeated SetParamName keeps the value from the later
                                    // statement.
                                    values[helper.SetParamName] = cmd.LastInsertedId;
                                }
                            }
                        }
                        // Commits only after every statement succeeds. An exception skips the
                        // commit, the transaction is disposed uncommitted, and the result is false
                        // with a null Value.
                        tran.Commit();
                        return new KeyValuePair<bool, object>(true, values);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                return new KeyValuePair<bool, object>(false, null);
            }
        }

        private static void SetId<T>(T model, long id)
        {
            // The entity needs a public property named ID; e.g. id 42 assigned to an int ID is
            // converted to the int 42.
            var property = typeof(T).GetProperty("ID");
            property.SetValue(model, Convert.ChangeType(id, property.PropertyType));
        }
    }
}
