/*
 * Serves region pick lists from one JSON file, loaded lazily on first use. Each level is an array,
 * and children are found by matching their Pid against the parent's ID. CityManager and
 * AreaManager reuse GetChosenList with their own level names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Lanravia
{
    /// <summary>
    /// 省份：地区数据在 App_Data/regions.json（province/city/area 三组，每项 Value、Title、Pid），读取一次后缓存
    /// </summary>
    public static class ProvinceManager
    {
        /// <summary>
        /// Lazy's default mode makes the first load thread-safe. If reading or parsing fails, that
        /// exception is cached and rethrown on later calls until the process restarts.
        /// </summary>
        private static readonly Lazy<JObject> regions = new Lazy<JObject>(() =>
            JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "regions.json"))));

        /// <summary>
        /// 省份列表，countryId 为上级ID（0 为全部省份）
        /// </summary>
        public static IList<ChosenDisableModel> GetProvinceChosenList(int countryId)
        {
            return GetChosenList("province", countryId);
        }

        /// <summary>
        /// 取某一级地区中上级为 pid 的项
        /// </summary>
        internal static IList<ChosenDisableModel> GetChosenList(string level, int pid)
        {
            // Scans the whole level for an exact Pid match on every call. Value is read as text
            // even when stored as a number, and every item is enabled.
            return regions.Value[level]
                .Where(li => (int)li["Pid"] == pid)
                .Select(li => new ChosenDisableModel { Value = (string)li["Value"], Title = (string)li["Title"], Disabled = false })
                .ToList();
        }
    }
}
