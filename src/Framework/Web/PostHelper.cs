/*
 * Reads form values of the current request, either as typed values with defaults or as the whole
 * form in a MyDictionary through GetHelper.ToMyDictionary. Every single-value getter goes through
 * Get, which returns null outside a request.
 */
using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 表单参数（Form）读取
    /// </summary>
    public static class PostHelper
    {
        /// <summary>
        /// 全部表单参数
        /// </summary>
        public static MyDictionary<string, dynamic> GetMyDictionary(System.Web.HttpContext context)
        {
            return GetHelper.ToMyDictionary(context?.Request.Form);
        }

        /// <summary>
        /// 取整数，没有或不能转换时返回默认值
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return int.TryParse(Get(key), out value) ? value : defaultValue;
        }

        /// <summary>
        /// 取长整数，没有或不能转换时返回默认值
        /// </summary>
        public static long GetLong(string key, long defaultValue = 0)
        {
            long value;
            return long.TryParse(Get(key), out value) ? value : defaultValue;
        }

        /// <summary>
        /// 取按分隔符拼接的长整数列表
        /// </summary>
        public static List<long> GetLongList(string key, char separator = ',')
        {
            // A missing key gives null, which GetLongList turns into an empty list; "1,2,x" gives
            // [1, 2].
            return Get(key).GetLongList(separator);
        }

        /// <summary>
        /// 取表单值
        /// </summary>
        static string Get(string key)
        {
            return System.Web.HttpContext.Current?.Request.Form[key];
        }
    }
}
