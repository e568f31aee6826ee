/*
 * Describes an admin list table and renders its static shell: the search form, toolbar buttons,
 * header row and optional pager, with an empty tbody. Columns, row buttons, toolbar buttons and
 * searches are added through chaining methods, and each list is rendered in the order it was
 * filled. Rows are not rendered here. The markup carries data-url, data-field, data-link and
 * data-open/data-post attributes for client script that loads rows from the list action.
 * SystemUIHelper.ToResultJson builds that action's response from the same Columns and
 * ColumnButtons lists, so the order of the cells matches the headers.
 */
using System.Collections.Generic;
using System.Text;
using Lanravia.Enum;

namespace Lanravia
{
    public static partial class UIContextBase
    {
        /// <summary>
        /// 后台表格：列、行按钮、工具栏按钮、搜索项，数据由 Scripts/admin.js 从列表接口加载
        /// </summary>
        public class FlexiGrid
        {
            /// <summary>
            /// controller and listAction become the table's data-url through SystemUIHelper.GetUrl.
            /// </summary>
            readonly string controller;
            readonly string listAction;
            /// <summary>
            /// false until SetUsePager(true) is called, so by default no pager markup is written.
            /// </summary>
            bool usePager;

            /// <summary>
            /// 表格
            /// </summary>
            /// <param name="controller">接口控制器</param>
            /// <param name="listAction">列表动作</param>
            public FlexiGrid(string controller, string listAction)
            {
                this.controller = controller;
                this.listAction = listAction;
            }

            /// <summary>
            /// 列
            /// </summary>
            public List<GridColumn> Columns { get; } = new List<GridColumn>();

            /// <summary>
            /// 行按钮列
            /// </summary>
            public List<GridColumnButton> ColumnButtons { get; } = new List<GridColumnButton>();

            /// <summary>
            /// 工具栏按钮
            /// </summary>
            public List<GridButton> Buttons { get; } = new List<GridButton>();

            /// <summary>
            /// 搜索项
            /// </summary>
            public List<GridSearch> Searches { get; } = new List<GridSearch>();

            /// <summary>
            /// 是否分页
            /// </summary>
            public FlexiGrid SetUsePager(bool usePager)
            {
                this.usePager = usePager;
                return this;
            }

            /// <summary>
            /// 添加列
            /// </summary>
            public FlexiGrid AddGridColumn(GridColumn column)
            {
                // The order of this list sets both the order of the header cells and the order of
                // the data cells in ToResultJson.
                Columns.Add(column);
                return this;
            }

            /// <summary>
            /// 添加行按钮列
            /// </summary>
            public FlexiGrid AddGridColumnButton(GridColumnButton button)
            {
                // Button columns are written after all plain columns, both in the header and in
                // each row's cells.
                ColumnButtons.Add(button);
                return this;
            }

            /// <summary>
            /// 添加工具栏按钮
            /// </summary>
            public FlexiGrid AddGridButton(GridButton button)
            {
                Buttons.Add(button);
                return this;
            }

            /// <summary>
            /// 添加搜索项
            /// </summary>
            public FlexiGrid AddGridSearch(GridSearch search)
            {
                Searches.Add(search);
                return this;
            }

            /// <summary>
            /// 站点语言与各部分的翻译；文字按调用方给出的原文显示
            /// </summary>
            public FlexiGrid SetLanguage(object language, object listSearchTranslate, object listButtonTranslate, object listGridTranslate, object alertTranslate)
            {
                // None of the arguments is stored; the call only allows chaining.
                return this;
            }

