/*
 * MVC counterpart of ApiMemberUserValidateAttribute for page requests. It runs the shared
 * CheckFireWall with the session id as client id, reads the user id and access token from the
 * query and has CheckPageLogin check them. A successful check stores the login device as the
 * current principal and runs the base analytics filter. A failed one stores a principal with no
 * login device and skips the base filter, but sets no result, so the action itself still runs.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Net;
using System.Security.Claims;
using Lanravia.BLL;
using Lanravia.Models;

namespace Lanravia.Models
{
    public class PageMemberUserValidateAttribute : PageAnalyticsAttribute
    {
        /// <summary>
        /// Same parameter names as the API attribute, so both filters read identical keys.
        /// </summary>
        public const string userIdName = "user_Id";
        public const string accessTokenName = "access_Token";
        public const string clientIdName = "clientId";
        public PageMemberUserValidateAttribute()
        {

        }

        /// <summary>
        /// 在调用操作方法前发生
        /// </summary>
        /// <param name="filterContext"></param>
        public override void OnActionExecuting(System.Web.Mvc.ActionExecutingContext filterContext)
        {
            //验证客户端是否允许请求
            if (ApiMemberUserValidateAttribute.CheckFireWall(filterContext.HttpContext?.Session.SessionID) == false)
            {
                // Unlike the API filter this answers with HTTP 503 and no body.
                filterContext.Result = new HttpStatusCodeResult(HttpStatusCode.ServiceUnavailable);
                return;
            }

            // Always parsed by the query helper, whatever the HTTP method.
            MyDictionary<string, dynamic> Dictionary = GetHelper.GetMyDictionary(HttpContext.Current);

            // Placeholder result; it is replaced by the CheckPageLogin result below.
            ResultModel result = new ResultModel("CheckSign", 0);

            long userId = Dictionary.GetLongValue(userIdName, 0);
            string accessToken = Dictionary.GetStringValue(accessTokenName, "");
            // No pre-check here: the id and token, even 0 and empty, go straight to
            // CheckPageLogin.
            result = UserLoginDeviceManager.CheckPageLogin(userId, accessToken);

            if (result.success)
            {
                //储存用户的信息！！！
                AuthorizeIHelper.SetPrincipal(new ClaimsPrincipal(new AuthorizeIdentity<UserLoginDevice>(result.content)));

                base.OnActionExecuting(filterContext);
            }
            else
            {
                //验证未通过
                AuthorizeIHelper.SetPrincipal(new ClaimsPrincipal(new AuthorizeIdentity<UserLoginDevice>(null)));

                // Returning without setting filterContext.Result lets MVC go on to the action;
                // only base.OnActionExecuting is skipped.
                return;
            }

        }

        /// <summary>
        /// Same steps as ApiMemberUserValidateAttribute.CheckSign: removes post_sign from dc,
        /// requires post_time within two minutes of now, and compares a double MD5 over the sorted
        /// parameters, the formatted time and the lowercase path without query.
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
        /// Same full-length comparison as the API attribute's FixedTimeEquals; any length
        /// difference or character mismatch leaves diff non-zero.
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
        /// 在调用操作方法后发生
        /// </summary>
        /// <param name="actionExecutedContext"></param>
        public override void OnActionExecuted(System.Web.Mvc.ActionExecutedContext actionExecutedContext)
        {
            var ex = actionExecutedContext.Exception;
        }

        /// <summary>
        /// 执行返回
        /// </summary>
        /// <param name="context"></param>
        public override void OnResultExecuting(System.Web.Mvc.ResultExecutingContext context)
        {
            base.OnResultExecuting(context);
        }


    }


}
