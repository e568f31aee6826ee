/*
 * Converts text to a comma-separated id list or to a single long, reusing GetLongList from
 * CommonExtensions for the list.
 */
using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 字符串转换
    /// </summary>
    public static class SetHelper
    {
        /// <summary>
        /// 逗号分隔的字符串转为长整数列表
        /// </summary>
        public static List<long> GetLongList(string str)
        {
            return str.GetLongList(',');
        }

        /// <summary>
        /// 字符串转为长整数，不能转换时为 0
        /// </summary>
        public static long GetLong(string str)
        {
            long value;
            // Null, empty or out-of-range text gives 0, which cannot be told apart from a real 0.
            return long.TryParse(str, out value) ? value : 0;
        }
    }
}
