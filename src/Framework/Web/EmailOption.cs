namespace Lanravia
{
    /// <summary>
    /// 邮件设置
    /// </summary>
    public class EmailOption
    {
        /// <summary>
        /// 是否开启邮件功能
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// 同一地址发送间隔（分钟，0 为不限）
        /// </summary>
        public int SpaceTime { get; set; }

        /// <summary>
        /// 每IP每日发送次数（0 为不限）
        /// </summary>
        public int IPLimitDayCount { get; set; }

        /// <summary>
        /// 每IP 30日内发送次数（0 为不限）
        /// </summary>
        public int IPLimitMonthCount { get; set; }

        /// <summary>
        /// 每个邮箱每日发送次数（0 为不限）
        /// </summary>
        public int LimitDayCount { get; set; }

        /// <summary>
        /// 每个邮箱 30日内发送次数（0 为不限）
        /// </summary>
        public int LimitMonthCount { get; set; }

        /// <summary>
        /// 注册验证码邮件模板ID
        /// </summary>
        public long regTemplateID { get; set; }

        /// <summary>
        /// 找回密码验证码邮件模板ID
        /// </summary>
        public long forgetTemplateID { get; set; }

        /// <summary>
        /// 修改邮箱验证码邮件模板ID
        /// </summary>
        public long EditEmailTemplateID { get; set; }
    }
}
