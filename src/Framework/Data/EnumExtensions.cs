/*
 * Lists an enum type's distinct values as long keys with their names. The sample value is used
 * only for its type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanravia
{
    /// <summary>
    /// 枚举帮助
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// 该枚举类型的全部值和名称（同值只取一个）
        /// </summary>
        public static List<KeyValuePair<long, string>> GetValueNameList(this System.Enum sample)
        {
            var type = sample.GetType();
            // Values pass through Convert.ToInt64 and Distinct, so aliases collapse. For { A = 1,
            // B = 1, C = 2 } the result has keys 1 and 2, and the name for 1 is whichever one
            // Enum.GetName returns.
            return System.Enum.GetValues(type).Cast<object>().Select(v => Convert.ToInt64(v)).Distinct()
                .Select(v => new KeyValuePair<long, string>(v, System.Enum.GetName(type, System.Enum.ToObject(type, v)))).ToList();
        }

        /// <summary>
        /// 该枚举类型的全部值（同值只取一个）
        /// </summary>
        public static List<KeyValuePair<long, TEnum>> GetValueEnumList<TEnum>(TEnum sample) where TEnum : struct, System.Enum
        {
            return GetValueNameList(sample).Select(v => new KeyValuePair<long, TEnum>(v.Key, (TEnum)System.Enum.ToObject(typeof(TEnum), v.Key))).ToList();
        }
    }
}
