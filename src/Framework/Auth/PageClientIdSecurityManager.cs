/*
 * Loads every client ID restriction and keys it by clientId for lookup.
 */
using System.Collections.Generic;
using System.Linq;
using Lanravia.DAL;
using Lanravia.Models;

namespace Lanravia
{
    /// <summary>
    /// 受限客户端ID（防火墙）
    /// </summary>
    public static class PageClientIdSecurityManager
    {
        /// <summary>
        /// 得到受限客户端ID：客户端ID -> 设置
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, PageClientIdSecurity> GetDictionary()
        {
            var list = PageClientIdSecurityServices.GetAllList(0, null, m => m.ID, false) ?? new List<PageClientIdSecurity>();
            // Rows arrive in ascending ID order, so with duplicate clientIds the lowest-ID row
            // wins. A null list gives an empty dictionary.
            return list.GroupBy(m => m.clientId).ToDictionary(g => g.Key, g => g.First());
        }
    }
}
