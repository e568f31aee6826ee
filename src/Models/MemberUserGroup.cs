/*
 * Serializable user group record holding a level and title, with creation and last-update time and
 * IP. Both timestamps default to TimeHelper.Now at construction, and the string fields default to
 * empty rather than null.
 */
using System;

namespace Lanravia.Models
{
    [Serializable]
    public class MemberUserGroup : IModels
    {
        /// <summary>
        /// AutoIncrement id = 1 （自增列）
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 等级别 1代表一级,2代表二级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 标题
        /// </summary>		
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 创建时间
        /// </summary>		
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 创建IP
        /// </summary>		
        public string AddIp { get; set; } = string.Empty;

        /// <summary>
        /// 最后更新时间
        /// </summary>		
        public DateTime LastTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 最后更新IP
        /// </summary>		
        public string LastIp { get; set; } = string.Empty;





    }
}
