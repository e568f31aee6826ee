/*
 * Lists the cities of a province by reading the city level of the shared region data in
 * ProvinceManager, using the province ID as the parent ID.
 */
using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 城市
    /// </summary>
    public static class CityManager
    {
        /// <summary>
        /// 省份下的城市列表
        /// </summary>
        public static IList<ChosenDisableModel> GetCityChosenList(int provinceId)
        {
            return ProvinceManager.GetChosenList("city", provinceId);
        }
    }
}
