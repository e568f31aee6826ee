namespace Lanravia.Enum
{
    /// <summary>
    /// 设备类型：1为H5网站；2为android设备，3为iOS设备，4为微信小程序，未定义的为0
    /// </summary>
    public enum deviceType
    {
        /// <summary>
        /// 未定义
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// H5网站
        /// </summary>
        Web = 1,
        /// <summary>
        /// android设备
        /// </summary>
        Android = 2,
        /// <summary>
        /// iOS设备
        /// </summary>
        IOS = 3,
        /// <summary>
        /// 微信小程序
        /// </summary>
        WX = 4
    }
}
