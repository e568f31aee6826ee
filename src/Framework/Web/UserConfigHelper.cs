/*
 * Turns the page IDs held in the cached user settings into the login and account page URLs. It
 * looks each ID up in a page list read from App_Data/pages.json on first use and then kept in a
 * static field for the life of the process. It also handles the login captcha: whether one is
 * required, clearing the stored code from session, and building a fresh image URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Lanravia
{
    /// <summary>
    /// 用户中心：页面地址与登录图形验证码
    /// </summary>
    public static class UserConfigHelper
    {
        /// <summary>
        /// 图形验证码地址（参数 name 为表单名）
        /// </summary>
        const string YzCodeUrl = "/yzcode.ashx";

        /// <summary>
        /// 站点页面（读一次）
        /// </summary>
        static IList<WebChannel> channels;

        /// <summary>
        /// 用户中心设置可选的页面：页面ID - 标题
        /// </summary>
        public static Func<Dictionary<string, string>> GetUserConfigChannelList { get; set; } =
            () => GetChannels().ToDictionary(m => m.ID.ToString(), m => m.Title);

        /// <summary>
        /// 登录页面地址
        /// </summary>
        public static string LoginUrl
        {
            // Both URL properties re-read the cached settings on every access and resolve the
            // stored ID through the page list.
            get { return GetChannelUrl(UserConfigManager.GetConfigByCache().LoginUrl); }
        }

        /// <summary>
        /// 用户中心页面地址
        /// </summary>
        public static string AccountUrl
        {
            get { return GetChannelUrl(UserConfigManager.GetConfigByCache().AccountUrl); }
        }

        /// <summary>
        /// 登录是否需要图形验证码（appSettings UserConfig.IsLoginYzCode）
        /// </summary>
        public static bool IsLoginYzCode()
        {
            // The captcha is required unless appSettings sets UserConfig.IsLoginYzCode to false.
            return AppSettingsHelper.GetBool("UserConfig.IsLoginYzCode", true);
        }

        /// <summary>
        /// 作废当前登录验证码，返回新验证码图片的地址
        /// </summary>
        public static string UpdateLoginYzCode()
        {
            // The old code is removed first, so the previous image stops matching even before the
            // new one is requested.
            ClearLoginYzCode();
            // The tick count makes each URL distinct, so browsers fetch a new image.
            // name=userlogin makes YzCodeHandler store the new code under userlogincode, the
            // session key cleared above.
            return YzCodeUrl + "?name=userlogin&t=" + DateTime.Now.Ticks;
        }

        /// <summary>
        /// 清除登录验证码
        /// </summary>
        public static void ClearLoginYzCode()
        {
            SessionHelper.Remove("userlogincode");
        }

        /// <summary>
        /// 页面ID对应的地址，没有时为空
        /// </summary>
        static string GetChannelUrl(long id)
        {
            // An ID that matches no page gives an empty string rather than null.
            return GetChannels().FirstOrDefault(m => m.ID == id)?.Url ?? "";
        }

        /// <summary>
        /// 读取站点页面（App_Data/pages.json）
        /// </summary>
        static IList<WebChannel> GetChannels()
        {
            // The list is read only once, so edits to pages.json after the first read are not seen
            // while the process keeps running.
            if (channels == null)
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "pages.json");
                // A missing file yields an empty list, and every page URL then resolves to an
                // empty string.
                channels = File.Exists(path)
                    ? JsonConvert.DeserializeObject<List<WebChannel>>(File.ReadAllText(path))
                    : new List<WebChannel>();
            }
            return channels;
        }
    }
}
