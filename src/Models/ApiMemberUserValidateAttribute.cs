/*
 * Guards Web API actions in three steps. It reads the request parameters from the form body for
 * POST and PUT, and from the query otherwise. It can reject callers whose client id is in the
 * firewall list, then checks a timestamped MD5 signature over those parameters and the request
 * path, and then checks the user id and access token. On success the login device from the login
 * check becomes the current principal and the base analytics filter runs. On failure the response
 * is set directly, or, when IsThrow is false, execution continues without a principal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using Lanravia.BLL;
using Lanravia.Models;

namespace Lanravia.Models
{
    /// <summary>
    /// 支持 ？post_sign=53376f6cf5c6c91f56f26218a7d146ab&post_time=1558402438003 自动判断重试 限制时间与路径
    /// </summary>
    public class ApiMemberUserValidateAttribute : ApiAnalyticsAttribute
    {
        /// <summary>
        /// When true, a failed login check ends the request with an error response; when false the
        /// action still runs and must cope with no stored principal.
        /// </summary>
        private bool IsThrow = true;
        /// <summary>
        /// When false, OnActionExecuting skips the CheckFireWall step entirely.
        /// </summary>
        private bool IsClientValidate = true;
        /// <summary>
        /// Parameter names read from the request dictionary; PageMemberUserValidateAttribute uses
        /// the same strings.
        /// </summary>
        public const string userIdName = "user_Id";
        public const string accessTokenName = "access_Token";
        public const string clientIdName = "clientId";

        public ApiMemberUserValidateAttribute(bool isUpload = false, bool isThrow = true, bool isClientValidate = true)
        {
            IsThrow = isThrow;
            IsClientValidate = isClientValidate;
            // UpdateCookie runs when the attribute instance is constructed, not on each call of
            // OnActionExecuting.
            if (isUpload)
            {
                UploadHelper.UpdateCookie();
            }

        }
        /// <summary>
        /// 在调用操作方法前发生
        /// </summary>
        /// <param name="filterContext"></param>
        public override void OnActionExecuting(HttpActionContext filterContext)
        {

            // This empty dictionary is always replaced by one of the two branches below.
            MyDictionary<string, dynamic> Dictionary = new MyDictionary<string, dynamic>();
            if (filterContext.Request.Method == HttpMethod.Post || filterContext.Request.Method == HttpMethod.Put)
            {
                Dictionary = PostHelper.GetMyDictionary(HttpContext.Current);
            }
            else
            {
                Dictionary = GetHelper.GetMyDictionary(HttpContext.Current);
            }
            // A missing lang falls back to 0; it selects the language of every result message
            // built below.
            long lang = Dictionary.GetLongValue("lang", 0);

            ResultModel result = new ResultModel("base", lang);
            //验证客户端是否允许请求
            if (IsClientValidate && CheckFireWall(Dictionary.GetStringValue(clientIdName, "")) == false)
            {
                // The HTTP status is 403 while the body carries code 503; setting Response
                // short-circuits the action.
                filterContext.Response = filterContext.Request.CreateResponse(HttpStatusCode.Forbidden, result.Set(false, 503, "您的请求被拒绝！"));
                return;
            }

            // Runs only after the firewall check; CheckSign removes post_sign from Dictionary, so
            // later reads of this dictionary no longer see it.
            if (CheckSign(Dictionary) == false)
            {
                // Signature failures answer with HTTP 200 and put the error in the body code, so
                // clients must inspect the body, not the status.
                filterContext.Response = filterContext.Request.CreateResponse(HttpStatusCode.OK, result.Set(false, 2004709, "签名验证失败，请注意浏览器或客户端时间！"));
                return;
            }


            long userId = Dictionary.GetLongValue(userIdName, 0);
            string accessToken = Dictionary.GetStringValue(accessTokenName, "");

            // A missing id (0 or negative) or a blank token never reaches CheckLogin;
            // CheckPageLogin is called with 0 and null instead, and its result decides success.
            if (userId <= 0 || string.IsNullOrWhiteSpace(accessToken))
            {
                result = UserLoginDeviceManager.CheckPageLogin(0, null);
            }
            else
            {
                result = UserLoginDeviceManager.CheckLogin(userId, accessToken);
            }

            // Re-applies the request language to whichever result the login check produced.
            result.Set(lang);

            if (result.success)
            {
                //储存用户的信息！！！
                AuthorizeIHelper.SetPrincipal(new ClaimsPrincipal(new AuthorizeIdentity<UserLoginDevice>(result.content)));

                // Reached only after a principal built from result.content has been stored; the
                // base analytics step runs after it.
                base.OnActionExecuting(filterContext);
            }
            else
            {

                if (IsThrow)
                {
                    // Answers HTTP 200 with code 2004700 and the configured login page value in
                    // data, so the client can redirect.
                    filterContext.Response = filterContext.Request.CreateResponse(HttpStatusCode.OK, result.Set(false, 2004700, "您还没有登录或已登录超时！", new { data = UserConfigHelper.LoginUrl }, true));
                }
                else
                {
                    //验证未通过，但不阻止执行！
                    //验证了登录后才判断限制权限！
                    base.OnActionExecuting(filterContext);
                }
                return;
            }

        }

        /// <summary>
        /// Rebuilds the request signature and compares it with post_sign. It mutates dc: post_sign
        /// is removed and the rest is sorted, so post_time stays among the signed parameters. The
        /// timestamp, a millisecond UTC value, must lie within two minutes either side of
        /// TimeHelper.Now; one three minutes old fails before any hashing. The sorted parameters
        /// are URL-joined and MD5-hashed. Then '&amp;', the time formatted to milliseconds, the
        /// lowercase path without its query and a fixed suffix are appended, and the whole string
        /// is hashed again.
        /// </summary>
        public static bool CheckSign(MyDictionary<string, dynamic> dc)
        {

            string post_sign = dc.GetStringValue("post_sign") ?? "";
            long post_time = dc.GetLongValue("post_time", 0);

            //移除多余的参数！
            dc.Remove("post_sign");

            //参数按大小排序
            dc.SortAscii();

            DateTime time = TimeHelper.MillisecondsUtcToDateTime(post_time);

            //上下间隔2分钟
            if (time < TimeHelper.Now.AddMinutes(-2) || time > TimeHelper.Now.AddMinutes(2))
            {
                return false;
            }

            string sign = dc.ToUrl(false, false);
            sign = EncodingHelper.GetMd5(sign);

            string path = IPUrlHelper.GetUrl() ?? "";
            // Only the part before the first '?' is signed, so query text never enters the path
            // component.
            if (path.IndexOf("?") > -1)
            {
                //去除个人参数
                path = path.Substring(0, path.IndexOf("?"));
            }

            sign += "&" + time.ToString("yyyy-MM-dd HH:mm:ss:fff") + path.ToLower() + "YOUR_SIGN_SECRET";

            sign = EncodingHelper.GetMd5(sign);
            return FixedTimeEquals(sign, post_sign);
        }

        /// <summary>
        /// Compares without stopping at the first difference: the loop always walks the full
        /// expected length, padding a shorter actual with '\0', and the length XOR makes unequal
        /// lengths fail; for "abc" against "ab" diff starts at 3 ^ 2 = 1, so the result is false.
        /// </summary>
        private static bool FixedTimeEquals(string expected, string actual)
        {
            if (expected == null || actual == null)
            {
                return false;
            }
            int diff = expected.Length ^ actual.Length;
            for (int i = 0; i < expected.Length; i++)
            {
                char c = i < actual.Length ? actual[i] : '\0';
                diff |= expected[i] ^ c;
            }
            return diff == 0;
        }


        /// <summary>
        /// Returns true only when client_id (null treated as empty) is absent from the client
        /// security list. A listed id always gets false, returned without waiting for the
        /// background task. That task records the caller's IP in the IP security list unless the
        /// entry's childIpOperate is 禁止访问 or the IP is already listed.
        /// </summary>
        public static bool CheckFireWall(string client_id)
        {
            bool isAllowed = false;
            client_id = client_id ?? "";
            var list = PageClientIdSecurityManager.GetDictionary();

            if (list.ContainsKey(client_id))
            {
                TaskHelper.Run(() =>
                {
                    var model = list[client_id];
                    if (model.childIpOperate != Enum.ChildIpOperate.禁止访问)
                    {
                        var ips = PageIpSecurityManager.GetDictionary();
                        // The IP is read inside the background task, after CheckFireWall may
                        // already have returned.
                        string ip = IPUrlHelper.GetIP();
                        if (ips.Contains(ip) == false)
                        {
                            //没有
                            PageIpSecurity ipSecurity = new PageIpSecurity();
                            ipSecurity.ipAddress = ip;
                            ipSecurity.clientId = client_id;
                            ipSecurity.comment = model.comment;
                            // 临时拒绝访问 entries are stored with banType 永久 and a fixed past unblock
                            // time; any other operation gets 自动解除 with unblock at now plus
                            // ipMinute, so ipMinute 30 gives thirty minutes.
                            if (model.childIpOperate == Enum.ChildIpOperate.临时拒绝访问)
                            {
                                //添加ip到临时拒绝
                                ipSecurity.banType = Enum.BanType.永久;
                                ipSecurity.deblockingTime = new DateTime(1900, 1, 1);
                            }
                            else
                            {
                                //添加ip到自动解除
                                ipSecurity.banType = Enum.BanType.自动解除;
                                ipSecurity.deblockingTime = TimeHelper.Now.AddMinutes(model.ipMinute);
                            }
                            PageIpSecurityManager.Insert(ipSecurity);
                        }

                    }
                    return;
                });
            }
            else
            {
                //没有限制
                isAllowed = true;
            }

            return isAllowed;
        }

        /// <summary>
        /// 在调用操作方法后发生
        /// </summary>
        /// <param name="actionExecutedContext"></param>
        public override void OnActionExecuted(HttpActionExecutedContext actionExecutedContext)
        {
            var ex = actionExecutedContext.Exception;
        }
    }
}