            /// <summary>
            /// 表格的 HTML（Value）与它需要的脚本（Key）
            /// </summary>
            public KeyValuePair<List<string>, string> ToHtml()
            {
                var sb = new StringBuilder();
                // data-rp is always 20, and data-url is relative, for example ../Article/List.
                sb.Append("<div class=\"admin-grid\" data-url=\"" + Attr(SystemUIHelper.GetUrl(controller, listAction)) + "\" data-rp=\"20\">\n");
                sb.Append("<form class=\"admin-grid-search\">\n");
                foreach (var s in Searches)
                {
                    // A search with a width of 0 or less gets no style attribute.
                    string style = s.Width > 0 ? " style=\"width:" + s.Width + "px\"" : "";
                    // Only the dropdown control gets a select. Every other control becomes an
                    // input, of type date for Date and text otherwise.
                    if (s.Control == DoNetControl.单选下拉菜单_枚举)
                    {
                        // The first option has an empty value and the search title as its text. It
                        // stays selected when DefaultValue matches no option.
                        sb.Append("<select name=\"" + Attr(s.Field) + "\" title=\"" + Attr(s.Title) + "\"" + style + "><option value=\"\">" + Html(s.Title) + "</option>");
                        foreach (var o in UI.GetOptions(s.Options))
                        {
                            // Options come from s.Options through UI.GetOptions. An option is
                            // selected on an exact, case-sensitive match with DefaultValue.
                            sb.Append("<option value=\"" + Attr(o.Value) + "\"" + (o.Value == s.DefaultValue ? " selected=\"selected\"" : "") + ">" + Html(o.Title) + "</option>");
                        }
                        sb.Append("</select>\n");
                    }
                    else
                    {
                        sb.Append("<input type=\"" + (s.Control == DoNetControl.Date ? "date" : "text") + "\" name=\"" + Attr(s.Field) + "\" value=\"" + Attr(s.DefaultValue) + "\" placeholder=\"" + Attr(s.Title) + "\" title=\"" + Attr(s.Title) + "\"" + style + " />\n");
                    }
                }
                sb.Append("<button type=\"submit\">搜索</button>\n</form>\n");
                sb.Append("<div class=\"admin-grid-buttons\">\n");
                foreach (var b in Buttons)
                {
                    // The 打开_Tab选项卡 type gets data-open; every other type gets data-post. Both
                    // carry the relative URL of Controller/Action.
                    sb.Append("<button type=\"button\" data-name=\"" + Attr(b.Name) + "\" data-" + (b.Type == GridButtonType.打开_Tab选项卡 ? "open" : "post") + "=\"" + Attr(SystemUIHelper.GetUrl(b.Controller, b.Action)) + "\">" + Html(b.Title) + "</button>\n");
                }
                sb.Append("</div>\n");
                // The first header is a select-all checkbox, so there is one more header cell than
                // cells per row in ToResultJson.
                sb.Append("<table class=\"admin-grid-table\">\n<thead><tr><th><input type=\"checkbox\" class=\"admin-grid-all\" /></th>");
                foreach (var c in Columns)
                {
                    sb.Append("<th data-field=\"" + Attr(c.Field) + "\" style=\"width:" + c.Width + "px;text-align:" + Attr(c.Align) + "\">" + Html(c.Title) + "</th>");
                }
                foreach (var c in ColumnButtons)
                {
                    // A button column uses its Name as data-field, and its Controller and Url as
                    // data-link.
                    sb.Append("<th data-field=\"" + Attr(c.Name) + "\" data-link=\"" + Attr(SystemUIHelper.GetUrl(c.Controller, c.Url)) + "\" style=\"width:" + c.Width + "px;text-align:" + Attr(c.Align) + "\">" + Html(c.Title) + "</th>");
                }
                // The tbody is left empty for rows loaded on the client.
                sb.Append("</tr></thead>\n<tbody></tbody>\n</table>\n");
                if (usePager)
                {
                    sb.Append("<div class=\"admin-grid-pager\"><button type=\"button\" class=\"admin-grid-prev\">上一页</button> <span></span> <button type=\"button\" class=\"admin-grid-next\">下一页</button></div>\n");
                }
                sb.Append("</div>\n");
                // The Key always lists only admin.js; jQuery comes from
                // SystemUIHelper.GetRequiredScriptList.
                return new KeyValuePair<List<string>, string>(new List<string> { SystemUIHelper.AdminScript }, sb.ToString());
            }
        }
    }
}
