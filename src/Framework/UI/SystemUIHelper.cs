/*
 * Serves admin pages by supplying script paths and handing table and form rendering to FlexiGrid
 * and FormValidator. It also turns one page of grid rows into the dictionary that is sent as JSON.
 * Both rendering methods return a pair: the Key lists script paths to load and the Value holds the
 * HTML. GetUrl and GetWebId give the relative addresses and the site id that the rendered markup
 * embeds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Lanravia
{
    /// <summary>
    /// 后台表格与表单的输出
    /// </summary>
    public static class SystemUIHelper
    {
        /// <summary>
        /// jQuery（系统自带，由网站服务器提供）
        /// </summary>
        public const string JqueryScript = "/javascript/jquery/jquery.js";

        /// <summary>
        /// 后台表格与表单脚本
        /// </summary>
        public const string AdminScript = "/Scripts/admin.js";

        /// <summary>
        /// 后台页面都要加载的脚本
        /// </summary>
        public static List<string> GetRequiredScriptList(bool isJquery)
        {
            // Only jQuery is listed here; admin.js comes from the Key of the ToHtml and ToSetHtml
            // results.
            return isJquery ? new List<string> { JqueryScript } : new List<string>();
        }

        /// <summary>
        /// 表格的 HTML 与脚本
        /// </summary>
        public static KeyValuePair<List<string>, string> ToHtml(UIContextBase.FlexiGrid grid)
        {
            return grid.ToHtml();
        }

        /// <summary>
        /// 用模型的值填好的表单 HTML 与脚本
        /// </summary>
        public static KeyValuePair<List<string>, string> ToSetHtml(UIContextBase.FormValidator formValidator, object model)
        {
            return formValidator.ToSetHtml(model);
        }

        /// <summary>
        /// 表格一页数据：{page, total, rows:[{id, cell:[各列的值..., 各行按钮的值...]}]}，id 为行的 ID
        /// </summary>
        public static Dictionary<string, object> ToResultJson<T>(UIContextBase.FlexiGrid grid, int page, long total, IList<T> rows)
        {
            // Each row's cells hold all Columns in order and then all ColumnButtons. This matches
            // the header order ToHtml writes after its checkbox column. For example, with columns
            // Name and Age and one button column, a row {ID=7, Name="A", Age=30} gives {id:"7",
            // cell:["A","30",<button value>]}. Values are converted with the invariant culture,
            // and null becomes "". A null rows list gives an empty rows array.
            return new Dictionary<string, object>
            {
                { "page", page },
                { "total", total },
                { "rows", (rows ?? new List<T>()).Select(row => new Dictionary<string, object>
                    {
                        { "id", UI.GetValueString(row, "ID") },
                        { "cell", grid.Columns.Select(c => c.Fun(row)).Concat(grid.ColumnButtons.Select(b => b.Fun(row)))
                            .Select(v => Convert.ToString(v, CultureInfo.InvariantCulture) ?? "").ToList() }
                    }).ToList() }
            };
        }

        /// <summary>
        /// 后台页面或接口的地址：与当前后台页面同级的 ../控制器/动作
        /// （页面与接口的路由都是 manager/{webId}/{controller}/{action}）
        /// </summary>
        internal static string GetUrl(string controller, string action)
        {
            // The URL is relative. From the page manager/5/Article/List, GetUrl("Article","Save")
            // gives ../Article/Save, which resolves to manager/5/Article/Save.
            return "../" + controller + "/" + action;
        }

        /// <summary>
        /// 当前请求的站点 id（路由值或查询参数 webId）
        /// </summary>
        internal static string GetWebId()
        {
            var request = System.Web.HttpContext.Current?.Request;
            // The route value is used first and the query string is the fallback. With no request,
            // or with neither value present, the result is "".
            return request == null ? "" : Convert.ToString(request.RequestContext.RouteData.Values["webId"] ?? request.QueryString["webId"], CultureInfo.InvariantCulture);
        }
    }
}
