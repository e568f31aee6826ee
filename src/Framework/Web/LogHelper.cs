/*
 * Appends timestamped lines to one log file per local day under App_Data/log, creating the folder
 * when needed.
 */
using System;
using System.IO;

namespace Lanravia
{
    /// <summary>
    /// 日志（写入 App_Data/log/yyyyMMdd.log）
    /// </summary>
    public static class LogHelper
    {
        static readonly object lockObj = new object();

        /// <summary>
        /// 记录调试信息
        /// </summary>
        public static void DeBug(string message)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "log");
            // The lock stops concurrent requests in this process from writing the same file at
            // once.
            lock (lockObj)
            {
                Directory.CreateDirectory(dir);
                File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
        }
    }
}
