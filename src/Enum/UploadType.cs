namespace Lanravia.Enum
{
    /// <summary>
    /// 上传类型（也是保存目录名：/upload/类型名小写/）
    /// </summary>
    public enum UploadType
    {
        /// <summary>
        /// 图片（头像）
        /// </summary>
        image = 0,
        /// <summary>
        /// 图片（评价图片）
        /// </summary>
        Image1 = 1
    }
}
