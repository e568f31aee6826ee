/*
 * Stores uploads on the local disk under the site's upload folder and deletes them again, as the
 * local IFileUpload implementation. Save builds a site-relative URL, maps it to a disk path with
 * MapPath and writes the stream there, while Delete maps a stored URL back the same way. Results
 * come back as ResultModel with a code and a message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// 本地磁盘储存（站点根目录下 /upload/类型/yyyyMM/）
    /// </summary>
    public class LocalFileUpload : IFileUpload
    {
        /// <summary>
        /// 储存方式：local / 本地储存
        /// </summary>
        public KeyValuePair<string, string> GetValueName()
        {
            return new KeyValuePair<string, string>("local", "本地储存");
        }

        /// <summary>
        /// 保存文件到 /upload/类型/yyyyMM/时间+随机数.扩展名
        /// </summary>
        public ResultModel Save(Stream stream, string extension, UploadType type)
        {
            ResultModel result = new ResultModel("Upload", 0, false);
            // The name is local time to the millisecond plus the first 8 hex digits of a new GUID,
            // so two uploads in the same millisecond still get different names; the type name is
            // lowercased for the folder.
            string url = "/upload/" + type.ToString().ToLower() + "/" + DateTime.Now.ToString("yyyyMM") + "/"
                + DateTime.Now.ToString("ddHHmmssfff") + Guid.NewGuid().ToString("N").Substring(0, 8) + extension;
            string path = MapPath(url);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var file = File.Create(path))
            {
                // The whole stream is copied from its start regardless of earlier reads, which
                // requires a seekable stream.
                stream.Position = 0;
                stream.CopyTo(file);
            }
            var content = new MyDictionary<string, object>();
            content.Add("filename", url);
            return result.Set(true, 1000, "上传成功！", content);
        }

        /// <summary>
        /// 删除文件（文件已不存在也算成功）
        /// </summary>
        public ResultModel Delete(string filePath)
        {
            ResultModel result = new ResultModel("Upload", 0, false);
            string path = MapPath(filePath ?? "");
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            // Reports success even when no file existed at the mapped path.
            return result.Set(true, 2000, "删除成功！");
        }

        /// <summary>
        /// 站内地址转为磁盘路径
        /// </summary>
        static string MapPath(string url)
        {
            // Leading '~' and '/' are trimmed so Path.Combine does not treat the URL as rooted;
            // "~/upload/a.png" maps to upload\a.png under BaseDirectory on Windows.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, url.TrimStart('~', '/').Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
