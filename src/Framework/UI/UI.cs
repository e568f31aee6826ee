/*
 * Reflection helpers that move values between the posted form, model objects and the list of form
 * items. They also produce option lists and enum lists for controls. Every property lookup goes
 * through GetProperty, which tries the exact name and then ignores case, so item field names need
 * not match the case of the property. GetPostValue records the fields it cannot convert in
 * HttpContext.Items, and FormValidator.CheckItem reads that set later in the same request. For
 * conversion failures to be reported, GetPostValue must therefore run before Check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// 表单与模型之间的取值、赋值
    /// </summary>
    public static class UI
    {
        /// <summary>
        /// 把提交的表单中各项的值（按字段名）转换后写入模型；未提交的项和禁止操作的项保持原值，
        /// 无法转换的项也保持原值，并记入 GetUnconvertedFields
        /// </summary>
        public static void GetPostValue(object model, IEnumerable<FormValidatorItem> items)
        {
            // Unvalidated.Form reads the posted values without ASP.NET request validation, so
            // markup such as editor content is kept. HttpContext.Current must be present.
            var form = System.Web.HttpContext.Current.Request.Unvalidated.Form;
            foreach (var item in items)
            {
                var p = GetProperty(model, item.Field);
                string s = form[item.Field];
                // A field missing from the form (s == null) leaves the property unchanged. An
                // empty string is still processed below.
                if (item.Disabled || p == null || !p.CanWrite || s == null)
                {
                    continue;
                }
                // Nullable types are converted through their underlying type; for example, int? is
                // converted as int.
                Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                object value;
                try
                {
                    // Blank text for a non-string property gives a plain value type its default: "
                    // " becomes 0 for int and false for bool. For int? it becomes null. For other
                    // reference types, Activator.CreateInstance runs, and if it throws, the catch
                    // below records the field.
                    if (s.Trim() == "" && type != typeof(string))
                    {
                        value = type == p.PropertyType ? Activator.CreateInstance(type) : null;
                    }
                    else
                    {
                        // Parsing uses the invariant culture, so "3.5" parses as a double whatever
                        // the server culture is.
                        value = TypeDescriptor.GetConverter(type).ConvertFromInvariantString(s);
                    }
                }
                catch
                {
                    // The property keeps its old value, and the field name goes into the request's
                    // set. CheckItem then reports this item before any other test on it.
                    GetUnconvertedFields(true).Add(item.Field);
                    continue;
                }
                p.SetValue(model, value);
            }
        }

        /// <summary>
        /// 本次请求中提交的值无法转换为字段类型的字段名（不分大小写）；没有时 create 为 false 返回 null
        /// </summary>
        internal static HashSet<string> GetUnconvertedFields(bool create = false)
        {
            // The set is stored under the key typeof(UI), so it lasts only for the current request
            // and is shared by every form checked in that request.
            var items = System.Web.HttpContext.Current?.Items;
            var fields = items?[typeof(UI)] as HashSet<string>;
            if (fields == null && create)
            {
                items[typeof(UI)] = fields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            }
            return fields;
        }

        /// <summary>
        /// 把表单各项对应的字段从 source 复制到 target；禁止操作的项和 unInclude 中的字段（不分大小写）不复制
        /// </summary>
        public static void SetChangeValue(object target, object source, IEnumerable<FormValidatorItem> items, List<string> unInclude = null)
        {
            foreach (var item in items)
            {
                // Names in unInclude are matched against item.Field ignoring case.
                if (item.Disabled || (unInclude != null && unInclude.Any(f => string.Equals(f, item.Field, StringComparison.OrdinalIgnoreCase))))
                {
                    continue;
                }
                var to = GetProperty(target, item.Field);
                var from = GetProperty(source, item.Field);
                // A field that is missing on either object, or read-only on the target, is skipped
                // without error.
                if (to != null && from != null && to.CanWrite)
                {
                    to.SetValue(target, from.GetValue(source));
                }
            }
        }

        /// <summary>
        /// 控件类型列表（值的名称 → 显示名称）
        /// </summary>
        public static Dictionary<string, string> GetDoNetControlList()
        {
            return GetEnumList(typeof(DoNetControl));
        }

        /// <summary>
        /// 正则验证类型列表（值的名称 → 显示名称）
        /// </summary>
        public static Dictionary<string, string> GetValidTypeList()
        {
            return GetEnumList(typeof(RegexEnum));
        }

        /// <summary>
        /// 输入限制类型列表（值的名称 → 显示名称）
        /// </summary>
        public static Dictionary<string, string> GetFormValidTypeList()
        {
            return GetEnumList(typeof(FormValidType));
        }

        /// <summary>
        /// 枚举每个值一项：键是该值的 ToString()，文字是该值最先声明的名称
        /// </summary>
        static Dictionary<string, string> GetEnumList(Type enumType)
        {
            // Public static fields of an enum are its members. Members that share a value produce
            // the same ToString key, so only the first one returned is kept.
            var list = new Dictionary<string, string>();
            foreach (var f in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                string key = f.GetValue(null).ToString();
                if (!list.ContainsKey(key))
                {
                    list.Add(key, f.Name);
                }
            }
            return list;
        }

        /// <summary>
        /// 下拉或单选的选项：参数为字典（值 → 文字）或 ChosenDisableModel 列表，其他为无选项
        /// </summary>
        internal static List<ChosenDisableModel> GetOptions(object param)
        {
            // A ChosenDisableModel sequence is checked first. Any other type, including null,
            // gives an empty list. Because a new list is always returned, GetControlHtml can
            // insert into it without changing Param.
            var list = new List<ChosenDisableModel>();
            if (param is IEnumerable<ChosenDisableModel> chosen)
            {
                list.AddRange(chosen);
            }
            else if (param is System.Collections.IDictionary dictionary)
            {
                foreach (System.Collections.DictionaryEntry d in dictionary)
                {
                    // Keys and values are converted with the invariant culture, so enum keys
                    // become their names and int keys become plain digits.
                    list.Add(new ChosenDisableModel { Value = Convert.ToString(d.Key, CultureInfo.InvariantCulture), Title = Convert.ToString(d.Value, CultureInfo.InvariantCulture) });
                }
            }
            return list;
        }

        /// <summary>
        /// 按名称（不分大小写）取模型的公共属性，没有则为 null
        /// </summary>
        internal static PropertyInfo GetProperty(object model, string field)
        {
            if (model == null || string.IsNullOrEmpty(field))
            {
                return null;
            }
            var type = model.GetType();
            // The exact-case lookup runs first, so a name that matches exactly is returned even
            // when another property differs from it only in case. That situation would make the
            // case-insensitive lookup throw AmbiguousMatchException.
            return type.GetProperty(field, BindingFlags.Public | BindingFlags.Instance)
                ?? type.GetProperty(field, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        }

        /// <summary>
        /// 模型字段值的文字形式（枚举为名称，布尔为 True/False），没有该字段或为 null 时为空串
        /// </summary>
        internal static string GetValueString(object model, string field)
        {
            var p = GetProperty(model, field);
            // Enums become their names and bools become "True" or "False"; the enable/disable
            // select compares against these. A missing property or a null value gives "".
            return p == null ? "" : Convert.ToString(p.GetValue(model), CultureInfo.InvariantCulture) ?? "";
        }
    }
}
