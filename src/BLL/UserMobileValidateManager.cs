/*
 * Issues, throttles, sends and checks SMS verification codes for a mobile number, and wraps the
 * data-layer calls for the code records. A send first runs input, account and rate-limit checks,
 * inserts a record with a fresh 4-digit code that expires five minutes later, and only then asks
 * SmsHelper to deliver it. It also writes the provider's outcome back into the record. A check
 * always loads the newest record for the number and compares the code. Wrong tries are counted in
 * CheckTimes, and a correct try sets Status so the record cannot pass again. The throttles count
 * only records whose ResultStatus is true, so sends the provider rejected never use up a limit.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;

namespace Lanravia.BLL
{
    /// <summary>
    /// Stateless static manager: every member is static and works only through the data services,
    /// SmsHelper and the clock, so calls need no set-up order beyond a record existing before it
    /// can be checked.
    /// </summary>
    public class UserMobileValidateManager
    {
        /// <summary>
        /// Tags every ResultModel this class builds and forms the cache key prefix that RemoveCache
        /// clears.
        /// </summary>
        private static string Command = "UserMobileValidate";

        /// <summary>
        /// Maps the enum text of each UserValidateType to a display label, e.g. for a send-type
        /// filter list; the keys come from the enum's ToString, so renaming an enum member changes
        /// the key.
        /// </summary>
        public static Dictionary<string, string> GetSendType()
        {
            return new Dictionary<string, string>
            {
                {UserValidateType.忘记密码.ToString(), "忘记密码" },
                {UserValidateType.注册.ToString(), "注册帐号" }
            };
        }

        /// <summary>
        /// Keys are bool.ToString() output, so they are "True" and "False"; a caller matching on
        /// lower-case text will find nothing.
        /// </summary>
        public static Dictionary<string, string> GetStatus()
        {
            return new Dictionary<string, string>
            {
                {true.ToString(), "成功" },
                {false.ToString(), "失败/无" }
            };
        }

        /// <summary>
        /// Passes the prefix "UserMobileValidate_" to CacheHelper.RemoveStart, which covers every
        /// cache entry keyed under this class's Command.
        /// </summary>
        public static void RemoveCache()
        {
            CacheHelper.RemoveStart(Command + "_");
        }

        /// <summary>
        /// 复制发送记录（不含验证码）
        /// </summary>
        private static UserMobileValidate WithoutVerifyCode(UserMobileValidate model)
        {
            // The send methods return this copy, so the code never travels back to the caller
            // while the stored record keeps it; every other field is copied as is.
            return new UserMobileValidate
            {
                ID = model.ID,
                UserID = model.UserID,
                UserName = model.UserName,
                SendType = model.SendType,
                CountryCode = model.CountryCode,
                Mobile = model.Mobile,
                VerifyCode = string.Empty,
                AddTime = model.AddTime,
                AddIp = model.AddIp,
                Status = model.Status,
                LastTime = model.LastTime,
                LastIp = model.LastIp,
                Result = model.Result,
                ResultStatus = model.ResultStatus,
                CheckTimes = model.CheckTimes,
                ExpiredTime = model.ExpiredTime
            };
        }

        /// <summary>
        /// 判断手机号码是否正确
        /// </summary>
        public static bool CheckPhone(string countryCode, string mobile)
        {
            // Only country code "86" can pass; any other code, or a null one, returns false before
            // the regex runs, so all other numbers are rejected with 1001 by the send methods.
            return countryCode == "86" && RegexHelper.Validate(mobile, RegexEnum.MobilePhone, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 获取随机验证码
        /// </summary>
        /// <param name="length">随机码长度</param>
        public static string GetRandCode(int length)
        {
            // Computes the range [10^(length-1), 10^length) so the result always has exactly
            // length digits; for length 4, min is 1000 and max is 10000.
            var min = Convert.ToInt32(Math.Pow(10, (length - 1)));
            var max = Convert.ToInt32(Math.Pow(10, length));
            // Draws 4 random bytes from the cryptographic generator; the using block disposes the
            // provider after one draw.
            using (var rng = new RNGCryptoServiceProvider())
            {
                var bytes = new byte[4];
                rng.GetBytes(bytes);
                // For length 4 the range is 9000, so the random uint modulo 9000 lies in 0..8999
                // and min plus that lies in 1000..9999. For length 0, Convert.ToInt32 rounds 0.1
                // to 0, the range is 1 and "0" comes back. A negative length gives range 0 and the
                // guard also yields "0". Length 10 or more makes Math.Pow exceed int, so
                // Convert.ToInt32 throws OverflowException.
                var range = (long)max - min;
                var value = range > 0 ? (long)(BitConverter.ToUInt32(bytes, 0) % (ulong)range) : 0;
                return (min + value).ToString();
            }
        }

        /// <summary>
        /// 获取注册明文验证码
        /// </summary>
        /// <param name="countryCode">国家代码</param>
        /// <param name="mobile">手机号码</param>
        public static ResultModel SendRegisteCode(string countryCode, string mobile)
        {
            // Checks run in order and the first failing one sets the result, so each call reports
            // a single error code.
            var result = new ResultModel(Command);
            if (string.IsNullOrWhiteSpace(mobile))
                result.Set(false, 1000, "请输入手机号码！");
            else if (!CheckPhone(countryCode, mobile))
                result.Set(false, 1001, "请输入正确格式的手机号码！");
            else if (MemberUsersManager.GetModelbyMobile(countryCode, mobile) != null)
                result.Set(false, 1002, "该手机号码已被绑定使用！");
            else
            {
                // Looks up the newest registration record for this exact country code and number,
                // used only for the resend spacing check.
                var model = GetModelbyId(UserValidateType.注册, countryCode, mobile);
                // Throttles in a fixed order: spacing since the last record of this type (any
                // outcome), then successful sends from this IP in the last 1 and 30 days, then
                // successful sends to this number in the last 1 and 30 days. Any limit set to 0 or
                // less is skipped. For example, with IPLimitDayCount 5 and five successful sends
                // from the same IP in the past 24 hours, the call stops with 1501.
                if (model != null && SmsHelper.SpaceTime > 0 && model.AddTime.AddMinutes(SmsHelper.SpaceTime) > TimeHelper.Now)
                    result.Set(false, 1500, string.Format("{0}分钟内仅限发送一次！", SmsHelper.SpaceTime));
                else if (SmsHelper.IPLimitDayCount > 0 && GetIpCount(IPUrlHelper.GetIP(), TimeHelper.Now.AddDays(-1), TimeHelper.Now) >= SmsHelper.IPLimitDayCount)
                    result.Set(false, 1501, string.Format("每IP地址每日仅限发送{0}次！", SmsHelper.IPLimitDayCount));
                else if (SmsHelper.IPLimitMonthCount > 0 && GetIpCount(IPUrlHelper.GetIP(), TimeHelper.Now.AddDays(-30), TimeHelper.Now) >= SmsHelper.IPLimitMonthCount)
                    result.Set(false, 1502, string.Format("每IP地址30日内仅限发送{0}次！", SmsHelper.IPLimitMonthCount));
                else if (SmsHelper.LimitDayCount > 0 && GetCountBy(mobile, TimeHelper.Now.AddDays(-1), TimeHelper.Now) >= SmsHelper.LimitDayCount)
                    result.Set(false, 1503, string.Format("每个手机号码每日仅限发送{0}次！", SmsHelper.LimitDayCount));
                else if (SmsHelper.LimitMonthCount > 0 && GetCountBy(mobile, TimeHelper.Now.AddDays(-30), TimeHelper.Now) >= SmsHelper.LimitMonthCount)
                    result.Set(false, 1504, string.Format("每个手机号码30日内仅限发送{0}次！", SmsHelper.LimitMonthCount));
                else
                {
                    // A registration record has no owner yet, so UserID is 0 and UserName is
                    // empty; ExpiredTime fixes a five-minute window from creation.
                    model = new UserMobileValidate
                    {
                        UserID = 0,
                        UserName = "",
                        SendType = UserValidateType.注册,
                        CountryCode = countryCode,
                        Mobile = mobile,
                        VerifyCode = GetRandCode(4),
                        AddTime = TimeHelper.Now,
                        AddIp = IPUrlHelper.GetIP(),
                        Status = false,
                        LastTime = TimeHelper.Now,
                        LastIp = IPUrlHelper.GetIP(),
                        Result = "",
                        ResultStatus = false,
                        CheckTimes = 0,
                        ExpiredTime = TimeHelper.Now.AddMinutes(5)
                    };
                    // The record is stored before any SMS goes out; an ID of 0 or less is taken as
                    // a failed insert. Because the row already exists, the spacing check blocks
                    // another send even if the SMS switch is off or the provider fails.
                    model.ID = UserMobileValidateServices.Insert(model);
                    if (model.ID > 0)
                    {
                        // When SmsHelper.Status is off, the caller gets 1010 and the stored record
                        // keeps ResultStatus false, so it never counts toward the IP or number
                        // limits.
                        if (SmsHelper.Status)
                        {
                            // Uses the registration template and fills its Mobile and Code
                            // parameters; send.Key carries success and send.Value the provider's
                            // message.
                            var send = SmsHelper.Send(SmsHelper.regTemplateCode, model.Mobile, new Dictionary<string, string>
                            {
                                {"Mobile", model.Mobile},
                                {"Code", model.VerifyCode}
                            });
                            // Writes the provider outcome back so the count methods, which filter
                            // on ResultStatus, see this send only when it succeeded; the result
                            // returned to the caller depends only on send.Key.
                            model.ResultStatus = send.Key;
                            model.Result = send.Value;
                            UserMobileValidateServices.Update(model);
                            // On failure the caller gets code 0 with the provider's own message
                            // text.
                            if (send.Key)
                                result.Set(true, 1006, "短信验证码发送成功！", WithoutVerifyCode(model));
                            else
                                result.Set(false, 0, send.Value);
                        }
                        else
                            result.Set(false, 1010, "短信功能暂时关闭，我们正在努力更新！");
                    }
                    else
                        result.Set(false, 1005, "操作失败！");
                }
            }

            return result;
        }

        /// <summary>
        /// 验证注册短信验证码
        /// </summary>
        /// <param name="countryCode">国家代码</param>
        /// <param name="mobile">手机号码</param>
        /// <param name="verifyCode">验证码</param>
        public static ResultModel CheckRegisteCode(string countryCode, string mobile, string verifyCode)
        {
            // Empty or whitespace input is rejected before any lookup; countryCode itself is not
            // validated here and only narrows the lookup.
            var result = new ResultModel(Command);
            if (string.IsNullOrWhiteSpace(mobile))
                result.Set(false, 2000, "请输入手机号码！");
            else if (string.IsNullOrWhiteSpace(verifyCode))
                result.Set(false, 2001, "请输入短信验证码！");
            else
            {
                // Only the newest registration record is compared, so an earlier code stops
                // working once a newer one is sent. A record whose Status is already true is
                // reported as expired, which makes each code single-use. CheckTimes above 5 blocks
                // further tries, so at most six comparisons reach the code. An expiry exactly
                // equal to the current time still passes.
                var model = GetModelbyId(UserValidateType.注册, countryCode, mobile);
                //获取验证码
                if (model == null)
                    result.Set(false, 2002, "请先获取短信验证码！");
                else if (model.Status || model.ExpiredTime < TimeHelper.Now)
                    result.Set(false, 2003, "短信验证码已过期，请重新获取！");
                else if (!model.Status && model.CheckTimes > 5)
                    result.Set(false, 2004, "短信验证码已超过验证次数！");
                else if (!model.VerifyCode.Equals(verifyCode))
                {
                    // A wrong code raises CheckTimes and records the time and IP of the try;
                    // starting from 0, the sixth wrong try sets it to 6, and every later call then
                    // stops with 2004 even with the right code.
                    if (!model.Status)
                    {
                        model.CheckTimes = model.CheckTimes + 1;
                        model.LastTime = TimeHelper.Now;
                        model.LastIp = IPUrlHelper.GetIP();
                        UserMobileValidateServices.Update(model);
                    }
                    result.Set(false, 2005, "短信验证码输入错误！");
                }
                else if (model.Status)
                    result.Set(true, 2006, "手机验证码验证成功！", model);
                else
                {
                    // Marks the record used and counts this try. Success is reported only if the
                    // update is stored, since the stored Status is what blocks reuse of the same
                    // code; the full record, code included, is returned.
                    model.Status = true;
                    model.CheckTimes = model.CheckTimes + 1;
                    model.LastTime = TimeHelper.Now;
                    model.LastIp = IPUrlHelper.GetIP();
                    if (UserMobileValidateServices.Update(model))
                        result.Set(true, 2006, "手机验证码验证成功！", model);
                    else
                        result.Set(false, 2007, "手机验证码验证失败！");
                }
            }

            return result;
        }

        /// <summary>
        /// 获取忘记密码明文验证码
        /// </summary>
        /// <param name="countryCode">国家代码</param>
        /// <param name="mobile">手机号码</param>
        public static ResultModel SendForgetCode(string countryCode, string mobile)
        {
            // Uses the same input codes 1000 and 1001 and the same throttle codes as the
            // registration send, so callers can treat both alike.
            var result = new ResultModel(Command);
            if (string.IsNullOrWhiteSpace(mobile))
                result.Set(false, 1000, "请输入手机号码！");
            else if (!CheckPhone(countryCode, mobile))
                result.Set(false, 1001, "请输入正确格式的手机号码！");
            else
            {
                // The number must belong to an existing account whose Status is true; an unknown
                // number gives 3000 and a disabled account gives 3001.
                var userInfo = MemberUsersManager.GetModelbyMobile(countryCode, mobile);
                if (userInfo == null)
                    result.Set(false, 3000, "该手机号码尚未注册帐号！");
                else if (!userInfo.Status)
                    result.Set(false, 3001, "该帐号已被封禁，暂不能进行该操作！");
                else
                {
                    // Spacing is measured against the newest record of this send type only, so a
                    // registration send to the same number does not delay a password-reset send.
                    // The IP and number counts below cover every send type.
                    var model = GetModelbyId(UserValidateType.忘记密码, countryCode, mobile);
                    // Same throttle order and codes as SendRegisteCode; each limit at 0 or less is
                    // skipped.
                    if (model != null && SmsHelper.SpaceTime > 0 && model.AddTime.AddMinutes(SmsHelper.SpaceTime) > TimeHelper.Now)
                        result.Set(false, 1500, string.Format("{0}分钟内仅限发送一次！", SmsHelper.SpaceTime));
                    else if (SmsHelper.IPLimitDayCount > 0 && GetIpCount(IPUrlHelper.GetIP(), TimeHelper.Now.AddDays(-1), TimeHelper.Now) >= SmsHelper.IPLimitDayCount)
                        result.Set(false, 1501, string.Format("每IP地址每日仅限发送{0}次！", SmsHelper.IPLimitDayCount));
                    else if (SmsHelper.IPLimitMonthCount > 0 && GetIpCount(IPUrlHelper.GetIP(), TimeHelper.Now.AddDays(-30), TimeHelper.Now) >= SmsHelper.IPLimitMonthCount)
                        result.Set(false, 1502, string.Format("每IP地址30日内仅限发送{0}次！", SmsHelper.IPLimitMonthCount));
                    else if (SmsHelper.LimitDayCount > 0 && GetCountBy(mobile, TimeHelper.Now.AddDays(-1), TimeHelper.Now) >= SmsHelper.LimitDayCount)
                        result.Set(false, 1503, string.Format("每个手机号码每日仅限发送{0}次！", SmsHelper.LimitDayCount));
                    else if (SmsHelper.LimitMonthCount > 0 && GetCountBy(mobile, TimeHelper.Now.AddDays(-30), TimeHelper.Now) >= SmsHelper.LimitMonthCount)
                        result.Set(false, 1504, string.Format("每个手机号码30日内仅限发送{0}次！", SmsHelper.LimitMonthCount));
                    else
                    {
                        // Unlike registration, the record is tied to the found account through
                        // UserID and UserName, which lets GetUserCount count it.
                        model = new UserMobileValidate
                        {
                            UserID = userInfo.ID,
                            UserName = userInfo.UserName,
                            SendType = UserValidateType.忘记密码,
                            CountryCode = countryCode,
                            Mobile = mobile,
                            VerifyCode = GetRandCode(4),
                            AddTime = TimeHelper.Now,
                            AddIp = IPUrlHelper.GetIP(),
                            Status = false,
                            LastTime = TimeHelper.Now,
                            LastIp = IPUrlHelper.GetIP(),
                            Result = "",
                            ResultStatus = false,
                            CheckTimes = 0,
                            ExpiredTime = TimeHelper.Now.AddMinutes(5)
                        };
                        // Inserted before sending, as in the registration flow, so a failed or
                        // disabled send still starts the spacing window.
                        model.ID = UserMobileValidateServices.Insert(model);
                        if (model.ID > 0)
                        {
                            if (SmsHelper.Status)
                            {
                                // Uses the password-reset template with the same Mobile and Code
                                // parameters as registration.
                                var send = SmsHelper.Send(SmsHelper.forgetTemplateCode, model.Mobile, new Dictionary<string, string>
                                {
                                    {"Mobile", model.Mobile},
                                    {"Code", model.VerifyCode}
                                });
                                // Stores the provider outcome so only delivered codes count toward
                                // the limits; the caller's result follows send.Key.
                                model.ResultStatus = send.Key;
                                model.Result = send.Value;
                                UserMobileValidateServices.Update(model);
                                if (send.Key)
                                    result.Set(true, 1006, "短信验证码发送成功！", WithoutVerifyCode(model));
                                else
                                    result.Set(false, 0, send.Value);
                            }
                            else
                                result.Set(false, 1010, "短信功能暂时关闭，我们正在努力更新！");
                        }
                        else
                            result.Set(false, 1005, "操作失败！");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 验证忘记密码短信验证码
        /// </summary>
        /// <param name="countryCode">国家代码</param>
        /// <param name="mobile">手机号码</param>
        /// <param name="verifyCode">验证码</param>
        public static ResultModel CheckFogetCode(string countryCode, string mobile, string verifyCode)
        {
            // Follows the same steps and result codes as CheckRegisteCode, but reads the newest
            // record of the password-reset type.
            var result = new ResultModel(Command);
            if (string.IsNullOrWhiteSpace(mobile))
                result.Set(false, 2000, "请输入手机号码！");
            else if (string.IsNullOrWhiteSpace(verifyCode))
                result.Set(false, 2001, "请输入短信验证码！");
            else
            {
                // A registration code sent to the same number cannot pass here, because the lookup
                // filters on send type.
                var model = GetModelbyId(UserValidateType.忘记密码, countryCode, mobile);
                //获取验证码
                if (model == null)
                    result.Set(false, 2002, "请先获取短信验证码！");
                else if (model.Status || model.ExpiredTime < TimeHelper.Now)
                    result.Set(false, 2003, "短信验证码已过期，请重新获取！");
                else if (!model.Status && model.CheckTimes > 5)
                    result.Set(false, 2004, "短信验证码已超过验证次数！");
                else if (!model.VerifyCode.Equals(verifyCode))
                {
                    // Each wrong code is counted, so the same six-try limit applies as for
                    // registration codes.
                    if (!model.Status)
                    {
                        model.CheckTimes = model.CheckTimes + 1;
                        model.LastTime = TimeHelper.Now;
                        model.LastIp = IPUrlHelper.GetIP();
                        UserMobileValidateServices.Update(model);
                    }
                    result.Set(false, 2005, "短信验证码输入错误！");
                }
                else if (model.Status)
                    result.Set(true, 2006, "手机验证码验证成功！", model);
                else
                {
                    // Setting Status and storing it makes this code single-use; if the update
                    // fails, 2007 is returned and the code may be tried again.
                    model.Status = true;
                    model.CheckTimes = model.CheckTimes + 1;
                    model.LastTime = TimeHelper.Now;
                    model.LastIp = IPUrlHelper.GetIP();
                    if (UserMobileValidateServices.Update(model))
                        result.Set(true, 2006, "手机验证码验证成功！", model);
                    else
                        result.Set(false, 2007, "手机验证码验证失败！");
                }
            }

            return result;
        }

        /// <summary>
        /// 验证短信验证码
        /// </summary>
        /// <param name="countryCode">国家码</param>
        /// <param name="mobile">手机号</param>
        /// <param name="verifyCode">验证码</param>
        public static ResultModel CheckCode(string countryCode, string mobile, string verifyCode)
        {
            // Same flow as the typed checks, but it matches whichever record for the number is
            // newest, whatever its send type.
            var result = new ResultModel(Command);
            if (string.IsNullOrWhiteSpace(mobile))
                result.Set(false, 2000, "请输入手机号码！");
            else if (string.IsNullOrWhiteSpace(verifyCode))
                result.Set(false, 2001, "请输入短信验证码！");
            else
            {
                // If a password-reset code was sent after a registration code, only the reset code
                // can pass here, because only the newest record is compared.
                var model = GetModelbyId(countryCode, mobile);
                //获取验证码
                if (model == null)
                    result.Set(false, 2002, "请先获取短信验证码！");
                else if (model.Status || model.ExpiredTime < TimeHelper.Now)
                    result.Set(false, 2003, "短信验证码已过期，请重新获取！");
                else if (!model.Status && model.CheckTimes > 5)
                    result.Set(false, 2004, "短信验证码已超过验证次数！");
                else if (!model.VerifyCode.Equals(verifyCode))
                {
                    // Wrong tries raise CheckTimes on that newest record, so they share one
                    // six-try limit whatever type it has.
                    if (!model.Status)
                    {
                        model.CheckTimes = model.CheckTimes + 1;
                        model.LastTime = TimeHelper.Now;
                        model.LastIp = IPUrlHelper.GetIP();
                        UserMobileValidateServices.Update(model);
                    }
                    result.Set(false, 2005, "短信验证码输入错误！");
                }
                else if (model.Status)
                    result.Set(true, 2006, "短信验证码验证成功！", model);
                else
                {
                    // Success needs the update to be stored, which keeps the single-use rule for
                    // this record.
                    model.Status = true;
                    model.CheckTimes = model.CheckTimes + 1;
                    model.LastTime = TimeHelper.Now;
                    model.LastIp = IPUrlHelper.GetIP();
                    if (UserMobileValidateServices.Update(model))
                        result.Set(true, 2006, "短信验证码验证成功！", model);
                    else
                        result.Set(false, 2007, "短信验证码验证失败！");
                }
            }

            return result;
        }

        /// <summary>
        /// 更新实体信息
        /// </summary>
        /// <param name="model">实体对象</param>
        public static ResultModel Update(UserMobileValidate model)
        {
            var result = new ResultModel(Command);
            // A null model gives a failure result before the data layer is called; the stored row
            // is replaced with the given values as passed, code fields included.
            if (model == null)
                result.Set(false, 0, "获取信息失败！");
            else if (UserMobileValidateServices.Update(model))
                result.Set(true, 0, "操作成功！", model);
            else
                result.Set(false, 0, "操作失败！");

            return result;
        }

        /// <summary>
        /// 根据Id删除单条信息
        /// </summary>
        /// <param name="id">Id</param>
        public static ResultModel DeletebyId(long id)
        {
            var result = new ResultModel(Command);
            // The outcome follows the bool from the data service; a missing ID is reported as a
            // plain failure with code 0.
            if (UserMobileValidateServices.DeletebyId(id))
                result.Set(true, 0, "操作成功！");
            else
                result.Set(false, 0, "操作失败！");

            return result;
        }

        /// <summary>
        /// 删除列表信息
        /// </summary>
        /// <param name="idlist">Id列表</param>
        public static ResultModel DeleteList(IList<long> idlist)
        {
            var result = new ResultModel(Command);
            // A null or empty list is rejected before the data layer is called.
            if (idlist == null || idlist.Count == 0)
                result.Set(false, 0, "请选择要删除的信息！");
            else if (UserMobileValidateServices.DeleteList(idlist))
                result.Set(true, 0, "操作成功！");
            else
                result.Set(false, 0, "操作失败！");

            return result;
        }

        /// <summary>
        /// 根据ID获取实体信息
        /// </summary>
        public static UserMobileValidate GetModelbyId(long ID)
        {
            // Reads straight from the data service without using the cache prefix that RemoveCache
            // clears.
            return UserMobileValidateServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 根据类型和手机号码获取最新实体信息
        /// </summary>
        public static UserMobileValidate GetModelbyId(UserValidateType validateType, string countryCode, string mobile)
        {
            // A blank number returns null at once, which the check methods turn into 2002.
            if (string.IsNullOrWhiteSpace(mobile))
                return null;

            // Asks for one row sorted by AddTime descending, so list[0] is the newest record that
            // matches the type, country code and number exactly.
            var list = GetAllList(1, li => li.SendType == validateType && li.CountryCode == countryCode && li.Mobile == mobile, m => m.AddTime, true);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据手机号码获取最新实体信息
        /// </summary>
        public static UserMobileValidate GetModelbyId(string countryCode, string mobile)
        {
            if (string.IsNullOrWhiteSpace(mobile))
                return null;

            // The same newest-first lookup, but without the send-type filter, so it can return a
            // record of any type.
            var list = GetAllList(1, li => li.CountryCode == countryCode && li.Mobile == mobile, m => m.AddTime, true);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取列表信息
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="doCount">总记录数</param>
        /// <param name="linqOrder">排序</param>
        /// <param name="linqWhere">查询条件</param>
        /// <param name="isDesc">是否倒序</param>
        public static IList<UserMobileValidate> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<UserMobileValidate, object>> linqOrder = null, bool isDesc = false, Expression<Func<UserMobileValidate, bool>> linqWhere = null)
        {
            // Paged query passed straight to the generic data service; doCount receives the total
            // match count from there.
            return MySystemDataServiceBase<UserMobileValidate>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        /// <summary>
        /// 根据条件查询获取列表信息
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="doCount">总记录数</param>
        /// <param name="linqOrder">排序</param>
        /// <param name="linqWhere">查询条件</param>
        public static IList<UserMobileValidate> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<UserMobileValidate, object>>, bool> linqOrder, Expression<Func<UserMobileValidate, bool>> linqWhere = null)
        {
            // Paged query whose order is given as several expressions, each paired with a bool,
            // passed through unchanged.
            return MySystemDataServiceBase<UserMobileValidate>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 获取列表数据
        /// </summary>
        /// <param name="count">显示数量 0：全部信息</param>
        /// <param name="linqWhere">查询条件</param>
        /// <param name="linqOrder">排序</param>
        /// <param name="isDesc">是否倒序</param>
        public static IList<UserMobileValidate> GetAllList(int count = 0, Expression<Func<UserMobileValidate, bool>> linqWhere = null, Expression<Func<UserMobileValidate, object>> linqOrder = null, bool isDesc = false)
        {
            // Unpaged query passed straight through; the newest-record lookups above use it with a
            // count of 1.
            return MySystemDataServiceBase<UserMobileValidate>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 根据条件查询获取列表信息
        /// </summary>
        /// <param name="count">显示数量 0：全部信息</param>
        /// <param name="linqWhere">查询条件</param>
        /// <param name="linqOrder">排序</param>
        public static IList<UserMobileValidate> GetAllList(int count, Expression<Func<UserMobileValidate, bool>> linqWhere, Dictionary<Expression<Func<UserMobileValidate, object>>, bool> linqOrder)
        {
            // Unpaged query with several order expressions, each paired with a bool, passed
            // through unchanged.
            return MySystemDataServiceBase<UserMobileValidate>.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 获取列表记录数
        /// </summary>
        /// <param name="linqWhere">查询条件</param>
        public static long GetCount(Expression<Func<UserMobileValidate, bool>> linqWhere = null)
        {
            // With no filter, every record is counted; the three count helpers below each pass one
            // filter.
            return MySystemDataServiceBase<UserMobileValidate>.GetCount(linqWhere);
        }

        /// <summary>
        /// 指定IP地址使用次数
        /// </summary>
        /// <param name="ip">IP地址</param>
        /// <param name="starTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        public static long GetIpCount(string ip, DateTime startTime, DateTime endTime)
        {
            // Counts only records whose send succeeded (ResultStatus true) from this IP, in the
            // half-open window [startTime, endTime); the send methods use it for windows of 1 and
            // 30 days ending now.
            return GetCount(model => model.ResultStatus && model.AddIp == ip && model.AddTime >= startTime && model.AddTime < endTime);
        }

        /// <summary>
        /// 指定用户Id使用次数
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="starTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        public static long GetUserCount(long userId, DateTime startTime, DateTime endTime)
        {
            // Same success-only, half-open window as GetIpCount, keyed by UserID; registration
            // records all carry UserID 0, so they count together under 0.
            return GetCount(model => model.ResultStatus && model.UserID == userId && model.AddTime >= startTime && model.AddTime < endTime);
        }

        /// <summary>
        /// 指定条件使用次数
        /// </summary>
        /// <param name="mobile">手机号码</param>
        /// <param name="starTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        public static long GetCountBy(string mobile, DateTime startTime, DateTime endTime)
        {
            // Matches on the number alone, without country code or send type, so registration and
            // password-reset sends to one number share the daily and 30-day limits.
            return GetCount(model => model.ResultStatus && model.Mobile == mobile && model.AddTime >= startTime && model.AddTime < endTime);
        }
    }
}
