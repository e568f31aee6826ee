/*
 * Builds small HTML fragments for grid cells: an image held inside a maximum width and height, and
 * a link that opens in a new window. Attribute values pass through
 * HttpUtility.HtmlAttributeEncode.
 */
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 表格单元格里的链接与图片
    /// </summary>
    public static class LinkHelper
    {
        /// <summary>
        /// 图片，最大宽高为 width、height 像素
        /// </summary>
        public static string GetImage(string css, string src, string title, int width, int height, string alt = "")
        {
            // width and height are ints and are written directly. For example, 80 and 60 give
            // max-width:80px;max-height:60px.
            return "<img class=\"" + HttpUtility.HtmlAttributeEncode(css) + "\" src=\"" + HttpUtility.HtmlAttributeEncode(src) + "\" title=\"" + HttpUtility.HtmlAttributeEncode(title) + "\" alt=\"" + HttpUtility.HtmlAttributeEncode(alt) + "\" style=\"max-width:" + width + "px;max-height:" + height + "px\" />";
        }

        /// <summary>
        /// 在新窗口打开的链接；html 为链接内容（HTML）
        /// </summary>
        public static string GetLink(string html, string href)
        {
            // html is written unchanged, so markup such as GetImage output can serve as the link
            // content.
            return "<a href=\"" + HttpUtility.HtmlAttributeEncode(href) + "\" target=\"_blank\">" + html + "</a>";
        }
    }
}
