/*
 * Sends mail built from templates. Templates are loaded once from a JSON file, placeholder keys in
 * the subject and body are replaced by caller values, and the message goes out through SmtpClient
 * configured by the mailSettings section. The smtp section and Option are read once when the class
 * is first used. When delivery is to a pickup directory, that path is resolved against the
 * application base and created before sending. Failures come back in the returned pair rather than
 * being thrown.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.Configuration;
using System.Net.Mail;
using System.Net.Mime;
using System.Text;
using Newtonsoft.Json;

namespace Lanravia
{
    /// <summary>
    /// 邮件发送（SmtpClient，服务器或投递目录由 Web.config 的 mailSettings 指定）
    /// </summary>
    public static class EmailHelper
    {
        /// <summary>
        /// Web.config 的 smtp 设置，首次使用时读取一次
        /// </summary>
        static readonly SmtpSection Smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");

        /// <summary>
        /// 邮件设置（读取 Web.config appSettings）
        /// </summary>
        public static EmailOption Option { get; } = new EmailOption()
        {
            Status = AppSettingsHelper.GetBool("Email.Status", true),
            SpaceTime = AppSettingsHelper.GetInt("Email.SpaceTime", 1),
            IPLimitDayCount = AppSettingsHelper.GetInt("Email.IPLimitDayCount", 20),
            IPLimitMonthCount = AppSettingsHelper.GetInt("Email.IPLimitMonthCount", 100),
            LimitDayCount = AppSettingsHelper.GetInt("Email.LimitDayCount", 10),
            LimitMonthCount = AppSettingsHelper.GetInt("Email.LimitMonthCount", 50),
            regTemplateID = AppSettingsHelper.GetLong("Email.regTemplateID", 1),
            forgetTemplateID = AppSettingsHelper.GetLong("Email.forgetTemplateID", 2),
            EditEmailTemplateID = AppSettingsHelper.GetLong("Email.EditEmailTemplateID", 3)
        };

        /// <summary>
        /// 邮件模板
        /// </summary>
        static IList<EmailTemplate> templates;

        /// <summary>
        /// 邮件功能是否开启
        /// </summary>
        public static KeyValuePair<bool, string> CheckStatus()
        {
            // Only reports Option.Status; Send does not consult it, so callers check it themselves
            // before sending.
            return Option.Status
                ? new KeyValuePair<bool, string>(true, "邮件功能已开启！")
                : new KeyValuePair<bool, string>(false, "邮件功能已关闭！");
        }

        /// <summary>
        /// 按模板发送邮件
        /// </summary>
        /// <param name="templateId">模板ID</param>
        /// <param name="toEmail">收件地址</param>
        /// <param name="replacements">替换内容，如 {Code} - 验证码</param>
        public static KeyValuePair<bool, string> Send(long templateId, string toEmail, Dictionary<string, string> replacements)
        {
            // If IDs repeat, the first matching template wins; the list comes from GetTemplates
            // and is loaded on first use.
            var template = GetTemplates().FirstOrDefault(m => m.ID == templateId);
            if (template == null)
            {
                return new KeyValuePair<bool, string>(false, "邮件模板不存在！");
            }
            string subject = template.Subject ?? "";
            string body = template.Body ?? "";
            // Plain text substitution in dictionary order: {"{Code}": "1234"} turns "Code: {Code}"
            // into "Code: 1234", and a value containing another key may be replaced again by a
            // later pair. A null dictionary means no replacements.
            foreach (var item in replacements ?? new Dictionary<string, string>())
            {
                subject = subject.Replace(item.Key, item.Value);
                body = body.Replace(item.Key, item.Value);
            }
            try
            {
                var section = Smtp;
                // The parameterless SmtpClient takes host, port and credentials from the same
                // mailSettings section; only the pickup directory is overridden below.
                using (var client = new SmtpClient())
                using (var message = new MailMessage())
                {
                    if (section != null && section.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                    {
                        // 相对目录按站点根目录计，目录不存在时先创建
                        string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, section.SpecifiedPickupDirectory.PickupDirectoryLocation ?? "");
                        // An absolute configured path is used unchanged, because Path.Combine
                        // discards the base when the second part is rooted.
                        Directory.CreateDirectory(dir);
                        client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                        client.PickupDirectoryLocation = dir;
                    }
                    // The sender is the configured From address, or a fixed fallback when none is
                    // set.
                    message.From = new MailAddress(string.IsNullOrEmpty(section?.From) ? "noreply@localhost" : section.From);
                    // To.Add parses toEmail and throws on an invalid address; the catch below
                    // turns that into a failure result.
                    message.To.Add(toEmail);
                    message.Subject = subject;
                    message.SubjectEncoding = Encoding.UTF8;
                    // 正文用 quoted-printable（不用 Base64），投递目录里的邮件可直接读出验证码
                    var view = AlternateView.CreateAlternateViewFromString(body, Encoding.UTF8, "text/plain");
                    view.TransferEncoding = TransferEncoding.QuotedPrintable;
                    // The text goes only into this alternate view, and message.Body is left empty.
                    message.AlternateViews.Add(view);
                    client.Send(message);
                }
                return new KeyValuePair<bool, string>(true, "发送成功！");
            }
            catch (Exception ex)
            {
                // Any exception from address parsing, directory creation or sending becomes a
                // false result that carries its message.
                return new KeyValuePair<bool, string>(false, "邮件发送失败：" + ex.Message);
            }
        }

        /// <summary>
        /// 读取邮件模板（App_Data/email-templates.json，读一次）
        /// </summary>
        static IList<EmailTemplate> GetTemplates()
        {
            // Loaded lazily once. A missing file caches an empty list, so a file added later is
            // not noticed until the application domain restarts.
            if (templates == null)
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "email-templates.json");
                templates = File.Exists(path)
                    ? JsonConvert.DeserializeObject<List<EmailTemplate>>(File.ReadAllText(path))
                    : new List<EmailTemplate>();
            }
            return templates;
        }
    }
}
