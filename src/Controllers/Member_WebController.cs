/*
 * Serves the member web API as POST actions. Each builds a ResultModel, runs its guard checks in
 * order and returns at the first failure with a code from 1000 to 1004, then hands the request to
 * a BLL manager. Most actions compare a submitted yzCode, ignoring case, with a code held in
 * session under a key tied to the flow, so that key must already hold a code when the action is
 * called. Sending steps for email or SMS codes return SpaceTime*60 as content on success, while
 * account-changing actions return a url for the client to go to. Each result is finished with
 * Set(model.lang), or with SetCurrentPostLang when the action has no body model.
 */
using Lanravia.BLL;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Web.Http;
using System.Web;

namespace Lanravia.Controllers
{
    /// <summary>
    /// memeber系统服务接口
    /// </summary>
    public class Member_WebController : MyApiController
    {
        #region 登录退出
        /// <summary>
        /// 会员登录
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("api/web/usersign"), Description("登录账号")]
        public ResultModel UserSign([FromBody]Client_LoginMemberUsersDevice model)
        {
            ResultModel result = new ResultModel("UserSign");
            // Login captcha is optional. When this is false, every captcha check below is skipped
            // by the short-circuit &&, so model.yzCode may be null without harm.
            var open = UserConfigHelper.IsLoginYzCode();

            // Blank input is rejected first (1000), before any ToLower call on yzCode. Each
            // failure here also passes open as the fourth Set argument.
            if (open && string.IsNullOrWhiteSpace(model.yzCode))
            {
                result.Set(false, 1000, "请输入图形验证码！", open);
                return result.Set(model.lang);
            }

            // A missing or blank session value gives 1001 rather than a mismatch, so an expired
            // code is reported separately from a wrong one.
            if (open && string.IsNullOrWhiteSpace(SessionHelper.Get("userlogincode")?.ToString() ?? ""))
            {
                result.Set(false, 1001, "图形验证码已过期，请刷新！", open);
                return result.Set(model.lang);
            }

            // The comparison ignores case, so input "aB3x" matches a stored "Ab3X".
            if (open && model.yzCode.ToLower() != (SessionHelper.Get("userlogincode")?.ToString() ?? "").ToLower())
            {
                result.Set(false, 1002, "图形验证码输入错误！", open);
                return result.Set(model.lang);
            }

            var resultUser = MemberUsersManager.Login(model);
            if (!resultUser.success)
            {
                // On a failed login the content is replaced with whatever UpdateLoginYzCode
                // returns, so the client gets that value instead of the manager's content.
                resultUser.content = UserConfigHelper.UpdateLoginYzCode();
                return resultUser.Set(model.lang);
            }
            // The login code is cleared only after a successful login, and the client is then
            // pointed at AccountUrl.
            UserConfigHelper.ClearLoginYzCode();

            resultUser.content = new { url = UserConfigHelper.AccountUrl };
            return resultUser.Set(model.lang);
        }
        /// <summary>
        /// 会员退出
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("api/web/loginout"), ApiMemberUserValidate(isClientValidate: false), Description("退出登录")]
        public ResultModel LoginOut()
        {
            ResultModel result = new ResultModel("LoginOut");
            var user = AuthorizeIHelper.GetPrincipal<UserLoginDevice>();
            // The ResultModel created above is replaced by the manager's result, using the UserID
            // and AccessToken of the member principal.
            result = UserLoginDeviceManager.LoginOut(user.UserModel.UserID, user.UserModel.AccessToken);
            if (result.success)
            {
                // Only a successful logout adds LoginUrl as content.
                result.content = new { url = UserConfigHelper.LoginUrl };
            }
            return result.SetCurrentPostLang();
        }
        #endregion
        #region 评价
        /// <summary>
        /// HTTP Post上传订单评价图片
        /// </summary>
        [HttpPost, Route("api/web/uploadrateimg"), ApiMemberUserValidate(isClientValidate: false), Description("上传评价图片")]
        public ResultModel UploadRateImg()
        {
            var result = new ResultModel("UploadRateImg");
            var user = AuthorizeIHelper.GetPrincipal<UserLoginDevice>();
            // The member is reloaded by the principal's UserID. The upload reads the multipart
            // file field named "FileData" from the current request, so a request without that
            // field passes null on.
            MemberUsers member = MemberUsersManager.GetModelbyId(user.UserModel.UserID);
            return MemberUsersManager.UploadUserRateImage(member, HttpContext.Current.Request.Files["FileData"], true).SetCurrentPostLang();
        }
        #endregion

        #region 修改密码
        /// <summary>
        /// 修改密码
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("api/web/editpass"), ApiMemberUserValidate(isClientValidate: false), Description("修改密码")]
        public ResultModel EditPass([FromBody]MemberUsers model)
        {
            var result = new ResultModel("EditPass");
            var user = AuthorizeIHelper.GetPrincipal<UserLoginDevice>();
            // user?.UserModel lets a missing principal reach EditPass as null instead of throwing
            // here.
            result = MemberUsersManager.EditPass(user?.UserModel, model);
            if (result.success)
            {
                // A changed password sends the client to LoginUrl.
                result.content = new { url = UserConfigHelper.LoginUrl };
            }
            return result.Set(model.lang);
        }
        #endregion
        #region 修改资料
        /// <summary>
        /// 修改资料
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("api/web/editinfo"), ApiMemberUserValidate(isClientValidate: false), Description("修改资料")]
        public ResultModel EditInfo([FromBody]MemberUsers model)
        {
            var result = new ResultModel("EditInfo");
            // The session key used below is code_key + "code", that is "usereditinfocode".
            string code_key = "usereditinfo";

            // Unlike login, the captcha here is always required, with the same 1000, 1001, 1002
            // order.
            if (string.IsNullOrWhiteSpace(model.yzCode))
            {
                result.Set(false, 1000, "请输入图形验证码！");
                return result.Set(model.lang);
            }

            if (string.IsNullOrWhiteSpace(SessionHelper.Get(code_key + "code")?.ToString() ?? ""))
            {
                result.Set(false, 1001, "图形验证码已过期，请刷新！");
                return result.Set(model.lang);
            }

            if (model.yzCode.ToLower() != (SessionHelper.Get(code_key + "code")?.ToString() ?? "").ToLower())
            {
                result.Set(false, 1002, "图形验证码输入错误！");
                return result.Set(model.lang);
            }

            var user = AuthorizeIHelper.GetPrincipal<UserLoginDevice>();
            result = MemberUsersManager.EditInfo(user?.UserModel, model);
            // Content is dropped whether or not EditInfo succeeded, so no manager content reaches
            // the client.
            result.content = null;
            return result.Set(model.lang);
        }
        #endregion

        #region 修改邮箱
        /// <summary>
        /// 获取邮箱验证码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("api/web/sendemailedit"), ApiMemberUserValidate(isClientValidate: false), Description("发送修改邮箱邮箱验证码")]
        public ResultModel SendEmailEdit([FromBody]MemberUsers model)
        {
            var result = new ResultModel("SendEmailEdit");

            // The same key is used by all three email-change actions, so one session value,
            // "usereditemailcode", serves step 1, step 2 and the final change.
            string code_key = "usereditemail";

            //其他验证
            if (string.IsNullOrWhiteSpace(model.yzCode))
            {
                result.Set(false, 1000, "请输入验证码！");
                return result.Set(model.lang);
            }

            if (string.IsNullOrWhiteSpace(SessionHelper.Get(code_key + "code")?.ToString() ?? ""))
            {
                result.Set(false, 1001, "验证码已过期，请刷新！");
                return result.Set(model.lang);
            }

            if (model.yzCode.ToLower() != (SessionHelper.Get(code_key + "code")?.ToString() ?? "").ToLower())
            {
                result.Set(false, 1002, "验证码输入错误！");
                return result.Set(model.lang);
            }

            // Email checks run only after the captcha passes: 1003 for a blank address, 1004 when
            // CheckEmail rejects it.
            if (string.IsNullOrWhiteSpace(model.Email))
            {
                result.Set(false, 1003, "请输入邮箱地址！");
                return result.Set(model.lang);
            }

            if (!UserEmailValidateManager.CheckEmail(model.Email))
            {
                result.Set(false, 1004, "请输入正确的邮箱地址！");
                return result.Set(model.lang);
            }

            var user = AuthorizeIHelper.GetPrincipal<UserLoginDevice>();
            // Step 1 sends to the current Email. A missing principal yields user ID 0.
            result = UserEmailValidateManager.SendEditEmailStep1Code(user?.UserModel.UserID ?? 0, model.Email);
            if (result.success)
            {
                // With SpaceTime 2, the client receives 120.
                result.content = (SmsHelper.SpaceTime * 60);
            }
            return result.Set(model.lang);
        }
        /// <summary>
        /// 获取邮箱验证码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("api/web/sendnewemailedit"), ApiMemberUserValidate(isClientValidate: false), Description("发送修改邮箱邮箱验证码")]
        public ResultModel SendNewEmailEdit([FromBody]MemberUsers model)
        {
            var result = new ResultModel("SendNewEmailEdit");

            string code_key = "usereditemail";

            //其他验证
            if (string.IsNullOrWhiteSpace(model.yzCode))
            {
                result.Set(false, 1000, "请输入验证码！");
                return result.Set(model.lang);
            }

            if (string.IsNullOrWhiteSpace(SessionHelper.Get(code_key + "code")?.ToString() ?? ""))
            {
                result.Set(false, 1001, "验证码已过期，请刷新！");
                return result.Set(model.lang);
            }

            if (model.yzCode.ToLower() != (SessionHelper.Get(code_key + "code")?.ToString() ?? "").ToLower())
            {
                result.Set(false, 1002, "验证码输入错误！");
                return result.Set(model.lang);
            }

            // Step 2 validates newEmail instead of Email.
            if (string.IsNullOrWhiteSpace(model.newEmail))
            {
                result.Set(false, 1003, "请输入邮箱地址！");
                return result.Set(model.lang);
            }

            if (!UserEmailValidateManager.CheckEmail(model.newEmail))
            {
                result.Set(false, 1004, "请输入正确的邮箱地址！");
                return result.Set(model.lang);
            }

            var user = AuthorizeIHelper.GetPrincipal<UserLoginDevice>();
            // Both addresses are passed, newEmail before Email.
            result = UserEmailValidateManager.SendEditEmailStep2Code(user?.UserModel.UserID ?? 0, model.newEmail, model.Email);
            if (result.success)
            {
                result.content = (SmsHelper.SpaceTime * 60);
            }
            return result.Set(model.lang);
        }
        /// <summary>
        /// 修改邮箱
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("api/web/useremailedit"), ApiMemberUserValidate(isClientValidate: false), Description("修改邮箱")]
        public ResultModel EmailEdit([FromBody]MemberUsers model)
        {
            var result = new ResultModel("EmailEdit");

            string code_key = "usereditemail";
            //其他验证
            if (string.IsNullOrWhiteSpace(model.yzCode))
            {
                result.Set(false, 1000, "请输入验证码！");
                return result.Set(model.lang);
            }

            if (string.IsNullOrWhiteSpace(SessionHelper.Get(code_key + "code")?.ToString() ?? ""))
            {
                result.Set(false, 1001, "验证码已过期，请刷新！");
                return result.Set(model.lang);
            }

            if (model.yzCode.ToLower() != (SessionHelper.Get(code_key + "code")?.ToString() ?? "").ToLower())
            {
                result.Set(false, 1002, "验证码输入错误！");
                return result.Set(model.lang);
            }

            // The final change validates Email, not newEmail, before EmailEdit gets the whole
            // model.
            if (string.IsNullOrWhiteSpace(model.Email))
            {
                result.Set(false, 1003, "请输入邮箱地址");
                return result.Set(model.lang);
            }

            if (!UserEmailValidateManager.CheckEmail(model.Email))
            {
                result.Set(false, 1004, "请输入正确的邮箱地址");
                return result.Set(model.lang);
            }

            var user = AuthorizeIHelper.GetPrincipal<UserLoginDevice>();
            result = MemberUsersManager.EmailEdit(user?.UserModel, model);
            if (result.success)
            {
                // A successful change sends the client to LoginUrl.
                result.content = new { url = UserConfigHelper.LoginUrl };
            }
            return result.Set(model.lang);
        }
        #endregion

        #region 注册
        /// <summary>
        /// 获取注册邮箱验证码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("api/web/sendemailreg"), Description("发送注册邮箱验证码")]
        public ResultModel SendEmailReg([FromBody]MemberUsers model)
        {
            var result = new ResultModel("SendEmailReg");

            //其他验证
            if (string.IsNullOrWhiteSpace(model.yzCode))
            {
                result.Set(false, 1000, "请输入验证码！");
                return result.Set(model.lang);
            }

            // Registration uses the bare key "userregcode", with no "code" suffix, which
            // UserRegister shares.
            if (string.IsNullOrWhiteSpace(SessionHelper.Get("userregcode")?.ToString() ?? ""))
            {
                result.Set(false, 1001, "验证码已过期，请刷新！");
                return result.Set(model.lang);
            }

            if (model.yzCode.ToLower() != (SessionHelper.Get("userregcode")?.ToString() ?? "").ToLower())
            {
                result.Set(false, 1002, "验证码输入错误！");
                return result.Set(model.lang);
            }

            // Email is passed on as received, because this action runs no blank or format check on
            // it.
            result = UserEmailValidateManager.SendRegisteCode(model.Email);
            if (result.success)
            {
                result.content = (SmsHelper.SpaceTime * 60);
            }
            return result.Set(model.lang);
        }
        #endregion
        #region 会员注册
        /// <summary>
        /// 会员注册
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("api/web/userregister"), Description("注册账号")]
        public ResultModel UserRegister([FromBody]MemberUsers model)
        {
            var result = new ResultModel("UserRegister");

            // This is the same key as in SendEmailReg, so one session value covers both sending
            // the registration code and registering.
            string code_key = "userregcode";

            if (string.IsNullOrWhiteSpace(model.yzCode))
            {
                result.Set(false, 1000, "请输入图形验证码！");
                return result.Set(model.lang);
            }

            // The key is read as given here, without the "code" suffix that EditInfo and the email
            // actions append.
            if (string.IsNullOrWhiteSpace(SessionHelper.Get(code_key)?.ToString() ?? ""))
            {
                result.Set(false, 1001, "图形验证码已过期，请刷新！");
                return result.Set(model.lang);
            }

            if (model.yzCode.ToLower() != (SessionHelper.Get(code_key)?.ToString() ?? "").ToLower())
            {
                result.Set(false, 1002, "图形验证码输入错误！");
                return result.Set(model.lang);
            }

            // Email and password are read before Register, so the login below uses the values as
            // submitted.
            var account = model.Email;
            var pass = model.UserPass;

            result = MemberUsersManager.Register(model);
            if (result.success)
            {
                //登录
                SessionHelper.Remove("WeiXinOAuthUserInfo");
                // After a successful register, the "WeiXinOAuthUserInfo" session entry is removed
                // and the account is logged in as a Web device. The login result is discarded, so
                // content points to AccountUrl even if that login fails.
                MemberUsersManager.Login(new Client_LoginMemberUsersDevice() { DeviceType = Enum.deviceType.Web, Source = "帐号", Email = account, UserPass = pass });

                result.content = new { url = UserConfigHelper.AccountUrl };
            }
            return result.Set(model.lang);
        }
        #endregion

        #region 忘记密码
        /// <summary>
        /// 获取手机验证码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("api/web/sendmobileforget"), Description("发送找回密码手机验证码")]
        public ResultModel SendMobileForget([FromBody]MemberUsers model)
        {
            var result = new ResultModel("SendMobileForget");

            //其他验证
            if (string.IsNullOrWhiteSpace(model.yzCode))
            {
                result.Set(false, 1000, "请输入验证码！");
                return result.Set(model.lang);
            }

            // All four forget-password actions check against the one session key "userforgetcode".
            if (string.IsNullOrWhiteSpace(SessionHelper.Get("userforgetcode")?.ToString() ?? ""))
            {
                result.Set(false, 1001, "验证码已过期，请刷新！");
                return result.Set(model.lang);
            }

            if (model.yzCode.ToLower() != (SessionHelper.Get("userforgetcode")?.ToString() ?? "").ToLower())
            {
                result.Set(false, 1002, "验证码输入错误！");
                return result.Set(model.lang);
            }

            if (string.IsNullOrWhiteSpace(model.Mobile))
            {
                result.Set(false, 1003, "请输入手机号码！");
                return result.Set(model.lang);
            }

            // Phone validity is judged on CountryCode together with Mobile.
            if (!UserMobileValidateManager.CheckPhone(model.CountryCode, model.Mobile))
            {
                result.Set(false, 1004, "请输入正确的手机号码！");
                return result.Set(model.lang);
            }

            // The code goes to the CountryCode and Mobile pair that passed the check above.
            result = UserMobileValidateManager.SendForgetCode(model.CountryCode, model.Mobile);
            if (result.success)
            {
                result.content = (SmsHelper.SpaceTime * 60);
            }
            return result.Set(model.lang);
        }
        /// <summary>
        /// 手机忘记密码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("api/web/usermobileforgetpass"), Description("忘记密码")]
        public ResultModel MobileForgetPass([FromBody]MemberUsers model)
        {
            // This result is named "ForgetPass", the same name EmailForgetPass uses.
            var result = new ResultModel("ForgetPass");
            //其他验证
            if (string.IsNullOrWhiteSpace(model.yzCode))
            {
                result.Set(false, 1000, "请输入验证码！");
                return result.Set(model.lang);
            }

            if (string.IsNullOrWhiteSpace(SessionHelper.Get("userforgetcode")?.ToString() ?? ""))
            {
                result.Set(false, 1001, "验证码已过期，请刷新！");
                return result.Set(model.lang);
            }

            if (model.yzCode.ToLower() != (SessionHelper.Get("userforgetcode")?.ToString() ?? "").ToLower())
            {
                result.Set(false, 1002, "验证码输入错误！");
                return result.Set(model.lang);
            }

            // A blank Mobile gives 1003 before the phone format is checked.
            if (string.IsNullOrWhiteSpace(model.Mobile))
            {
                result.Set(false, 1003, "请输入手机号码");
                return result.Set(model.lang);
            }

            // Only a valid phone reaches MobileForget. Otherwise 1004 is returned, with null as
            // the fourth Set argument.
            if (UserMobileValidateManager.CheckPhone(model.CountryCode, model.Mobile))
            {
                result = MemberUsersManager.MobileForget(model);
            }
            else
            {
                result.Set(false, 1004, "请输入正确的手机号码", null);
                return result.Set(model.lang);
            }
            if (result.success)
            {
                // A successful reset sends the client to LoginUrl.
                result.content = new { url = UserConfigHelper.LoginUrl };
            }
            return result.Set(model.lang);
        }

        /// <summary>
        /// 获取邮箱验证码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("api/web/sendemailforget"), Description("发送找回密码邮箱验证码")]
        public ResultModel SendEmailForget([FromBody]MemberUsers model)
        {
            var result = new ResultModel("SendEmailForget");

            //其他验证
            if (string.IsNullOrWhiteSpace(model.yzCode))
            {
                result.Set(false, 1000, "请输入验证码！");
                return result.Set(model.lang);
            }

            if (string.IsNullOrWhiteSpace(SessionHelper.Get("userforgetcode")?.ToString() ?? ""))
            {
                result.Set(false, 1001, "验证码已过期，请刷新！");
                return result.Set(model.lang);
            }

            if (model.yzCode.ToLower() != (SessionHelper.Get("userforgetcode")?.ToString() ?? "").ToLower())
            {
                result.Set(false, 1002, "验证码输入错误！");
                return result.Set(model.lang);
            }

            // As with the phone flow, a blank Email gives 1003 and a rejected format gives 1004.
            if (string.IsNullOrWhiteSpace(model.Email))
            {
                result.Set(false, 1003, "请输入邮箱地址！");
                return result.Set(model.lang);
            }

            if (!UserEmailValidateManager.CheckEmail(model.Email))
            {
                result.Set(false, 1004, "请输入正确的邮箱地址！");
                return result.Set(model.lang);
            }

            // The forget-password code is sent to the validated Email.
            result = UserEmailValidateManager.SendForgetCode(model.Email);
            if (result.success)
            {
                result.content = (SmsHelper.SpaceTime * 60);
            }
            return result.Set(model.lang);
        }
        /// <summary>
        /// 邮箱忘记密码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("api/web/useremailforgetpass"), Description("忘记密码")]
        public ResultModel EmailForgetPass([FromBody]MemberUsers model)
        {
            var result = new ResultModel("ForgetPass");
            //其他验证
            if (string.IsNullOrWhiteSpace(model.yzCode))
            {
                result.Set(false, 1000, "请输入验证码！");
                return result.Set(model.lang);
            }

            if (string.IsNullOrWhiteSpace(SessionHelper.Get("userforgetcode")?.ToString() ?? ""))
            {
                result.Set(false, 1001, "验证码已过期，请刷新！");
                return result.Set(model.lang);
            }

            if (model.yzCode.ToLower() != (SessionHelper.Get("userforgetcode")?.ToString() ?? "").ToLower())
            {
                result.Set(false, 1002, "验证码输入错误！");
                return result.Set(model.lang);
            }

            if (string.IsNullOrWhiteSpace(model.Email))
            {
                result.Set(false, 1003, "请输入邮箱地址");
                return result.Set(model.lang);
            }
            // Only an Email that CheckEmail accepts reaches EmailForget; any other gives 1004.
            if (UserEmailValidateManager.CheckEmail(model.Email))
            {
                result = MemberUsersManager.EmailForget(model);
            }
            else
            {
                result.Set(false, 1004, "请输入正确的邮箱地址");
                return result.Set(model.lang);
            }

            if (result.success)
            {
                // A successful reset sends the client to LoginUrl.
                result.content = new { url = UserConfigHelper.LoginUrl };
            }
            return result.Set(model.lang);
        }
        #endregion
    }
}
