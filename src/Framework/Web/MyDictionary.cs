/*
 * A Dictionary subclass used for request parameters: it adds numeric lookup, reordering of entries
 * by key, and joining into query-string style text. Calling SortAscii and then ToUrl gives a k=v
 * string ordered by key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 字典（带取值、排序与拼接地址参数）
    /// </summary>
    public class MyDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>
        /// 取长整数值，没有或不能转换时返回默认值
        /// </summary>
        public long GetLongValue(TKey key, long defaultValue = 0)
        {
            long value;
            // Goes through GetStringValue, so a missing key, a null value and unparsable text all
            // give defaultValue.
            return long.TryParse(this.GetStringValue(key), out value) ? value : defaultValue;
        }

        /// <summary>
        /// 按键的 ASCII 顺序重新排列
        /// </summary>
        public void SortAscii()
        {
            var list = this.OrderBy(m => m.Key.ToString(), System.StringComparer.Ordinal).ToList();
            // The code relies on the cleared dictionary enumerating re-added entries in insertion
            // order, which holds until entries are removed.
            Clear();
            foreach (var item in list)
            {
                Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// 按当前顺序拼接为 k=v&amp;k=v
        /// </summary>
        /// <param name="isEncode">值是否做 Url 编码</param>
        /// <param name="isRemoveEmpty">是否去掉空值</param>
        public string ToUrl(bool isEncode, bool isRemoveEmpty)
        {
            var list = new List<string>();
            foreach (var item in this)
            {
                string value = item.Value == null ? "" : item.Value.ToString();
                if (isRemoveEmpty && value == "")
                {
                    continue;
                }
                // Only values are encoded, never keys; with isEncode a space in a value becomes
                // '+'.
                list.Add(item.Key + "=" + (isEncode ? HttpUtility.UrlEncode(value) : value));
            }
            return string.Join("&", list);
        }
    }
}
