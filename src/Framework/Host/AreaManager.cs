/*
 * Lists the areas of a city by reading the area level of the shared region data in
 * ProvinceManager.
 */
using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 区域(县)
    /// </summary>
    public static class AreaManager
    {
        /// <summary>
        /// 城市下的区域列表
        /// </summary>
        public static IList<ChosenDisableModel> GetAreaChosenList(int cityId)
        {
            // cityId is compared with each area's Pid.
            return ProvinceManager.GetChosenList("area", cityId);
        }
    }
}
