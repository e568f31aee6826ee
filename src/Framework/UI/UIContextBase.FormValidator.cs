/*
 * Keeps an ordered list of FormValidatorItem and uses it both to render an edit form and to
 * validate a model after a post. Items are added with AddFormValidatorItem and the target with
 * SetPostFormValidator, and ToSetHtml then draws the form filled from the model. On post,
 * UI.GetPostValue fills the model and records fields it could not convert. Check then validates
 * the model item by item and stops at the first failure. List order sets both the order of the
 * controls and which message comes back first. selectajax items need Param to name a type that
 * implements IChosenSelectAjaxHelper; a new instance of it is created for every render and every
 * check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Lanravia.Enum;

namespace Lanravia
{
    public static partial class UIContextBase
    {
        /// <summary>
        /// 后台表单：各项的控件与验证；ToSetHtml 生成表单，Check 在服务端验证模型
        /// </summary>
        public class FormValidator
        {
            readonly string title;
            /// <summary>
            /// formKey is passed to ResultModel, so the result returned by Check carries the form's
            /// name.
            /// </summary>
            readonly string formKey;
            /// <summary>
            /// postUrl stays "" until SetPostFormValidator is called. An empty action attribute
            /// makes the browser post back to the current URL.
            /// </summary>
            string postUrl = "";

            /// <summary>
            /// 表单
            /// </summary>
            /// <param name="title">表单标题</param>
            /// <param name="formKey">表单名，也是校验结果的名称</param>
            public FormValidator(string title, string formKey)
            {
                this.title = title;
                this.formKey = formKey;
            }

            /// <summary>
            /// 表单各项
            /// </summary>
            public List<FormValidatorItem> formValidatorArray { get; } = new List<FormValidatorItem>();

            /// <summary>
            /// 设置组名；本表单不分组
            /// </summary>
            public FormValidator SetGroup(string group)
            {
                return this;
            }

            /// <summary>
            /// 添加一项，由 setItem 设置
            /// </summary>
            public FormValidator AddFormValidatorItem(Action<FormValidatorItem> setItem)
            {
                var item = new FormValidatorItem();
                // The callback runs before the item is added. If it never calls Creat, Field stays
                // null, and every model lookup for that item finds no property.
                setItem(item);
                formValidatorArray.Add(item);
                return this;
            }

            /// <summary>
            /// 表单各项
            /// </summary>
            public FormValidatorItem[] GetFormValidatorItemArray()
            {
                // Returns a copy, so later additions do not appear in an array that was already
                // taken.
                return formValidatorArray.ToArray();
            }

            /// <summary>
            /// 表单提交到 控制器/动作 接口；其余参数为调用方传入的提交选项，本表单不使用
            /// </summary>
            public FormValidator SetPostFormValidator(string controller, string action, string successUrl, string errorUrl, string confirmText, bool isConfirm, string beforeScript, string afterScript, bool isAjax, bool isAlert)
            {
                // Only controller and action are used; the URL is relative, built by
                // SystemUIHelper.GetUrl.
                postUrl = SystemUIHelper.GetUrl(controller, action);
                return this;
            }

            /// <summary>
            /// 站点语言与表单翻译；文字按调用方给出的原文显示
            /// </summary>
            public FormValidator SetLanguage(object language, object addEditTranslate)
            {
                return this;
            }

            /// <summary>
            /// 用模型的值填好的表单 HTML（Value）与它需要的脚本（Key）
            /// </summary>
            public KeyValuePair<List<string>, string> ToSetHtml(object model)
            {
                var sb = new StringBuilder();
                sb.Append("<form class=\"admin-form\" method=\"post\" action=\"" + Attr(postUrl) + "\">\n");
                // The hidden id is written only when the model has an ID property, matched
                // ignoring case. A null model writes none.
                if (UI.GetProperty(model, "ID") != null)
                {
                    sb.Append("<input type=\"hidden\" name=\"id\" value=\"" + Attr(UI.GetValueString(model, "ID")) + "\" />\n");
                }
                sb.Append("<fieldset><legend>" + Html(title) + "</legend>\n");
                foreach (var item in formValidatorArray)
                {
                    // A missing property, a null value or an empty value shows DefaultValue
                    // instead. An int 0 shows "0" because only "" falls back.
                    string value = UI.GetValueString(model, item.Field);
                    if (value == "")
                    {
                        value = item.DefaultValue;
                    }
                    // An asterisk marks items whose RequiredMessage is not empty.
                    sb.Append("<div class=\"admin-form-item\"><label>" + Html(item.Title) + (item.RequiredMessage != "" ? "<em>*</em>" : "") + "</label> ");
                    sb.Append(GetControlHtml(item, value));
                    sb.Append(" <span class=\"admin-form-tip\">" + Html(item.Tip) + "</span></div>\n");
                }
                sb.Append("</fieldset>\n<div class=\"admin-form-buttons\"><button type=\"submit\">保存</button> <button type=\"button\" onclick=\"history.back()\">返回</button></div>\n</form>\n");
                return new KeyValuePair<List<string>, string>(new List<string> { SystemUIHelper.AdminScript }, sb.ToString());
            }

            /// <summary>
            /// 一项的控件
            /// </summary>
            static string GetControlHtml(FormValidatorItem item, string value)
            {
                // Every control uses the same name and disabled attributes. Browsers do not post
                // disabled controls, and GetPostValue skips disabled items in the same way.
                string common = " name=\"" + Attr(item.Field) + "\"" + (item.Disabled ? " disabled=\"disabled\"" : "");
                string input = common + " value=\"" + Attr(value) + "\" placeholder=\"" + Attr(item.Placeholder) + "\" />";
                var sb = new StringBuilder();
                switch (item.Control)
                {
                    case DoNetControl.Date:
                        return "<input type=\"date\"" + input;
                    case DoNetControl.PasswordInput:
                        return "<input type=\"password\"" + input;
                    case DoNetControl.textarea:
                    case DoNetControl.editor:
                        // editor and textarea differ only in their row count, 12 or 4. The value
                        // is HTML-encoded as the element's content.
                        return "<textarea rows=\"" + (item.Control == DoNetControl.editor ? 12 : 4) + "\"" + common + " placeholder=\"" + Attr(item.Placeholder) + "\">" + Html(value) + "</textarea>";
                    case DoNetControl.单选下拉菜单_枚举:
                        sb.Append("<select" + common + ">");
                        var options = UI.GetOptions(item.Param);
                        // A value that is not among the options is inserted at the top with
                        // Placeholder as its text, so re-saving keeps it. For example, value "9"
                        // with options 1 and 2 gives 9, 1, 2 with 9 selected.
                        if (value != "" && !options.Any(o => o.Value == value))
                        {
                            options.Insert(0, new ChosenDisableModel { Value = value, Title = item.Placeholder });
                        }
                        foreach (var o in options)
                        {
                            // An option is selected on an exact string match with value, and
                            // ChosenDisableModel.Disabled marks it disabled.
                            sb.Append("<option value=\"" + Attr(o.Value) + "\"" + (o.Value == value ? " selected=\"selected\"" : "") + (o.Disabled ? " disabled=\"disabled\"" : "") + ">" + Html(o.Title) + "</option>");
                        }
                        sb.Append("</select>");
                        return sb.ToString();
                    case DoNetControl.RadioButtonList:
                        // When value matches no option, no radio button is checked.
                        foreach (var o in UI.GetOptions(item.Param))
                        {
                            sb.Append("<label><input type=\"radio\"" + common + " value=\"" + Attr(o.Value) + "\"" + (o.Value == value ? " checked=\"checked\"" : "") + " />" + Html(o.Title) + "</label> ");
                        }
                        return sb.ToString();
                    case DoNetControl.启用或禁用:
                        // Appending "|" guarantees at least two parts. "开|关" gives ["开","关",""],
                        // and an empty Placeholder gives two empty labels.
                        string[] labels = (item.Placeholder + "|").Split('|');
                        // Only the exact text "True" selects the first option. Anything else,
                        // including "", selects False.
                        return "<select" + common + "><option value=\"True\"" + (value == "True" ? " selected=\"selected\"" : "") + ">" + Html(labels[0]) + "</option><option value=\"False\"" + (value == "True" ? "" : " selected=\"selected\"") + ">" + Html(labels[1]) + "</option></select>";
                    case DoNetControl.selectajax:
                        var helper = GetSelectAjaxHelper(item);
                        // webId is added to the helper's API parameters before GetApiUrl is read,
                        // so it appears in the data-url.
                        helper.SetApiParams("webId=" + SystemUIHelper.GetWebId());
                        sb.Append("<div class=\"admin-selectajax\" data-url=\"" + Attr(helper.GetApiUrl()) + "\"><input type=\"hidden\"" + common + " value=\"" + Attr(value) + "\" />");
                        sb.Append("<ul class=\"admin-selectajax-chosen\">");
                        // The already chosen entries come from the helper for the current value; a
                        // null list counts as empty.
                        foreach (var o in helper.GetTitleSelectedList(value) ?? new List<ChosenSelectAjaxModel>())
                        {
                            sb.Append("<li data-value=\"" + Attr(o.value) + "\">" + o.name + "</li>");
                        }
                        // The search box, pager buttons and result list are written empty for
                        // client script to fill.
                        sb.Append("</ul><input type=\"text\" class=\"admin-selectajax-key\" placeholder=\"" + Attr(item.Placeholder) + "\" /> <button type=\"button\" class=\"admin-selectajax-search\">搜索</button>");
                        sb.Append(" <button type=\"button\" class=\"admin-selectajax-prev\">上一页</button> <button type=\"button\" class=\"admin-selectajax-next\">下一页</button><ul class=\"admin-selectajax-list\"></ul></div>");
                        return sb.ToString();
                    default:
                        // The text box and every control not listed above render as a text input.
                        return "<input type=\"text\"" + input;
                }
            }

            /// <summary>
            /// 验证模型：提交的值能否转换、必填、长度或数值范围、正则、异步选择项是否存在、与另一字段相等；
            /// 不通过时返回该项自己的提示。isCheckDisabled 为 false 时不验证禁止操作的项
            /// </summary>
            public ResultModel Check(object model, bool isCheckDisabled = true)
            {
                var result = new ResultModel(formKey);
                foreach (var item in formValidatorArray)
                {
                    // isCheckDisabled is true by default, so disabled items are checked unless the
                    // caller passes false.
                    if (item.Disabled && !isCheckDisabled)
                    {
                        continue;
                    }
                    string message = CheckItem(model, item);
                    if (message != null)
                    {
                        // The first failing item ends the check, so later items are never tested.
                        result.Set(false, 1, message);
                        return result;
                    }
                }
                // Reached only when every checked item passed.
                result.Set(true, 0, "验证通过！");
                return result;
            }

            /// <summary>
            /// 验证一项，通过为 null，否则为提示
            /// </summary>
            static string CheckItem(object model, FormValidatorItem item)
            {
                string value = UI.GetValueString(model, item.Field);
                var input = item.InputValidator;
                // A conversion failure is tested first, because the model still holds the old
                // value and the later tests would check stale data. Without an InputValidator, Tip
                // is returned as the message.
                if (UI.GetUnconvertedFields()?.Contains(item.Field) == true)
                {
                    return input != null ? input.ErrorMessage : item.Tip;
                }
                // A blank or whitespace value only faces the required test. The length, regex and
                // selectajax tests apply only to non-blank values.
                if (string.IsNullOrWhiteSpace(value))
                {
                    if (item.RequiredMessage != "")
                    {
                        return item.RequiredMessage;
                    }
                }
                else
                {
                    // raw is the property value before it is turned into text; CheckInput needs it
                    // for the numeric Must case.
                    if (input != null && !CheckInput(input, value, UI.GetProperty(model, item.Field)?.GetValue(model)))
                    {
                        return input.ErrorMessage;
                    }
                    // Passing any one rule is enough. RegexOptions.None keeps the matching
                    // case-sensitive.
                    if (item.RegexValidator != null && !item.RegexValidator.RegexList.Any(r => RegexHelper.Validate(value, r, RegexOptions.None)))
                    {
                        return item.RegexValidator.ErrorMessage;
                    }
                    if (item.Control == DoNetControl.selectajax && !GetSelectAjaxHelper(item).HasItems(value))
                    {
                        return input != null ? input.ErrorMessage : item.Tip;
                    }
                }
                // The comparison runs even for blank values and compares the text forms. For
                // example, two empty fields are equal, and a field name missing on the model reads
                // as "".
                if (item.CompareValidator != null && value != UI.GetValueString(model, item.CompareValidator.Field))
                {
                    return item.CompareValidator.ErrorMessage;
                }
                return null;
            }

            /// <summary>
            /// 长度（字符数）或数值是否在界限内，界限为空表示不限；必选的数字与枚举字段（原值 raw）按数值
            /// </summary>
            static bool CheckInput(InputValidator input, string value, object raw)
            {
                // By default the measure is the character count of the text form. For example,
                // "abc" is 3 and passes Min "2" and Max "10".
                double number = value.Length;
                // For Must on an enum, int or long, the number itself is used. For example, an
                // enum value 0 with Min "1" fails.
                if (input.Type == FormValidType.Must && (raw is System.Enum || raw is int || raw is long))
                {
                    number = Convert.ToDouble(raw, CultureInfo.InvariantCulture);
                }
                else if (input.Type == FormValidType.数字 && !double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    return false;
                }
                double bound;
                // An empty or unparsable Min or Max sets no bound. Both bounds are inclusive.
                if (double.TryParse(input.Min, NumberStyles.Float, CultureInfo.InvariantCulture, out bound) && number < bound)
                {
                    return false;
                }
                if (double.TryParse(input.Max, NumberStyles.Float, CultureInfo.InvariantCulture, out bound) && number > bound)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// 异步搜索选择项的接口实例（参数为其完整类型名）
            /// </summary>
            static IChosenSelectAjaxHelper GetSelectAjaxHelper(FormValidatorItem item)
            {
                // Type.GetType throws when the name cannot be resolved, and the cast throws if the
                // type does not implement IChosenSelectAjaxHelper. The type needs a public
                // parameterless constructor.
                return (IChosenSelectAjaxHelper)Activator.CreateInstance(Type.GetType((string)item.Param, true));
            }
        }
    }
}
