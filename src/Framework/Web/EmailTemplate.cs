namespace Lanravia
{
    /// <summary>
    /// 邮件模板（App_Data/email-templates.json）
    /// </summary>
    public class EmailTemplate
    {
        /// <summary>
        /// 模板ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// 内容（纯文本，{Email}、{Code} 等会被替换）
        /// </summary>
        public string Body { get; set; }
    }
}
