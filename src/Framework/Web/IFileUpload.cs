using System.Collections.Generic;
using System.IO;
using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// 文件储存方式
    /// </summary>
    public interface IFileUpload
    {
        /// <summary>
        /// 储存方式：Key 为标识，Value 为显示名
        /// </summary>
        KeyValuePair<string, string> GetValueName();

        /// <summary>
        /// 保存文件；成功时 content 为 MyDictionary&lt;string, object&gt;，"filename" 为文件地址
        /// </summary>
        ResultModel Save(Stream stream, string extension, UploadType type);

        /// <summary>
        /// 删除文件
        /// </summary>
        ResultModel Delete(string filePath);
    }
}
