/*
 * Builds the set of IP addresses that are currently banned from the stored restrictions, and
 * forwards inserts to PageIpSecurityServices.
 */
using System.Collections.Generic;
using System.Linq;
using Lanravia.DAL;
using Lanravia.Models;

namespace Lanravia
{
    /// <summary>
    /// 受限IP（防火墙）
    /// </summary>
    public static class PageIpSecurityManager
    {
        /// <summary>
        /// 得到仍在封禁中的IP（永久，或未到解除时间）
        /// </summary>
        /// <returns></returns>
        public static HashSet<string> GetDictionary()
        {
            var now = TimeHelper.Now;
            // now is read once, so every row is compared against the same moment. The test is
            // strict: a row that unblocks at 10:00 counts as banned at 09:59 but not at 10:00.
            var list = PageIpSecurityServices.GetAllList(0, m => m.banType == Enum.BanType.永久 || m.deblockingTime > now, m => m.ID, false);
            return new HashSet<string>((list ?? new List<PageIpSecurity>()).Select(m => m.ipAddress));
        }

        /// <summary>
        /// 添加受限IP
        /// </summary>
        /// <param name="model">受限IP</param>
        /// <returns>返回 主键>=0为 成功</returns>
        public static long Insert(PageIpSecurity model)
        {
            return PageIpSecurityServices.Insert(model);
        }
    }
}
