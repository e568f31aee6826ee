/*
 * Builds, once per process, the table layout of every entity service by running their
 * ModelCreating methods on one Entity Framework model builder. From that layout it derives both
 * the LinqToDB mapping used for queries and MySQL CREATE TABLE statements. Init is the shared
 * gate: GetConnection and CreateTables both call it first, and a lock makes sure the model and the
 * mapping schema are published together. The store model is built with the SQL Server provider, so
 * its column type names are SQL Server ones, which GetColumnType translates to MySQL. Column
 * defaults and indexes travel as column annotations that GetCreateTable reads back.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using LinqToDB;
using LinqToDB.Data;
using LinqToDB.DataProvider.MySql;
using LinqToDB.Mapping;
using MySqlConnector;

namespace Lanravia.MySystemData
{
    /// <summary>
    /// 数据初始化：EF建模扩展、连接、映射与建表
    /// </summary>
    public static class MySystemDataServiceInit
    {
        /// <summary>
        /// Name prefix under which the store model exposes custom column annotations; GetAnnotation
        /// prepends it to the short names.
        /// </summary>
        private const string AnnotationPrefix = "http://schemas.microsoft.com/ado/2013/11/edm/customannotation:";
        private static readonly object locker = new object();
        /// <summary>
        /// Explicitly set value; while it is null, the configuration file supplies the connection
        /// string.
        /// </summary>
        private static string connectionString;
        /// <summary>
        /// Also serves as the marker that Init has finished; mappingSchema comes from the same
        /// build.
        /// </summary>
        private static DbModel dbModel;
        private static MappingSchema mappingSchema;
        /// <summary>
        /// Cached connection options, rebuilt lazily after the connection string changes.
        /// </summary>
        private static DataOptions dataOptions;

        /// <summary>
        /// 连接字符串（默认取 connectionStrings 中的 MySystemData）
        /// </summary>
        public static string ConnectionString
        {
            // Returns null when no value was set and the configuration entry does not exist.
            get { return connectionString ?? ConfigurationManager.ConnectionStrings["MySystemData"]?.ConnectionString; }
            // Clearing dataOptions makes the next GetConnection build options with the new string;
            // the model itself is not rebuilt.
            set { connectionString = value; dataOptions = null; }
        }

        /// <summary>
        /// 建模：Unicode（非文本列无作用）
        /// </summary>
        public static PrimitivePropertyConfiguration IsUnicode(this PrimitivePropertyConfiguration configuration, bool unicode)
        {
            return configuration;
        }

        /// <summary>
        /// 建模：列的默认值（建表时写成 DEFAULT）
        /// </summary>
        public static PrimitivePropertyConfiguration HasDefaultValue(this PrimitivePropertyConfiguration configuration, object value)
        {
            // Stored under the name DefaultValue, which GetCreateTable reads back through
            // GetAnnotation to write the DEFAULT clause.
            return configuration.HasColumnAnnotation("DefaultValue", value);
        }

        /// <summary>
        /// 建模：枚举列（存为整数；文本列保持文本）
        /// </summary>
        public static PrimitivePropertyConfiguration HasEnumColumnType(this PrimitivePropertyConfiguration configuration)
        {
            return configuration;
        }

        /// <summary>
        /// 建表：所有数据服务的表不存在则创建（应用启动时调用）
        /// </summary>
        public static void CreateTables()
        {
            // Init must run first so dbModel holds every service's entity sets.
            Init();
            using (var conn = new MySqlConnection(ConnectionString))
            {
                conn.Open();
                // One statement per entity set, all on a single connection without a transaction.
                // IF NOT EXISTS leaves existing tables unchanged, so later column changes are not
                // applied to them.
                foreach (var set in dbModel.StoreModel.Container.EntitySets)
                {
                    using (var cmd = new MySqlCommand(GetCreateTable(set), conn))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// 打开数据连接
        /// </summary>
        public static DataConnection GetConnection()
        {
            Init();
            var options = dataOptions;
            if (options == null)
            {
                // The dialect is fixed to MariaDB 10 with the MySqlConnector provider, and the
                // mapping schema from Init limits queries to the columns in the model.
                options = dataOptions = new DataOptions().UseMySql(ConnectionString, MySqlVersion.MariaDB10, MySqlProvider.MySqlConnector).UseMappingSchema(mappingSchema);
            }
            // The caller owns the returned connection and must dispose it.
            return new DataConnection(options);
        }

        /// <summary>
        /// 运行所有数据服务的 ModelCreating 得到表结构，并据此建立查询映射（只做一次）
        /// </summary>
        private static void Init()
        {
            // Every call takes the lock, so a thread arriving during a build waits and then sees
            // the finished model.
            lock (locker)
            {
                if (dbModel != null)
                {
                    return;
                }
                var builder = new DbModelBuilder();
                var tables = new Dictionary<Type, string>();
                foreach (var service in GetServiceTypes())
                {
                    // Each service needs a public parameterless constructor, and all services add
                    // to the same builder.
                    service.GetMethod("ModelCreating").Invoke(Activator.CreateInstance(service), new object[] { builder });
                    // Each service must expose a public static parameterless TableName. The entity
                    // type from its base class is keyed to that name, and a later service with the
                    // same entity type overwrites the earlier name.
                    tables[GetModelType(service)] = (string)service.GetMethod("TableName", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
                }
                // Building against the SQL Server provider gives the store model SQL Server type
                // names, which GetColumnType translates later.
                var model = builder.Build(new DbProviderInfo("System.Data.SqlClient", "2008"));
                var schema = new MappingSchema();
                var fluent = new FluentMappingBuilder(schema);
                foreach (var table in tables)
                {
                    // Matches case-insensitively; First throws if no entity set uses the name
                    // returned by TableName.
                    var set = model.StoreModel.Container.EntitySets.First(m => string.Equals(m.Table, table.Value, StringComparison.OrdinalIgnoreCase));
                    // IsColumnAttributeRequired makes LinqToDB map only the properties given a
                    // ColumnAttribute below, so entity properties absent from the store model are
                    // ignored by queries.
                    fluent.HasAttribute(table.Key, new TableAttribute(set.Table) { IsColumnAttributeRequired = true });
                    foreach (var column in set.ElementType.Properties)
                    {
                        // The store column name is used to look up the CLR property, so the two
                        // names must match.
                        fluent.HasAttribute(table.Key.GetProperty(column.Name), new ColumnAttribute(column.Name)
                        {
                            IsPrimaryKey = set.ElementType.KeyProperties.Contains(column),
                            IsIdentity = column.StoreGeneratedPattern == StoreGeneratedPattern.Identity
                        });
                    }
                }
                // The attributes registered above take effect only after Build.
                fluent.Build();
                mappingSchema = schema;
                // Assigned last, so an exception above leaves dbModel null and the next call
                // retries the whole build.
                dbModel = model;
            }
        }

        /// <summary>
        /// 本程序集里所有非抽象的 MySystemDataServiceBase&lt;T&gt; 子类
        /// </summary>
        private static IEnumerable<Type> GetServiceTypes()
        {
            // Only this assembly is scanned; open generic types are excluded because they cannot
            // be instantiated.
            return typeof(MySystemDataServiceBase).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && GetModelType(t) != null);
        }

        private static Type GetModelType(Type service)
        {
            // Walks the whole base chain, so a service that derives indirectly from
            // MySystemDataServiceBase<T> is still found; any other type yields null.
            for (var type = service.BaseType; type != null; type = type.BaseType)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(MySystemDataServiceBase<>))
                {
                    return type.GetGenericArguments()[0];
                }
            }
            return null;
        }

        private static string GetCreateTable(EntitySet set)
        {
            var lines = new List<string>();
            foreach (var column in set.ElementType.Properties)
            {
                // E.g. a non-null identity key ID of type int yields `ID` INT NOT NULL
                // AUTO_INCREMENT.
                var line = new StringBuilder("`" + column.Name + "` " + GetColumnType(column) + (column.Nullable ? " NULL" : " NOT NULL"));
                if (column.StoreGeneratedPattern == StoreGeneratedPattern.Identity)
                {
                    line.Append(" AUTO_INCREMENT");
                }
                var value = GetAnnotation(column, "DefaultValue");
                if (value != null)
                {
                    line.Append(" DEFAULT " + GetDefault(column, value));
                }
                lines.Add(line.ToString());
            }
            // A composite key lists every key column.
            lines.Add("PRIMARY KEY (" + string.Join(",", set.ElementType.KeyProperties.Select(m => "`" + m.Name + "`")) + ")");
            foreach (var column in set.ElementType.Properties)
            {
                var index = GetAnnotation(column, "Index") as IndexAnnotation;
                // Each indexed column gets its own single-column KEY named IX_ plus the column
                // name. LONGTEXT columns are skipped, because MySQL cannot index them without a
                // prefix length.
                if (index != null && GetColumnType(column) != "LONGTEXT")
                {
                    lines.Add("KEY `IX_" + column.Name + "` (`" + column.Name + "`)");
                }
            }
            // The table name is back-quoted, and every table gets the same engine and charset.
            return "CREATE TABLE IF NOT EXISTS `" + set.Table + "` (" + string.Join(", ", lines) + ") ENGINE=InnoDB DEFAULT CHARSET=utf8mb4";
        }

        private static string GetColumnType(EdmProperty column)
        {
            // E.g. nvarchar with MaxLength 50 gives VARCHAR(50); nvarchar with no length, or
            // marked max, gives LONGTEXT; bit gives TINYINT(1); int passes through as INT.
            switch (column.TypeName.ToLower())
            {
                case "nvarchar":
                    return column.IsMaxLength || column.MaxLength == null ? "LONGTEXT" : "VARCHAR(" + column.MaxLength + ")";
                case "nvarchar(max)":
                    return "LONGTEXT";
                case "bit":
                    return "TINYINT(1)";
                default:
                    return column.TypeName.ToUpper();
            }
        }

        private static string GetDefault(EdmProperty column, object value)
        {
            var type = GetColumnType(column);
            // Any default on a DATETIME column becomes CURRENT_TIMESTAMP, whatever value was
            // annotated.
            if (type == "DATETIME")
            {
                return "CURRENT_TIMESTAMP";
            }
            // Booleans become 1 or 0, enums their integer value, and other values
            // invariant-culture text, so 2.5 stays 2.5 in any culture.
            var text = value is bool ? ((bool)value ? "1" : "0") : Convert.ToString(value is System.Enum ? Convert.ToInt64(value) : value, CultureInfo.InvariantCulture);
            // Text columns get the value quoted, with backslashes doubled and single quotes
            // doubled; e.g. it's becomes 'it''s'. Other types are written bare.
            return type == "LONGTEXT" || type.StartsWith("VARCHAR") ? "'" + text.Replace("\\", "\\\\").Replace("'", "''") + "'" : text;
        }

        private static object GetAnnotation(EdmProperty column, string name)
        {
            // Returns null when the column has no annotation of that name.
            return column.MetadataProperties.FirstOrDefault(m => m.Name == AnnotationPrefix + name)?.Value;
        }
    }
}
