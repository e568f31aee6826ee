/*
 * Reads query-string values for the current or a given request, either as typed values with
 * defaults or as the whole query string in a MyDictionary. ToMyDictionary is shared with
 * PostHelper, so form data is converted the same way.
 */
using System.Collections.Specialized;

namespace Lanravia
{
    /// <summary>
    /// 地址参数（QueryString）读取
    /// </summary>
    public static class GetHelper
    {
        /// <summary>
        /// 全部地址参数
        /// </summary>
        public static MyDictionary<string, dynamic> GetMyDictionary(System.Web.HttpContext context)
        {
            // A null context yields an empty dictionary rather than throwing.
            return ToMyDictionary(context?.Request.QueryString);
        }

        /// <summary>
        /// 取长整数，没有或不能转换时返回默认值
        /// </summary>
        public static long GetLong(string key, long defaultValue = 0)
        {
            long value;
            // Outside a request, HttpContext.Current is null, so the lookup gives null and the
            // default is returned.
            return long.TryParse(System.Web.HttpContext.Current?.Request.QueryString[key], out value) ? value : defaultValue;
        }

        /// <summary>
        /// 取枚举（名称或数值），没有或不能转换时返回默认值
        /// </summary>
        public static T GetEnum<T>(string key, T defaultValue) where T : struct
        {
            T value;
            // Enum.TryParse accepts a member name or a number, and a number with no named member
            // still parses: "99" succeeds for an int-based enum.
            return System.Enum.TryParse(System.Web.HttpContext.Current?.Request.QueryString[key], out value) ? value : defaultValue;
        }

        /// <summary>
        /// 参数集合转为字典
        /// </summary>
        internal static MyDictionary<string, dynamic> ToMyDictionary(NameValueCollection collection)
        {
            var dic = new MyDictionary<string, dynamic>();
            if (collection != null)
            {
                foreach (string key in collection.AllKeys)
                {
                    // Values sent without a name, such as "?abc", appear under a null key and are
                    // skipped.
                    if (key != null)
                    {
                        // For a repeated key the collection joins the values with commas, so
                        // ?id=1&id=2 stores "1,2".
                        dic[key] = collection[key];
                    }
                }
            }
            return dic;
        }
    }
}
