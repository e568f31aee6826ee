namespace Lanravia
{
    /// <summary>
    /// 上传设置
    /// </summary>
    public class UploadConfig
    {
        /// <summary>
        /// 用户图片大小上限（KB，0 为不限）
        /// </summary>
        public int UserImageSizeLimit { get; set; }

        /// <summary>
        /// 用户评价图片每月上传数量（0 为不限）
        /// </summary>
        public int UserEvaluateImageMonthLimit { get; set; }

        /// <summary>
        /// 用户评价图片每天上传数量（0 为不限）
        /// </summary>
        public int UserEvaluateImageDayLimit { get; set; }
    }
}
