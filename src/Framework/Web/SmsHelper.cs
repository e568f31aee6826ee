using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 短信发送（设置读取 Web.config appSettings，发送交给短信网关）
    /// </summary>
    public static class SmsHelper
    {
        /// <summary>
        /// 是否开启短信功能
        /// </summary>
        public static bool Status { get; } = AppSettingsHelper.GetBool("Sms.Status", true);

        /// <summary>
        /// 同一号码发送间隔（分钟，0 为不限）
        /// </summary>
        public static int SpaceTime { get; } = AppSettingsHelper.GetInt("Sms.SpaceTime", 1);

        /// <summary>
        /// 每IP每日发送次数（0 为不限）
        /// </summary>
        public static int IPLimitDayCount { get; } = AppSettingsHelper.GetInt("Sms.IPLimitDayCount", 20);

        /// <summary>
        /// 每IP 30日内发送次数（0 为不限）
        /// </summary>
        public static int IPLimitMonthCount { get; } = AppSettingsHelper.GetInt("Sms.IPLimitMonthCount", 100);

        /// <summary>
        /// 每个号码每日发送次数（0 为不限）
        /// </summary>
        public static int LimitDayCount { get; } = AppSettingsHelper.GetInt("Sms.LimitDayCount", 10);

        /// <summary>
        /// 每个号码 30日内发送次数（0 为不限）
        /// </summary>
        public static int LimitMonthCount { get; } = AppSettingsHelper.GetInt("Sms.LimitMonthCount", 50);

        /// <summary>
        /// 注册验证码短信模板
        /// </summary>
        public static string regTemplateCode { get; } = AppSettingsHelper.GetString("Sms.regTemplateCode", "SMS_REG");

        /// <summary>
        /// 找回密码验证码短信模板
        /// </summary>
        public static string forgetTemplateCode { get; } = AppSettingsHelper.GetString("Sms.forgetTemplateCode", "SMS_FORGET");

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="templateCode">短信模板</param>
        /// <param name="mobile">手机号码</param>
        /// <param name="param">模板参数，如 Code - 验证码</param>
        public static KeyValuePair<bool, string> Send(string templateCode, string mobile, Dictionary<string, string> param)
        {
            return SmsGatewayStub.Send(templateCode, mobile, param);
        }
    }
}
