/*
 * Merges a sequence of strings into an existing list in place, treating entries that differ only
 * in case as the same item.
 */
using System;
using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 后台界面用的扩展方法
    /// </summary>
    public static class UIExtensions
    {
        /// <summary>
        /// 把 items 合并进 list：已有的（不分大小写）替换原项，没有的加在后面；返回 list
        /// </summary>
        public static List<string> Lanravia_AddRangeOrCover(this List<string> list, IEnumerable<string> items)
        {
            foreach (var item in items)
            {
                // Only the first case-insensitive match is replaced, so for list ["a","A"] and
                // item "A" index 0 becomes "A"; items repeated within items overwrite their own
                // earlier addition.
                int i = list.FindIndex(s => string.Equals(s, item, StringComparison.OrdinalIgnoreCase));
                if (i >= 0)
                {
                    list[i] = item;
                }
                else
                {
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
