/*
 * Builds script tags and jQuery snippets as strings for page output. Values placed inside
 * JavaScript string literals pass through JavaScriptStringEncode, and script URLs pass through
 * HtmlAttributeEncode. Code passed as js is inserted as is.
 */
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 页面脚本片段
    /// </summary>
    public static class ScriptHelper
    {
        /// <summary>
        /// 记下后台首页地址（全局变量 sysUrl）
        /// </summary>
        public static string GetInIframeScript(string sysUrl)
        {
            // null becomes "", so the global sysUrl is always defined, as an empty string when no
            // address is given.
            return "<script>var sysUrl = \"" + HttpUtility.JavaScriptStringEncode(sysUrl ?? "") + "\";</script>\n";
        }

        /// <summary>
        /// 依次加载各脚本
        /// </summary>
        public static string GetScriptPath(List<string> scriptList)
        {
            var sb = new StringBuilder();
            // Tags are written in list order, and that order is the load order in the page. A null
            // list throws.
            foreach (var s in scriptList)
            {
                sb.Append("<script src=\"" + HttpUtility.HtmlAttributeEncode(s) + "\"></script>\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 页面加载完成后运行的脚本
        /// </summary>
        public static string GetJqueryScript(string js, string id = "")
        {
            // The js code runs once, when jQuery reports the DOM as ready.
            return "<script>$(function () { " + js + " });</script>";
        }

        /// <summary>
        /// 为选择器的元素绑定事件
        /// </summary>
        public static string GetBindScript(string selector, string eventName, string js)
        {
            // Returns a bare statement with no script tag, which can be passed as js to
            // GetJqueryScript so the binding happens after load. .on binds only to elements that
            // already exist at that moment.
            return "$(\"" + HttpUtility.JavaScriptStringEncode(selector) + "\").on(\"" + HttpUtility.JavaScriptStringEncode(eventName) + "\", function () { " + js + " });";
        }
    }
}
