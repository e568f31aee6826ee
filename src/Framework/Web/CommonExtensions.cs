/*
 * General helpers for dictionary lookup with defaults, parsing separated id lists, and detecting
 * an image type from a stream's leading bytes. GetLongList is reused by the form and string
 * helpers to turn text like "1,2,3" into numbers.
 */
using System.Collections.Generic;
using System.IO;

namespace Lanravia
{
    /// <summary>
    /// 常用扩展方法
    /// </summary>
    public static class CommonExtensions
    {
        /// <summary>
        /// 取值，没有时返回默认值
        /// </summary>
        public static TValue Lanravia_GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dic, TKey key, TValue defaultValue = default(TValue))
        {
            TValue value;
            // A null dictionary or null key returns defaultValue without attempting the lookup.
            return dic != null && key != null && dic.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// 取字符串值，没有或为 null 时返回默认值
        /// </summary>
        public static string GetStringValue<TKey, TValue>(this IDictionary<TKey, TValue> dic, TKey key, string defaultValue = null)
        {
            TValue value;
            // A key that is present with a null value is treated like a missing key; otherwise the
            // value's ToString is returned.
            if (dic != null && key != null && dic.TryGetValue(key, out value) && value != null)
            {
                return value.ToString();
            }
            return defaultValue;
        }

        /// <summary>
        /// 按分隔符拆成长整数列表（不能转换的项跳过）
        /// </summary>
        public static List<long> GetLongList(this string str, char separator)
        {
            var list = new List<long>();
            // A null string becomes empty, which splits into one empty item that fails to parse,
            // so the result is an empty list.
            foreach (var item in (str ?? "").Split(separator))
            {
                long value;
                // Items are trimmed first; for " 1, x,3 ," with ',' the result is [1, 3].
                if (long.TryParse(item.Trim(), out value))
                {
                    list.Add(value);
                }
            }
            return list;
        }

        /// <summary>
        /// 按文件头判断是否为图片；Value 为图片的扩展名（如 .png），不是图片时为空
        /// </summary>
        public static KeyValuePair<bool, string> IsImage(this Stream stream)
        {
            byte[] head = new byte[12];
            // The read always starts at offset 0, and the caller's position is restored
            // afterwards, so a stream can be checked at any point; setting Position requires a
            // seekable stream.
            long position = stream.Position;
            stream.Position = 0;
            // Read may return fewer than 12 bytes, so each branch below first requires enough
            // bytes to have been read.
            int count = stream.Read(head, 0, head.Length);
            stream.Position = position;

            string ext = "";
            if (count >= 3 && head[0] == 0xFF && head[1] == 0xD8 && head[2] == 0xFF)
            {
                ext = ".jpg";
            }
            else if (count >= 8 && head[0] == 0x89 && head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
            {
                ext = ".png";
            }
            else if (count >= 6 && head[0] == 'G' && head[1] == 'I' && head[2] == 'F' && head[3] == '8')
            {
                ext = ".gif";
            }
            else if (count >= 2 && head[0] == 'B' && head[1] == 'M')
            {
                ext = ".bmp";
            }
            else if (count >= 12 && head[0] == 'R' && head[1] == 'I' && head[2] == 'F' && head[3] == 'F'
                && head[8] == 'W' && head[9] == 'E' && head[10] == 'B' && head[11] == 'P')
            {
                ext = ".webp";
            }
            // Key is true exactly when some branch set an extension.
            return new KeyValuePair<bool, string>(ext != "", ext);
        }
    }
}
