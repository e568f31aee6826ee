/*
 * Serializable notice addressed to a user by UserID, holding a name, title, message and comment, a
 * read flag, and creation and read time and IP. ReadTime is set to TimeHelper.Now at construction,
 * so it has a value even while IsRead is false; IsRead alone tells whether the notice was read.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations.Schema;

namespace Lanravia.Models
{
    /// <summary>
    /// NoticeUserId at the end is a string excluded from database mapping, so it only carries input
    /// and is never stored.
    /// </summary>
    [Serializable]
    public class UserNotice : IModels
    {
        /// <summary>
        /// AutoIncrement id = 1 （自增列）
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 用户UserID
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// 通知名称
        /// </summary>
        public string NoticeName { get; set; } = string.Empty;

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; } = string.Empty;

        /// <summary>
        /// 阅读状态
        /// </summary>		
        public bool IsRead { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>		
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 创建IP
        /// </summary>		
        public string AddIp { get; set; } = string.Empty;

        /// <summary>
        /// 阅读时间
        /// </summary>		
        public DateTime ReadTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 阅读IP
        /// </summary>		
        public string ReadIp { get; set; } = string.Empty;

        //需要剔除的方法，放在最后的位置，利于字段排序
        [NotMapped]
        public string NoticeUserId { get; set; } = string.Empty;


    }
}
