/*
 * Builds the upload limits from appSettings behind one fixed cache key, so callers read them
 * through the cache rather than from appSettings on every call.
 */
namespace Lanravia
{
    /// <summary>
    /// 上传设置（读取 Web.config appSettings）
    /// </summary>
    public static class UploadConfigManager
    {
        /// <summary>
        /// 缓存的设置
        /// </summary>
        public static UploadConfig GetConfigByCache()
        {
            // A missing appSettings key falls back to its default here: 2048, 300 and 30.
            return CacheHelper.GetOrSet("UploadConfig_Cache_", () => new UploadConfig()
            {
                UserImageSizeLimit = AppSettingsHelper.GetInt("Upload.UserImageSizeLimit", 2048),
                UserEvaluateImageMonthLimit = AppSettingsHelper.GetInt("Upload.UserEvaluateImageMonthLimit", 300),
                UserEvaluateImageDayLimit = AppSettingsHelper.GetInt("Upload.UserEvaluateImageDayLimit", 30)
            });
        }
    }
}
