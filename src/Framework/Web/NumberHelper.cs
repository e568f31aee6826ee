/*
 * Formats a byte count as short size text in 1024-based units with up to two decimals.
 */
namespace Lanravia
{
    /// <summary>
    /// 数字处理
    /// </summary>
    public static class NumberHelper
    {
        /// <summary>
        /// 字节数显示为 B/KB/MB/GB
        /// </summary>
        public static string GetSizeDisplayName(long size)
        {
            if (size >= 1024L * 1024 * 1024)
            {
                return (size / (1024.0 * 1024 * 1024)).ToString("0.##") + "GB";
            }
            if (size >= 1024 * 1024)
            {
                return (size / (1024.0 * 1024)).ToString("0.##") + "MB";
            }
            if (size >= 1024)
            {
                // 1536 bytes gives "1.5KB", and exactly 1024 gives "1KB" because "0.##" drops
                // trailing zeros.
                return (size / 1024.0).ToString("0.##") + "KB";
            }
            return size + "B";
        }
    }
}
