/*
 * Holds the site list read once from a JSON file and answers lookups by ID. Global uses it at
 * startup to generate per-site routes, and on each request to find the current site's system path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Lanravia
{
    /// <summary>
    /// 站点信息管理：站点列表在 App_Data/webinfo.json，读取一次后缓存
    /// </summary>
    public static class WebInfoManager
    {
        /// <summary>
        /// Loaded on first access through a thread-safe Lazy. A failed load is cached and rethrown,
        /// and edits to the file take effect only after a restart.
        /// </summary>
        private static readonly Lazy<List<WebInfo>> list = new Lazy<List<WebInfo>>(() =>
            JsonConvert.DeserializeObject<List<WebInfo>>(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "webinfo.json"))));

        /// <summary>
        /// 全部站点
        /// </summary>
        public static IList<WebInfo> GetList()
        {
            // Returns the cached list itself, so a change made by one caller is seen by every
            // later caller.
            return list.Value;
        }

        /// <summary>
        /// 根据ID从缓存取站点，没有则返回 null
        /// </summary>
        public static WebInfo GetModelbyCacheId(long webId)
        {
            // A linear scan; with duplicate IDs the first entry wins.
            return list.Value.FirstOrDefault(li => li.ID == webId);
        }

        /// <summary>
        /// 站点是否存在（不存在时调用方返回404）
        /// </summary>
        public static bool Check404(WebInfo web, bool isManager)
        {
            // True means the site exists; only whether web is null decides the result.
            return web != null;
        }

        /// <summary>
        /// 站点是否存在（不存在时调用方返回404）
        /// </summary>
        public static bool Check404(WebInfo web)
        {
            return Check404(web, true);
        }
    }
}
