/*
 * Creates a fresh MySQL test database once per process and fakes System.Web requests so that code
 * reading HttpContext.Current can run under the tests. InitDatabase is guarded by a lock and a
 * flag, and both Clear and Request call it first. Request builds a context from a URL, an optional
 * form and a session, then installs it as HttpContext.Current. SetForm writes into the request
 * form, which starts out read-only.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.SessionState;
using Lanravia.MySystemData;
using MySqlConnector;

namespace Lanravia.Member.Tests
{
    /// <summary>
    /// 测试环境：测试数据库与进程内的 HttpContext
    /// </summary>
    public static class TestHelper
    {
        static readonly object locker = new object();
        /// <summary>
        /// Set only after every setup step has finished, so if setup throws, the next call runs it
        /// again.
        /// </summary>
        static bool ready;

        /// <summary>
        /// 建立测试数据库（环境变量 LANRAVIA_TEST_DB，默认 lanravia_test）并建表
        /// </summary>
        public static void InitDatabase()
        {
            lock (locker)
            {
                if (ready) return;
                // Each value falls back to a default when its environment variable is unset.
                string db = Environment.GetEnvironmentVariable("LANRAVIA_TEST_DB") ?? "lanravia_test";
                string port = Environment.GetEnvironmentVariable("DB_PORT") ?? "3307";
                string server = "Server=127.0.0.1;Port=" + port + ";User ID=lanravia;Password=lanravia;CharSet=utf8mb4";
                using (var conn = new MySqlConnection(server))
                {
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    // Drops and recreates the database, so every test process starts with empty
                    // tables. The name is placed between backticks in the SQL.
                    cmd.CommandText = "DROP DATABASE IF EXISTS `" + db + "`; CREATE DATABASE `" + db + "` CHARACTER SET utf8mb4;";
                    cmd.ExecuteNonQuery();
                }
                // Later service calls connect through this string, which now names the test
                // database.
                MySystemDataServiceInit.ConnectionString = server + ";Database=" + db;
                System.Web.HttpContext.Current = null;
                // settings are read once; under Mono that cannot happen inside a hand-made request
                RuntimeHelpers.RunClassConstructor(typeof(AppSettingsHelper).TypeHandle);
                RuntimeHelpers.RunClassConstructor(typeof(EmailHelper).TypeHandle);
                HttpRuntime.Cache.Insert("TestHelper", 1);
                // Runs after the connection string is set, so the tables are created in the new
                // database.
                MySystemDataServiceInit.CreateTables();
                // linq2db reads its configuration once; that must happen outside a request
                MySystemDataServiceBase<Models.MemberUsers>.GetCount();
                ready = true;
            }
        }

        /// <summary>
        /// 清空表
        /// </summary>
        public static void Clear(params string[] tables)
        {
            // Uses DELETE rather than dropping the tables, so the schema stays in place. With no
            // table names it only makes sure setup has run.
            InitDatabase();
            using (var conn = new MySqlConnection(MySystemDataServiceInit.ConnectionString))
            {
                conn.Open();
                foreach (var table in tables)
                {
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = "DELETE FROM `" + table + "`";
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// 设置当前请求：地址、表单与会话；session 为空时新建
        /// </summary>
        public static System.Web.HttpContext Request(string path, IDictionary<string, string> form = null, string query = "", HttpSessionStateContainer session = null)
        {
            InitDatabase();
            // The query is appended after "?" only when it is not the empty string. A null query
            // still appends "?" with nothing after it.
            var request = new HttpRequest("", "http://127.0.0.1" + path + (query == "" ? "" : "?" + query), query);
            var context = new System.Web.HttpContext(request, new HttpResponse(new StringWriter()));
            if (form != null)
            {
                SetForm(request.Form, form);
            }
            // Passing the same session container again keeps its values across requests. Without
            // one, each request gets a new session.
            SessionStateUtility.AddHttpSessionStateToContext(context, session ?? NewSession());
            System.Web.HttpContext.Current = context;
            return context;
        }

        /// <summary>
        /// 新会话
        /// </summary>
        public static HttpSessionStateContainer NewSession()
        {
            // The session gets a random id, a timeout of 20, is marked as new and is writable,
            // with cookie mode and in-process storage.
            return new HttpSessionStateContainer(Guid.NewGuid().ToString("N"), new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
        }

        /// <summary>
        /// The request form is read-only. The collection is made writable either by its own
        /// Unprotect method, if the runtime has one, or by clearing IsReadOnly through reflection.
        /// </summary>
        static void SetForm(NameValueCollection target, IDictionary<string, string> form)
        {
            var flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            var unprotect = target.GetType().GetMethod("Unprotect", flags);
            if (unprotect != null)
            {
                unprotect.Invoke(target, null);
            }
            else
            {
                typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", flags).SetValue(target, false, null);
            }
            foreach (var item in form)
            {
                // The indexer replaces any earlier value under the same key.
                target[item.Key] = item.Value;
            }
        }
    }
}
