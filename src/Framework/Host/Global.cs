/*
 * Starts the web application. It creates any missing tables, registers Web API and MVC routes, and
 * schedules recurring jobs on a one-shot timer that each run re-arms. On every request it swaps
 * Web API handlers for session-enabled ones and stores the current site's system path in the
 * request items. Per-site select routes come from the site list in WebInfoManager, so sites are
 * picked up only at startup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.Http;
using System.Web.Http.WebHost;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using Lanravia.MySystemData;

namespace Lanravia
{
    /// <summary>
    /// 应用程序：启动时建表、注册路由、启动定时任务
    /// </summary>
    public class Global : HttpApplication
    {
        /// <summary>
        /// 定时任务计时器
        /// </summary>
        private static Timer jobTimer;

        /// <summary>
        /// 应用程序启动
        /// </summary>
        protected void Application_Start()
        {
            // Runs first, so the model and mappings are built before any request or job touches
            // the data layer.
            MySystemDataServiceInit.CreateTables();

            GlobalConfiguration.Configure(config =>
            {
                config.MapHttpAttributeRoutes();
                // 选择接口：每个 IChosenSelectAjaxHelper 的注册地址，{SysPath} 换成各站点的路径，并带上站点ID
                foreach (var type in typeof(Global).Assembly.GetTypes().Where(t => !t.IsAbstract && typeof(IChosenSelectAjaxHelper).IsAssignableFrom(t)))
                {
                    // The Key of GetRegUrl is the URL template and its Value the controller name;
                    // each type needs a public parameterless constructor.
                    KeyValuePair<string, string> reg = ((IChosenSelectAjaxHelper)Activator.CreateInstance(type)).GetRegUrl();
                    foreach (WebInfo web in WebInfoManager.GetList())
                    {
                        // One route per site, named controller plus underscore plus site ID, with
                        // webId as a default; e.g. template {SysPath}/user/select with SysPath
                        // shop and ID 3 gives shop/user/select.
                        config.Routes.MapHttpRoute(reg.Value + "_" + web.ID, reg.Key.Replace("{SysPath}", web.SysPath),
                            new { controller = reg.Value, action = "GetChosenSelectAjaxList", webId = web.ID });
                    }
                }
                // 后台接口：与后台页面同一前缀（页面中用 ../控制器/动作 互相指向），控制器名以 ApiManager 结尾
                config.Routes.MapHttpRoute("ManagerApi", "manager/{webId}/{controller}/{action}", null, new { webId = @"\d+", controller = @"\w+ApiManager" });
            });

            // 管理员登录（替身）和后台页面
            RouteTable.Routes.Add(new Route(AdminHelper.LoginUrl.TrimStart('/'), new AdminSignInHandler()));
            // Registered after the Web API route with the same pattern, so manager URLs whose
            // controller ends in ApiManager reach Web API and the rest fall through to MVC.
            RouteTable.Routes.MapRoute("Manager", "manager/{webId}/{controller}/{action}", null, new { webId = @"\d+" });

            // The interval comes from the setting Job.IntervalMinutes, 10 minutes when it is
            // absent.
            TimeSpan interval = TimeSpan.FromMinutes(AppSettingsHelper.GetInt("Job.IntervalMinutes", 10));
            // A period of Infinite makes the timer fire once. RunJobs re-arms it, so runs never
            // overlap and each gap is measured from the end of a run; the static field keeps the
            // timer referenced.
            jobTimer = new Timer(RunJobs, interval, interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Web API 处理程序换成带会话的处理程序；记下当前站点的系统路径
        /// </summary>
        protected void Application_PostMapRequestHandler(object sender, EventArgs e)
        {
            RouteData routeData = Request.RequestContext.RouteData;
            // The second check leaves handlers that already require session state as they are.
            if (Context.Handler is HttpControllerHandler && !(Context.Handler is IRequiresSessionState))
            {
                Context.Handler = new SessionControllerHandler(routeData);
            }
            long webId;
            // Only routes carrying a numeric webId set the item, and an unknown site stores null.
            if (routeData != null && long.TryParse(Convert.ToString(routeData.Values["webId"]), out webId))
            {
                Context.Items["WebInfoSysPath"] = WebInfoManager.GetModelbyCacheId(webId)?.SysPath;
            }
        }

        /// <summary>
        /// 执行每个定时任务，参数取配置 Job.类名，记录每次的结果；全部执行完后再等一个间隔（state）
        /// </summary>
        private static void RunJobs(object state)
        {
            // Each job type needs a public parameterless constructor and gets a fresh instance on
            // every run.
            foreach (var type in typeof(Global).Assembly.GetTypes().Where(t => !t.IsAbstract && typeof(IMySubmitJob).IsAssignableFrom(t)))
            {
                try
                {
                    // The argument is the setting Job. followed by the class name, e.g.
                    // Job.CleanupJob, or null when it is absent.
                    KeyValuePair<bool, string> res = ((IMySubmitJob)Activator.CreateInstance(type)).Execute(AppSettingsHelper.GetString("Job." + type.Name, null));
                    LogHelper.DeBug(type.Name + ": " + res.Key + ", " + res.Value);
                }
                catch (Exception ex)
                {
                    // A failing job is logged and does not stop the others.
                    LogHelper.DeBug(type.Name + ": " + ex);
                }
            }
            // state is the interval passed when the timer was created.
            jobTimer.Change((TimeSpan)state, Timeout.InfiniteTimeSpan);
        }
    }
}
