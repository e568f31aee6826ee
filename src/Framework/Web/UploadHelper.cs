/*
 * Accepts images either as a posted file or by downloading a URL. Both paths end in Save, which
 * checks that the bytes form an image and then hands the stream, with the detected type, to the
 * single configured storage, a LocalFileUpload. Storage modes are found by the Key of their
 * GetValueName pair, and that pair also builds the key-to-name list. UpdateCookie copies a session
 * id posted in the form into the request cookies, for upload widgets that send no cookie.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// 文件上传
    /// </summary>
    public static class UploadHelper
    {
        /// <summary>
        /// 当前使用的储存方式
        /// </summary>
        public static IFileUpload FileUpload { get; } = new LocalFileUpload();

        /// <summary>
        /// 全部储存方式
        /// </summary>
        static readonly IList<IFileUpload> uploadList = new List<IFileUpload>() { FileUpload };

        /// <summary>
        /// 上传图片（按文件内容判断类型与扩展名）
        /// </summary>
        /// <param name="file">上传的文件</param>
        /// <param name="type">上传类型</param>
        /// <param name="isCache">是否缓存文件（由文件记录标明，保存位置相同）</param>
        public static ResultModel JqueryUploaderUpload(HttpPostedFile file, UploadType type, bool isCache)
        {
            // The posted file's name and content type are not consulted; Save judges the type from
            // the bytes alone.
            return Save(file.InputStream, type);
        }

        /// <summary>
        /// 下载远程图片并保存
        /// </summary>
        public static ResultModel JqueryUploaderRemote(string url, UploadType type)
        {
            byte[] data;
            try
            {
                using (var client = new WebClient())
                {
                    // The whole remote body is loaded into memory before any check. Only a
                    // WebException is turned into a failure result, with code 1003.
                    data = client.DownloadData(url);
                }
            }
            catch (WebException ex)
            {
                return new ResultModel("Upload", 0, false).Set(false, 1003, "远程文件下载失败：" + ex.Message);
            }
            // Wrapping the downloaded bytes in a MemoryStream sends them down the same Save path
            // as a posted file.
            using (var stream = new MemoryStream(data))
            {
                return Save(stream, type);
            }
        }

        /// <summary>
        /// 按储存方式标识取储存方式，没有时为 null
        /// </summary>
        public static IFileUpload GetInstance(string uploadMode)
        {
            // Matches on the Key of GetValueName, so an unknown mode yields null instead of
            // throwing.
            return uploadList.FirstOrDefault(m => m.GetValueName().Key == uploadMode);
        }

        /// <summary>
        /// 储存方式列表：标识 - 显示名
        /// </summary>
        public static Dictionary<string, string> GetUploadList()
        {
            // ToDictionary throws if two storage modes report the same key.
            return uploadList.ToDictionary(m => m.GetValueName().Key, m => m.GetValueName().Value);
        }

        /// <summary>
        /// 上传插件不带 Cookie 时，把表单提交的 Session 标识写回请求 Cookie
        /// </summary>
        public static void UpdateCookie()
        {
            // Outside a request HttpContext.Current is null, and the null-conditional chain then
            // makes the method do nothing.
            var request = System.Web.HttpContext.Current?.Request;
            string sessionId = request?.Form["ASP.NET_SessionId"];
            if (!string.IsNullOrEmpty(sessionId))
            {
                request.Cookies.Set(new HttpCookie("ASP.NET_SessionId", sessionId));
            }
        }

        /// <summary>
        /// 只保存图片，扩展名取自文件内容
        /// </summary>
        static ResultModel Save(Stream stream, UploadType type)
        {
            // IsImage returns a pair: Key says whether the bytes form an image, and Value is what
            // storage receives as the file type.
            var image = stream.IsImage();
            if (!image.Key)
            {
                // A non-image stops here with code 1002, so storage never sees it.
                return new ResultModel("Upload", 0, false).Set(false, 1002, "只允许上传图片文件！");
            }
            return FileUpload.Save(stream, image.Value, type);
        }
    }
}
