/*
 * Serializable record of a file uploaded by a user: owner id and name, upload mode, file type,
 * stored path, a cache flag and creation time and IP.
 */
using Lanravia.Enum;
using System;

namespace Lanravia.Models
{
    /// <summary>
    /// Enum.UserFilesType below resolves to the Lanravia.Enum namespace, because name lookup from
    /// Lanravia.Models reaches that namespace before System.Enum.
    /// </summary>
    [Serializable]
    public class UserFiles : IModels
    {
        /// <summary>
        /// AutoIncrement id = 1 （自增列）
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// UserID
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>		
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// 上传方式
        /// </summary>		
        public string UploadMode { get; set; } = string.Empty;

        /// <summary>
        /// 文件类型
        /// </summary>		
        public Enum.UserFilesType UserFilesType { get; set; }

        /// <summary>
        /// 文件路径
        /// </summary>		
        public string FilePath { get; set; } = string.Empty;

        /// <summary>
        /// 是否使用缓存
        /// </summary>		
        public bool IsCache { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>		
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 创建IP
        /// </summary>		
        public string AddIp { get; set; } = "";




    }
}
