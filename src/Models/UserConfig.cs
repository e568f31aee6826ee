/*
 * Serializable configuration record that points to the user-facing pages: register, login, logout,
 * account, password and email editing, forgotten password, cart, checkout, orders, order detail
 * and payment success. Though named as URLs, each of these properties is a long, so it holds a
 * numeric page reference rather than address text, and 0 when unset. Creation and last-update time
 * and IP are kept too, with the times defaulting to TimeHelper.Now.
 */
using System;

namespace Lanravia.Models
{
    [Serializable]
    public class UserConfig : IModels
    {
        /// <summary>
        /// AutoIncrement id = 1 （自增列）
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 注册页面
        /// </summary>	
        public long RegisterUrl { get; set; }

        /// <summary>
        /// 登录页面
        /// </summary>	
        public long LoginUrl { get; set; }

        /// <summary>
        /// 退出页面
        /// </summary>	
        public long LoginOutUrl { get; set; }

        /// <summary>
        /// 个人中心页面
        /// </summary>	
        public long AccountUrl { get; set; }

        /// <summary>
        /// 修改密码页面
        /// </summary>	
        public long EditPasswordUrl { get; set; }

        /// <summary>
        /// 忘记密码页面
        /// </summary>	
        public long ForgetUrl { get; set; }

        /// <summary>
        /// 购物车页面
        /// </summary>	
        public long ShopcartUrl { get; set; }

        /// <summary>
        /// 结算页面
        /// </summary>	
        public long CheckOutUrl { get; set; }

        /// <summary>
        /// 订单和物流页面
        /// </summary>	
        public long OrdersUrl { get; set; }

        /// <summary>
        /// 修改邮箱页面
        /// </summary>	
        public long EditEmailUrl { get; set; }

        /// <summary>
        /// 支付成功页面
        /// </summary>	
        public long PaymentUrl { get; set; }

        /// <summary>
        /// 订单详情页
        /// </summary>	
        public long OrderDetailUrl { get; set; }


        /// <summary>
        /// 创建时间
        /// </summary>		
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 创建IP
        /// </summary>		
        public string AddIP { get; set; } = string.Empty;

        /// <summary>
        /// 最后更新时间
        /// </summary>		
        public DateTime LastTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 最后更新IP
        /// </summary>		
        public string LastIP { get; set; } = string.Empty;


    }
}
