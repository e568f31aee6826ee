/*
 * Declares an enum of file types, each member with an explicit integer.
 */
using System;
using System.Web;

namespace Lanravia.Enum
{
    /// <summary>
    /// 文件类型
    /// </summary>
    public enum UserFilesType
    {
        头像 = 0,
        其他 = 1,
        评论图片 = 2,
        工单图片=3,
        工单视频 =3

    }
}
