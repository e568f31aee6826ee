// Stand-in for the SMS vendor's gateway, which cannot be reached from this program.
// Each message is written to App_Data/sms/<mobile>_<yyyyMMddHHmmssfff>.txt
// (template code, mobile and parameters), so the code can be read from the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Lanravia
{
    /// <summary>
    /// 短信网关替身：把短信写入 App_Data/sms/ 下的文件
    /// </summary>
    public static class SmsGatewayStub
    {
        /// <summary>
        /// 发送（写文件）
        /// </summary>
        public static KeyValuePair<bool, string> Send(string templateCode, string mobile, Dictionary<string, string> param)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "sms");
            Directory.CreateDirectory(dir);
            var text = new StringBuilder();
            text.AppendLine("TemplateCode: " + templateCode);
            text.AppendLine("To: " + mobile);
            foreach (var item in param ?? new Dictionary<string, string>())
            {
                text.AppendLine(item.Key + ": " + item.Value);
            }
            File.WriteAllText(Path.Combine(dir, mobile + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".txt"), text.ToString());
            return new KeyValuePair<bool, string>(true, "发送成功！");
        }
    }
}
