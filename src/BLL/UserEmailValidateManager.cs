/*
 * Sends and checks four-digit email verification codes for registration, password reset and a
 * two-step email change, keeping each code as a UserEmailValidate row. Each Send method checks the
 * input and the account, applies a resend cooldown and IP and per-address quotas computed from
 * stored rows, inserts a new row that expires after 5 minutes, mails the code through EmailHelper
 * and writes the delivery outcome back to that row. Each Check method loads the newest row
 * matching type and address (and user, where given), rejects used, expired or over-tried rows,
 * counts wrong guesses and marks the row used on a match. A code can only be checked after its
 * Send call has stored a row. Every public operation reports through a ResultModel carrying a
 * success flag, a numeric code and a message.
 */
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Lanravia.BLL
{
    /// <summary>
    /// Stateless static manager: the only field is the Command name, used to tag every ResultModel
    /// and as the cache key prefix in RemoveCache.
    /// </summary>
    public class UserEmailValidateManager
    {
        /// <summary>
        /// 用户操作
        /// </summary>
        private static string Command = "UserEmailValidate";

        /// <summary>
        /// 发送用户修改邮箱到Step1验证
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        public static ResultModel SendEditEmailStep1Code(long userId, string email)
        {
            // Every exit path jumps to the _end label and returns this one result, so each failing
            // check sets the result and leaves at once. Checks run in order, and the first failure
            // decides the code the caller sees.
            ResultModel result = new ResultModel(Command);
            if (string.IsNullOrWhiteSpace(email))
            {
                result.Set(false, 9000, "请输入当前邮箱地址！");
                goto _end;
            }

            // CheckEmail applies the address regex and also caps the length at 100 characters, so
            // an over-long address fails here with 9001.
            if (!CheckEmail(email))
            {
                result.Set(false, 9001, "请输入正确格式的当前邮箱地址！");
                goto _end;
            }

            // The account is found by the address the caller typed. It must be active and must
            // belong to userId, so a caller cannot request a code for an address held by another
            // account.
            var memberModel = MemberUsersManager.GetModelbyEmail(email);
            if (memberModel == null || !memberModel.Status || memberModel.ID != userId)
            {
                result.Set(false, 9002, "该帐号状态异常或输入的不是您的当前邮箱，暂不能进行该操作！");
                goto _end;
            }

            //当前邮箱验证
            UserEmailValidate emailModel = GetModelbyId(userId, UserValidateType.修改邮箱Step1, email);
            // Resend cooldown based on the newest row for this user, type and address, whether or
            // not its mail was delivered. Example: SpaceTime 2 and AddTime 10:00 give 10:02, which
            // is later than a current time of 10:01, so the request is refused with 1500. A
            // SpaceTime of zero or less turns the cooldown off.
            if (emailModel != null && EmailHelper.Option.SpaceTime > 0)
            {
                if (emailModel.AddTime.AddMinutes(EmailHelper.Option.SpaceTime) > TimeHelper.Now)
                {
                    result.Set(false, 1500, string.Format("{0}分钟内仅限发送一次！", EmailHelper.Option.SpaceTime));
                    goto _end;
                }
            }
            // Rolling 24-hour window ending now, not a calendar day. GetIpCount filters only on
            // IP, so delivered codes of every send type count against this limit. With a limit of
            // 10 and 10 delivered rows from this IP in the window, the request is refused.
            if (EmailHelper.Option.IPLimitDayCount > 0)
            {
                if (GetIpCount(IPUrlHelper.GetIP(), TimeHelper.Now.AddDays(-1), TimeHelper.Now) >= EmailHelper.Option.IPLimitDayCount)
                {
                    result.Set(false, 1501, string.Format("每IP地址每日仅限发送{0}次！", EmailHelper.Option.IPLimitDayCount));
                    goto _end;
                }
            }
            // Same check over a rolling 30-day window. A limit of zero or less skips the check.
            if (EmailHelper.Option.IPLimitMonthCount > 0)
            {
                if (GetIpCount(IPUrlHelper.GetIP(), TimeHelper.Now.AddDays(-30), TimeHelper.Now) >= EmailHelper.Option.IPLimitMonthCount)
                {
                    result.Set(false, 1502, string.Format("每IP地址30日内仅限发送{0}次！", EmailHelper.Option.IPLimitMonthCount));
                    goto _end;
                }
            }
            // Per-address quota. GetCountBy matches only the address, so registration, reset and
            // edit-email sends to one address share the same count.
            if (EmailHelper.Option.LimitDayCount > 0)
            {
                if (GetCountBy(email, TimeHelper.Now.AddDays(-1), TimeHelper.Now) >= EmailHelper.Option.LimitDayCount)
                {
                    result.Set(false, 1503, string.Format("每个邮箱地址每日仅限发送{0}次！", EmailHelper.Option.LimitDayCount));
                    goto _end;
                }
            }
            // Rolling 30-day per-address quota. It only counts rows whose ResultStatus is true, as
            // in the daily check.
            if (EmailHelper.Option.LimitMonthCount > 0)
            {
                if (GetCountBy(email, TimeHelper.Now.AddDays(-30), TimeHelper.Now) >= EmailHelper.Option.LimitMonthCount)
                {
                    result.Set(false, 1504, string.Format("每个邮箱地址30日内仅限发送{0}次！", EmailHelper.Option.LimitMonthCount));
                    goto _end;
                }
            }

            //默认为当前邮箱验证
            emailModel = new UserEmailValidate()
            {
                UserID = memberModel.ID,
                UserName = memberModel.UserName,
                SendType = UserValidateType.修改邮箱Step1,
                Email = email,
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
            // The row is stored before any mail goes out, so it counts toward the next cooldown
            // even if sending fails or mail is switched off. Insert returns the new ID, and only a
            // positive ID is treated as stored.
            emailModel.ID = UserEmailValidateServices.Insert(emailModel);
            if (emailModel.ID > 0)
            {
                // When mail is switched off, the inserted row keeps ResultStatus false. It still
                // starts the cooldown but is not counted by the quota queries.
                if (EmailHelper.CheckStatus().Key)
                {
                    // The template gets the address and code through the {Email} and {Code}
                    // placeholders. Both edit-email steps use the same template ID.
                    var sendResult = EmailHelper.Send(EmailHelper.Option.EditEmailTemplateID, emailModel.Email, new Dictionary<string, string>() {
                        {"{Email}", emailModel.Email},
                        {"{Code}", emailModel.VerifyCode }
                    });
                    emailModel.ResultStatus = sendResult.Key;
                    emailModel.Result = sendResult.Value;
                    // The delivery flag and the mailer message are saved onto the row. The Update
                    // return value is not checked, so a failed write does not change the result.
                    UserEmailValidateServices.Update(emailModel);
                    // The caller gets a copy with VerifyCode blanked, so the code reaches the user
                    // only by mail. A failed send returns code 0 with the mailer's own message.
                    if (sendResult.Key) result.Set(true, 9003, "当前邮箱验证码发送成功！", WithoutVerifyCode(emailModel));
                    else result.Set(false, 0, sendResult.Value);
                }
                else result.Set(false, 9004, "邮件功能暂时关闭，我们正在努力更新！");
            }
            else result.Set(false, 9005, "操作失败！");
        _end:
            return result;
        }

        /// <summary>
        /// 验证用户修改邮箱到Step1代码
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="email"></param>
        /// <param name="verifyCode"></param>
        /// <returns></returns>
        public static ResultModel CheckEditEmailStep1Code(long userId, string email, string verifyCode)
        {
            // Checks the code for the current address. On success the row is marked used, so the
            // same code cannot pass again through any Check method here.
            ResultModel result = new ResultModel(Command);
            // Blank means null or whitespace only. The values themselves are not trimmed before
            // use, so surrounding spaces remain part of the lookup and the comparison.
            if (email == null || email.Trim().Length == 0)
            {
                result.Set(false, 9006, "请输入当前邮箱地址！");
                goto _end;
            }
            if (verifyCode == null || verifyCode.Trim().Length == 0)
            {
                result.Set(false, 9007, "请输入当前邮箱验证码！");
                goto _end;
            }

            //直接获取最后一条
            UserEmailValidate emailModel = GetModelbyId(userId, UserValidateType.修改邮箱Step1, email);
            // Only the newest row for this user, type and address is examined. Requesting a new
            // code therefore makes any earlier code unusable, even if it has not yet expired.
            if (emailModel == null)
            {
                result.Set(false, 9008, "请先获取当前邮箱验证码！");
                goto _end;
            }
            // The comparison is strict, so a code is still accepted exactly at ExpiredTime.
            if (emailModel.Status || emailModel.ExpiredTime < TimeHelper.Now)
            {
                result.Set(false, 9009, "当前邮箱验证码已过期，请重新获取！");
                goto _end;
            }
            // CheckTimes counts comparisons already made. Trace: starting at 0, six wrong entries
            // raise it to 6, and the seventh call is refused here before any comparison.
            if (!emailModel.Status && emailModel.CheckTimes > 5)
            {
                result.Set(false, 9010, "当前邮箱验证码已超过验证次数！");
                goto _end;
            }
            // The comparison is exact and case-sensitive, with no trimming. Each wrong guess
            // increases CheckTimes and is saved at once, so the attempt limit holds across calls.
            if (!emailModel.VerifyCode.Equals(verifyCode))
            {
                if (!emailModel.Status)
                {
                    emailModel.CheckTimes += 1;
                    emailModel.LastTime = TimeHelper.Now;
                    emailModel.LastIp = IPUrlHelper.GetIP();
                    UserEmailValidateServices.Update(emailModel);
                }
                result.Set(false, 9011, "当前邮箱验证码输入错误！");
                goto _end;
            }
            if (emailModel.Status)
            {
                result.Set(true, 9012, "当前邮箱验证码验证成功！", emailModel);
                goto _end;
            }
            else
            {
                // A correct code marks the row used and also counts as an attempt. Success is
                // reported only if the update is stored; otherwise 9014 is returned and the row
                // stays unused.
                emailModel.Status = true;
                emailModel.CheckTimes += 1;
                emailModel.LastTime = TimeHelper.Now;
                emailModel.LastIp = IPUrlHelper.GetIP();
                if (UserEmailValidateServices.Update(emailModel)) result.Set(true, 9013, "当前邮箱验证码验证成功！", emailModel);
                else result.Set(false, 9014, "当前邮箱验证码验证失败！");
                goto _end;
            }

            _end:
            return result;
        }

        /// <summary>
        /// 发送用户修改邮箱到Step2验证
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        public static ResultModel SendEditEmailStep2Code(long userId, string email, string oldEmail)
        {
            // The email argument is the new address and oldEmail is the current one. The code is
            // mailed to the new address.
            ResultModel result = new ResultModel(Command);
            if (string.IsNullOrWhiteSpace(email))
            {
                result.Set(false, 9100, "请输入新邮箱地址！");
                goto _end;
            }

            if (!CheckEmail(email))
            {
                result.Set(false, 9101, "请输入正确格式的新邮箱地址！");
                goto _end;
            }

            // A plain, case-sensitive string comparison, so an address differing only in letter
            // case passes this check and goes on to the lookups below.
            if (email == oldEmail)
            {
                result.Set(false, 9102, "新邮箱不能与当前邮箱一样！");
                goto _end;
            }

            // The new address must not belong to any account, active or not.
            var nowMemberModel = MemberUsersManager.GetModelbyEmail(email);
            if (nowMemberModel != null) //邮箱已经注册
            {
                result.Set(false, 9103, "该邮箱地址已经注册帐号！");
                goto _end;
            }

            // Here the account is found by ID, unlike step 1, and its stored address must equal
            // oldEmail exactly.
            var memberModel = MemberUsersManager.GetModelbyId(userId);
            if (memberModel == null || !memberModel.Status || memberModel.Email != oldEmail)
            {
                result.Set(false, 9104, "该帐号状态异常或输入的不是您的邮箱，暂不能进行该操作！");
                goto _end;
            }


            // The cooldown looks at the newest step-2 row for this user and new address, so
            // changing the target address starts a fresh cooldown. The IP and per-address quotas
            // below still apply.
            UserEmailValidate emailModel = GetModelbyId(userId, UserValidateType.修改邮箱Step2, email);
            if (emailModel != null && EmailHelper.Option.SpaceTime > 0)
            {
                if (emailModel.AddTime.AddMinutes(EmailHelper.Option.SpaceTime) > TimeHelper.Now)
                {
                    result.Set(false, 1500, string.Format("{0}分钟内仅限发送一次！", EmailHelper.Option.SpaceTime));
                    goto _end;
                }
            }
            if (EmailHelper.Option.IPLimitDayCount > 0)
            {
                if (GetIpCount(IPUrlHelper.GetIP(), TimeHelper.Now.AddDays(-1), TimeHelper.Now) >= EmailHelper.Option.IPLimitDayCount)
                {
                    result.Set(false, 1501, string.Format("每IP地址每日仅限发送{0}次！", EmailHelper.Option.IPLimitDayCount));
                    goto _end;
                }
            }
            if (EmailHelper.Option.IPLimitMonthCount > 0)
            {
                if (GetIpCount(IPUrlHelper.GetIP(), TimeHelper.Now.AddDays(-30), TimeHelper.Now) >= EmailHelper.Option.IPLimitMonthCount)
                {
                    result.Set(false, 1502, string.Format("每IP地址30日内仅限发送{0}次！", EmailHelper.Option.IPLimitMonthCount));
                    goto _end;
                }
            }
            if (EmailHelper.Option.LimitDayCount > 0)
            {
                if (GetCountBy(email, TimeHelper.Now.AddDays(-1), TimeHelper.Now) >= EmailHelper.Option.LimitDayCount)
                {
                    result.Set(false, 1503, string.Format("每个邮箱地址每日仅限发送{0}次！", EmailHelper.Option.LimitDayCount));
                    goto _end;
                }
            }
            if (EmailHelper.Option.LimitMonthCount > 0)
            {
                if (GetCountBy(email, TimeHelper.Now.AddDays(-30), TimeHelper.Now) >= EmailHelper.Option.LimitMonthCount)
                {
                    result.Set(false, 1504, string.Format("每个邮箱地址30日内仅限发送{0}次！", EmailHelper.Option.LimitMonthCount));
                    goto _end;
                }
            }

            // UserID comes from the argument, and UserName from the account loaded above.
            emailModel = new UserEmailValidate()
            {
                UserID = userId,
                UserName = memberModel.UserName,
                SendType = UserValidateType.修改邮箱Step2,
                Email = email,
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
            emailModel.ID = UserEmailValidateServices.Insert(emailModel);
            if (emailModel.ID > 0)
            {
                if (EmailHelper.CheckStatus().Key)
                {
                    // Sent with the same edit-email template as step 1, so the mail differs only
                    // in address and code.
                    var sendResult = EmailHelper.Send(EmailHelper.Option.EditEmailTemplateID, emailModel.Email, new Dictionary<string, string>() {
                        {"{Email}", emailModel.Email},
                        {"{Code}", emailModel.VerifyCode }
                    });
                    emailModel.ResultStatus = sendResult.Key;
                    emailModel.Result = sendResult.Value;
                    UserEmailValidateServices.Update(emailModel);
                    // On success the caller gets the stored row without its code, as in the other
                    // send methods.
                    if (sendResult.Key) result.Set(true, 9105, "新邮箱验证码发送成功！", WithoutVerifyCode(emailModel));
                    else result.Set(false, 0, sendResult.Value);
                }
                else result.Set(false, 9106, "邮件功能暂时关闭，我们正在努力更新！");
            }
            else result.Set(false, 9107, "操作失败！");
        _end:
            return result;
        }

        /// <summary>
        /// 验证用户修改邮箱到Step2代码
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="email"></param>
        /// <param name="verifyCode"></param>
        /// <returns></returns>
        public static ResultModel CheckEditEmailStep2Code(long userId, string email, string verifyCode)
        {
            // Same flow as the step-1 check, but on step-2 rows for the new address, with codes
            // 9108 to 9116.
            ResultModel result = new ResultModel(Command);
            if (email == null || email.Trim().Length == 0)
            {
                result.Set(false, 9108, "请输入新邮箱地址！");
                goto _end;
            }
            if (verifyCode == null || verifyCode.Trim().Length == 0)
            {
                result.Set(false, 9109, "请输入新邮箱验证码！");
                goto _end;
            }

            //直接获取最后一条
            UserEmailValidate emailModel = GetModelbyId(userId, UserValidateType.修改邮箱Step2, email);
            // Rows are matched on user, type and new address, so a step-2 code sent to one address
            // cannot be used for another.
            if (emailModel == null)
            {
                result.Set(false, 9110, "请先获取新邮箱验证码！");
                goto _end;
            }
            if (emailModel.Status || emailModel.ExpiredTime < TimeHelper.Now)
            {
                result.Set(false, 9111, "新邮箱验证码已过期，请重新获取！");
                goto _end;
            }
            // Same limit as in step 1: the call after six recorded attempts is refused.
            if (!emailModel.Status && emailModel.CheckTimes > 5)
            {
                result.Set(false, 9112, "新邮箱验证码已超过验证次数！");
                goto _end;
            }
            // A wrong guess is saved right away so that the attempt count survives between calls.
            if (!emailModel.VerifyCode.Equals(verifyCode))
            {
                if (!emailModel.Status)
                {
                    emailModel.CheckTimes += 1;
                    emailModel.LastTime = TimeHelper.Now;
                    emailModel.LastIp = IPUrlHelper.GetIP();
                    UserEmailValidateServices.Update(emailModel);
                }
                result.Set(false, 9113, "新邮箱验证码输入错误！");
                goto _end;
            }
            if (emailModel.Status)
            {
                result.Set(true, 9114, "新邮箱验证码验证成功！", emailModel);
                goto _end;
            }
            else
            {
                // Marking the row used makes this code fail as expired in any later check.
                emailModel.Status = true;
                emailModel.CheckTimes += 1;
                emailModel.LastTime = TimeHelper.Now;
                emailModel.LastIp = IPUrlHelper.GetIP();
                if (UserEmailValidateServices.Update(emailModel)) result.Set(true, 9115, "新邮箱验证码验证成功！", emailModel);
                else result.Set(false, 9116, "新邮箱验证码验证失败！");
                goto _end;
            }

            _end:
            return result;
        }

        /// <summary>
        /// 验证状态即可
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="email"></param>
        /// <param name="verifyCode"></param>
        /// <param name="newEmail"></param>
        /// <param name="newVerifyCode"></param>
        /// <returns></returns>
        public static ResultModel CheckEditEmailCode(long userId, string email, string verifyCode, string newEmail, string newVerifyCode)
        {
            // Checks both codes in one call and marks both rows used together only if both match.
            // It reuses the codes and messages of the single-step checks. A row already marked
            // used by CheckEditEmailStep1Code or CheckEditEmailStep2Code counts as expired here,
            // so the caller must use either this method or the single-step ones for a given pair
            // of codes.
            ResultModel result = new ResultModel(Command);
            if (email == null || email.Trim().Length == 0)
            {
                result.Set(false, 9006, "请输入当前邮箱地址！");
                goto _end;
            }
            if (verifyCode == null || verifyCode.Trim().Length == 0)
            {
                result.Set(false, 9007, "请输入当前邮箱验证码！");
                goto _end;
            }
            if (newEmail == null || newEmail.Trim().Length == 0)
            {
                result.Set(false, 9108, "请输入新邮箱地址！");
                goto _end;
            }
            if (newVerifyCode == null || newVerifyCode.Trim().Length == 0)
            {
                result.Set(false, 9109, "请输入新邮箱验证码！");
                goto _end;
            }

            //直接获取最后一条
            UserEmailValidate emailModel = GetModelbyId(userId, UserValidateType.修改邮箱Step1, email);
            if (emailModel == null)
            {
                result.Set(false, 9008, "请先获取当前邮箱验证码！");
                goto _end;
            }
            if (emailModel.Status || emailModel.ExpiredTime < TimeHelper.Now)
            {
                result.Set(false, 9009, "当前邮箱验证码已过期，请重新获取！");
                goto _end;
            }
            if (!emailModel.Status && emailModel.CheckTimes > 5)
            {
                result.Set(false, 9010, "当前邮箱验证码已超过验证次数！");
                goto _end;
            }
            // A wrong current code is counted and saved at once, before the new-address code is
            // looked at.
            if (!emailModel.VerifyCode.Equals(verifyCode))
            {
                if (!emailModel.Status)
                {
                    emailModel.CheckTimes += 1;
                    emailModel.LastTime = TimeHelper.Now;
                    emailModel.LastIp = IPUrlHelper.GetIP();
                    UserEmailValidateServices.Update(emailModel);
                }
                result.Set(false, 9011, "当前邮箱验证码输入错误！");
                goto _end;
            }
            if (emailModel.Status)
            {
                result.Set(true, 9012, "当前邮箱验证码验证成功！");
                goto _end;
            }

            //直接获取最后一条
            UserEmailValidate newEmailModel = GetModelbyId(userId, UserValidateType.修改邮箱Step2, newEmail);
            if (newEmailModel == null)
            {
                result.Set(false, 9110, "请先获取新邮箱验证码！");
                goto _end;
            }
            // A used or expired new-address code stops the call here. The current-address row has
            // matched but stays unmarked, so it can be checked again until it expires.
            if (newEmailModel.Status || newEmailModel.ExpiredTime < TimeHelper.Now)
            {
                result.Set(false, 9111, "新邮箱验证码已过期，请重新获取！");
                goto _end;
            }
            if (!newEmailModel.Status && newEmailModel.CheckTimes > 5)
            {
                result.Set(false, 9112, "新邮箱验证码已超过验证次数！");
                goto _end;
            }
            // A wrong new code is counted on the new-address row only. The current-address row is
            // left as it was.
            if (!newEmailModel.VerifyCode.Equals(newVerifyCode))
            {
                if (!newEmailModel.Status)
                {
                    newEmailModel.CheckTimes += 1;
                    newEmailModel.LastTime = TimeHelper.Now;
                    newEmailModel.LastIp = IPUrlHelper.GetIP();
                    UserEmailValidateServices.Update(newEmailModel);
                }
                result.Set(false, 9113, "新邮箱验证码输入错误！");
                goto _end;
            }
            if (newEmailModel.Status)
            {
                result.Set(true, 9114, "新邮箱验证码验证成功！");
                goto _end;
            }

            // Both rows are changed in memory only. Nothing is marked used until the single
            // UpdateList call below.
            newEmailModel.Status = true;
            newEmailModel.CheckTimes += 1;
            newEmailModel.LastTime = TimeHelper.Now;
            newEmailModel.LastIp = IPUrlHelper.GetIP();

            emailModel.Status = true;
            emailModel.CheckTimes += 1;
            emailModel.LastTime = TimeHelper.Now;
            emailModel.LastIp = IPUrlHelper.GetIP();

            // Both rows go to the data layer in one UpdateList call. Success returns no row data,
            // unlike the single-step checks.
            if (UserEmailValidateServices.UpdateList(new List<UserEmailValidate>()
            {
                emailModel,
                newEmailModel
            })) result.Set(true, 9125, "邮箱验证码验证成功！");
            else result.Set(false, 9126, "邮箱验证码验证失败！");
        _end:
            return result;
        }

        /// <summary>
        /// 发送忘记密码验证资料
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static ResultModel SendForgetCode(string email)
        {
            // Password-reset send. The account is found by address alone, because the caller is
            // not signed in.
            ResultModel result = new ResultModel(Command);
            if (email == null || email.Trim().Length == 0)
            {
                result.Set(false, 7000, "请输入邮箱地址！");
                goto _end;
            }
            if (!CheckEmail(email))
            {
                result.Set(false, 7001, "请输入正确格式的邮箱地址！");
                goto _end;
            }
            MemberUsers memberModel = MemberUsersManager.GetModelbyEmail(email);
            // Unlike the edit-email flow, an unknown address (7002) and an inactive account (7003)
            // give different codes.
            if (memberModel == null)
            {
                result.Set(false, 7002, "该邮箱地址尚未注册帐号！");
                goto _end;
            }
            if (!memberModel.Status)
            {
                result.Set(false, 7003, "该帐号状态异常，暂不能进行该操作！");
                goto _end;
            }
            // The cooldown uses the newest reset row for this address, whatever its UserID.
            UserEmailValidate emailModel = GetModelbyId(UserValidateType.忘记密码, email);
            if (emailModel != null && EmailHelper.Option.SpaceTime > 0)
            {
                if (emailModel.AddTime.AddMinutes(EmailHelper.Option.SpaceTime) > TimeHelper.Now)
                {
                    result.Set(false, 1500, string.Format("{0}分钟内仅限发送一次！", EmailHelper.Option.SpaceTime));
                    goto _end;
                }
            }
            if (EmailHelper.Option.IPLimitDayCount > 0)
            {
                if (GetIpCount(IPUrlHelper.GetIP(), TimeHelper.Now.AddDays(-1), TimeHelper.Now) >= EmailHelper.Option.IPLimitDayCount)
                {
                    result.Set(false, 1501, string.Format("每IP地址每日仅限发送{0}次！", EmailHelper.Option.IPLimitDayCount));
                    goto _end;
                }
            }
            if (EmailHelper.Option.IPLimitMonthCount > 0)
            {
                if (GetIpCount(IPUrlHelper.GetIP(), TimeHelper.Now.AddDays(-30), TimeHelper.Now) >= EmailHelper.Option.IPLimitMonthCount)
                {
                    result.Set(false, 1502, string.Format("每IP地址30日内仅限发送{0}次！", EmailHelper.Option.IPLimitMonthCount));
                    goto _end;
                }
            }
            if (EmailHelper.Option.LimitDayCount > 0)
            {
                if (GetCountBy(email, TimeHelper.Now.AddDays(-1), TimeHelper.Now) >= EmailHelper.Option.LimitDayCount)
                {
                    result.Set(false, 1503, string.Format("每个邮箱地址每日仅限发送{0}次！", EmailHelper.Option.LimitDayCount));
                    goto _end;
                }
            }
            if (EmailHelper.Option.LimitMonthCount > 0)
            {
                if (GetCountBy(email, TimeHelper.Now.AddDays(-30), TimeHelper.Now) >= EmailHelper.Option.LimitMonthCount)
                {
                    result.Set(false, 1504, string.Format("每个邮箱地址30日内仅限发送{0}次！", EmailHelper.Option.LimitMonthCount));
                    goto _end;
                }
            }

            // The row records the account's ID and user name, which CheckFogetCode later matches
            // on.
            emailModel = new UserEmailValidate()
            {
                UserID = memberModel.ID,
                UserName = memberModel.UserName,
                SendType = UserValidateType.忘记密码,
                Email = email,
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
            emailModel.ID = UserEmailValidateServices.Insert(emailModel);
            if (emailModel.ID > 0)
            {
                if (EmailHelper.CheckStatus().Key)
                {
                    // Uses the reset template, with the same placeholders as the other sends.
                    var sendResult = EmailHelper.Send(EmailHelper.Option.forgetTemplateID, emailModel.Email, new Dictionary<string, string>() {
                        {"{Email}", emailModel.Email},
                        {"{Code}", emailModel.VerifyCode }
                    });
                    emailModel.ResultStatus = sendResult.Key;
                    emailModel.Result = sendResult.Value;
                    UserEmailValidateServices.Update(emailModel);
                    if (sendResult.Key) result.Set(true, 7004, "邮箱验证码发送成功！", WithoutVerifyCode(emailModel));
                    else result.Set(false, 0, sendResult.Value);
                }
                else result.Set(false, 7005, "邮件功能暂时关闭，我们正在努力更新！");
            }
            else result.Set(false, 7006, "操作失败！");
        _end:
            return result;
        }

        /// <summary>
        /// 验证忘记密码验证代码
        /// </summary>
        /// <param name="email"></param>
        /// <param name="verifyCode"></param>
        /// <returns></returns>
        public static ResultModel CheckFogetCode(long userId, string email, string verifyCode)
        {
            // Unlike SendForgetCode, the lookup also filters on userId. The caller must pass the
            // ID of the account that owns the address, or the code is reported as never requested
            // (8002).
            ResultModel result = new ResultModel(Command);
            if (email == null || email.Trim().Length == 0)
            {
                result.Set(false, 8000, "请输入邮箱地址！");
                goto _end;
            }
            if (verifyCode == null || verifyCode.Trim().Length == 0)
            {
                result.Set(false, 8001, "请输入邮箱验证码！");
                goto _end;
            }

            //直接获取最后一条
            UserEmailValidate emailModel = GetModelbyId(userId, UserValidateType.忘记密码, email);
            if (emailModel == null)
            {
                result.Set(false, 8002, "请先获取邮箱验证码！");
                goto _end;
            }
            if (emailModel.Status || emailModel.ExpiredTime < TimeHelper.Now)
            {
                result.Set(false, 8003, "邮箱验证码已过期，请重新获取！");
                goto _end;
            }
            // The same attempt limit as the other checks: refused after six recorded attempts.
            if (!emailModel.Status && emailModel.CheckTimes > 5)
            {
                result.Set(false, 8004, "邮箱验证码已超过验证次数！");
                goto _end;
            }
            // A wrong guess is counted and saved before the error is returned.
            if (!emailModel.VerifyCode.Equals(verifyCode))
            {
                if (!emailModel.Status)
                {
                    emailModel.CheckTimes += 1;
                    emailModel.LastTime = TimeHelper.Now;
                    emailModel.LastIp = IPUrlHelper.GetIP();
                    UserEmailValidateServices.Update(emailModel);
                }
                result.Set(false, 8005, "邮箱验证码输入错误！");
                goto _end;
            }
            if (emailModel.Status)
            {
                result.Set(true, 8006, "邮箱验证码验证成功！", emailModel);
                goto _end;
            }
            else
            {
                // Both success paths return 8006. The row marked used is returned, including its
                // code.
                emailModel.Status = true;
                emailModel.CheckTimes += 1;
                emailModel.LastTime = TimeHelper.Now;
                emailModel.LastIp = IPUrlHelper.GetIP();
                if (UserEmailValidateServices.Update(emailModel)) result.Set(true, 8006, "邮箱验证码验证成功！", emailModel);
                else result.Set(false, 8007, "邮箱验证码验证失败！");
                goto _end;
            }

            _end:
            return result;
        }

        /// <summary>
        /// 发送注册验证邮箱资料
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static ResultModel SendRegisteCode(string email)
        {
            // Registration send. No account exists yet, so the address must not belong to any
            // account.
            ResultModel result = new ResultModel(Command);
            if (email == null || email.Trim().Length == 0)
            {
                result.Set(false, 5000, "请输入邮箱地址！");
                goto _end;
            }
            if (!CheckEmail(email))
            {
                result.Set(false, 5001, "请输入正确格式的邮箱地址！");
                goto _end;
            }
            MemberUsers model = MemberUsersManager.GetModelbyEmail(email);
            // Any account holding the address blocks the send, whatever that account's Status.
            if (model != null)
            {
                result.Set(false, 5002, "该邮箱地址已被绑定使用！");
                goto _end;
            }
            // The cooldown uses the newest registration row for the address, found without any
            // user filter.
            UserEmailValidate regModel = GetModelbyId(UserValidateType.注册, email);
            if (regModel != null && EmailHelper.Option.SpaceTime > 0)
            {
                if (regModel.AddTime.AddMinutes(EmailHelper.Option.SpaceTime) > TimeHelper.Now)
                {
                    result.Set(false, 1500, string.Format("{0}分钟内仅限发送一次！", EmailHelper.Option.SpaceTime));
                    goto _end;
                }
            }
            if (EmailHelper.Option.IPLimitDayCount > 0)
            {
                if (GetIpCount(IPUrlHelper.GetIP(), TimeHelper.Now.AddDays(-1), TimeHelper.Now) >= EmailHelper.Option.IPLimitDayCount)
                {
                    result.Set(false, 1501, string.Format("每IP地址每日仅限发送{0}次！", EmailHelper.Option.IPLimitDayCount));
                    goto _end;
                }
            }
            if (EmailHelper.Option.IPLimitMonthCount > 0)
            {
                if (GetIpCount(IPUrlHelper.GetIP(), TimeHelper.Now.AddDays(-30), TimeHelper.Now) >= EmailHelper.Option.IPLimitMonthCount)
                {
                    result.Set(false, 1502, string.Format("每IP地址30日内仅限发送{0}次！", EmailHelper.Option.IPLimitMonthCount));
                    goto _end;
                }
            }
            if (EmailHelper.Option.LimitDayCount > 0)
            {
                if (GetCountBy(email, TimeHelper.Now.AddDays(-1), TimeHelper.Now) >= EmailHelper.Option.LimitDayCount)
                {
                    result.Set(false, 1503, string.Format("每个邮箱地址每日仅限发送{0}次！", EmailHelper.Option.LimitDayCount));
                    goto _end;
                }
            }
            if (EmailHelper.Option.LimitMonthCount > 0)
            {
                if (GetCountBy(email, TimeHelper.Now.AddDays(-30), TimeHelper.Now) >= EmailHelper.Option.LimitMonthCount)
                {
                    result.Set(false, 1504, string.Format("每个邮箱地址30日内仅限发送{0}次！", EmailHelper.Option.LimitMonthCount));
                    goto _end;
                }
            }

            // The row is stored with UserID 0 and an empty UserName, because no account exists
            // yet.
            regModel = new UserEmailValidate()
            {
                UserID = 0,
                UserName = "",
                SendType = UserValidateType.注册,
                Email = email,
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
            regModel.ID = UserEmailValidateServices.Insert(regModel);
            if (regModel.ID > 0)
            {
                if (EmailHelper.CheckStatus().Key)
                {
                    // Uses the registration template.
                    var sendResult = EmailHelper.Send(EmailHelper.Option.regTemplateID, regModel.Email, new Dictionary<string, string>() {
                        {"{Email}", regModel.Email},
                        {"{Code}", regModel.VerifyCode }
                    });
                    regModel.ResultStatus = sendResult.Key;
                    regModel.Result = sendResult.Value;
                    UserEmailValidateServices.Update(regModel);
                    if (sendResult.Key) result.Set(true, 5003, "邮箱验证码发送成功！", WithoutVerifyCode(regModel));
                    else result.Set(false, 0, sendResult.Value);
                }
                else result.Set(false, 5004, "邮件功能暂时关闭，我们正在努力更新！");
            }
            else result.Set(false, 5005, "操作失败！");
        _end:
            return result;
        }

        /// <summary>
        /// 验证注册代码
        /// </summary>
        /// <param name="email"></param>
        /// <param name="verifyCode"></param>
        /// <returns></returns>
        public static ResultModel CheckRegisteCode(string email, string verifyCode)
        {
            // Checks a registration code by type and address only, matching the way
            // SendRegisteCode stores rows with no user.
            ResultModel result = new ResultModel(Command);
            if (email == null || email.Trim().Length == 0)
            {
                result.Set(false, 6000, "请输入邮箱地址！");
                goto _end;
            }
            if (verifyCode == null || verifyCode.Trim().Length == 0)
            {
                result.Set(false, 6001, "请输入邮箱验证码！");
                goto _end;
            }

            //直接获取最后一条
            UserEmailValidate emailModel = GetModelbyId(UserValidateType.注册, email);
            // Newest registration row for the address; earlier codes are ignored.
            if (emailModel == null)
            {
                result.Set(false, 6002, "请先获取邮箱验证码！");
                goto _end;
            }
            if (emailModel.Status || emailModel.ExpiredTime < TimeHelper.Now)
            {
                result.Set(false, 6003, "邮箱验证码已过期，请重新获取！");
                goto _end;
            }
            if (!emailModel.Status && emailModel.CheckTimes > 5)
            {
                result.Set(false, 6004, "邮箱验证码已超过验证次数！");
                goto _end;
            }
            // Comparison and attempt counting are the same as in the other checks.
            if (!emailModel.VerifyCode.Equals(verifyCode))
            {
                if (!emailModel.Status)
                {
                    emailModel.CheckTimes += 1;
                    emailModel.LastTime = TimeHelper.Now;
                    emailModel.LastIp = IPUrlHelper.GetIP();
                    UserEmailValidateServices.Update(emailModel);
                }
                result.Set(false, 6005, "邮箱验证码输入错误！");
                goto _end;
            }
            if (emailModel.Status)
            {
                result.Set(true, 6006, "邮箱验证码验证成功！", emailModel);
                goto _end;
            }
            else
            {
                // On success the used row is returned to the caller, including its code.
                emailModel.Status = true;
                emailModel.CheckTimes += 1;
                emailModel.LastTime = TimeHelper.Now;
                emailModel.LastIp = IPUrlHelper.GetIP();
                if (UserEmailValidateServices.Update(emailModel)) result.Set(true, 6007, "邮箱验证码验证成功！", emailModel);
                else result.Set(false, 6008, "邮箱验证码验证失败！");
                goto _end;
            }

        _end:
            return result;
        }

        /// <summary>
        /// Lookup of send-type enum names (enum ToString gives the member name) to display labels.
        /// Only the reset and registration types are listed; the two edit-email types have no
        /// entry.
        /// </summary>
        public static Dictionary<string, string> GetSendType()
        {
            return new Dictionary<string, string>()
            {
                {UserValidateType.忘记密码.ToString(),"忘记密码" },
                {UserValidateType.注册.ToString(),"注册帐号" },
            };
        }

        /// <summary>
        /// Keys are bool.ToString() values, "True" and "False", each mapped to a display label.
        /// </summary>
        public static Dictionary<string, string> GetStatus()
        {
            return new Dictionary<string, string>()
            {
                {true.ToString(),"成功" },
                {false.ToString(),"失败/无" },
            };
        }

        /// <summary>
        /// 移除缓存
        /// </summary>
        public static void RemoveCache()
        {
            // Removes every cache entry whose key starts with "UserEmailValidate_".
            CacheHelper.RemoveStart(Command + "_");
        }

        #region 扩展函数

        /// <summary>
        /// 检查邮箱是否合法
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static bool CheckEmail(string email)
        {
            // Null is turned into an empty string only for the length check. The regex result
            // decides on its own, and then the length must be 100 characters or fewer.
            return RegexHelper.Validate(email, RegexEnum.邮箱地址, RegexOptions.IgnoreCase) && (email ?? "").Length <= 100;
        }

        /// <summary>
        /// 获取随机验证码
        /// </summary>
        /// <param name="length">位数</param>
        /// <returns></returns>
        public static string GetRandCode(int length)
        {
            // The range is [10^(length-1), 10^length). Trace for length 4: min 1000 and max 10000,
            // so codes run from 1000 to 9999, always four digits with no leading zero. A length of
            // 10 or more makes 10^length exceed int, and Convert.ToInt32 then throws.
            int min = Convert.ToInt32(Math.Pow(10, length - 1));
            int max = Convert.ToInt32(Math.Pow(10, length));
            // Convert.ToInt32 rounds the double, so for a length of -1 or less both bounds round
            // to 0 and "0" is returned. A length of 0 gives min 0 and max 1, so the result is also
            // "0".
            if (max <= min) return min.ToString();
            // Four random bytes from the cryptographic generator, which is disposed after each
            // call.
            using (var rng = new RNGCryptoServiceProvider())
            {
                byte[] bytes = new byte[4];
                rng.GetBytes(bytes);
                uint value = BitConverter.ToUInt32(bytes, 0);
                // The random uint is reduced modulo the width of the range and then shifted up by
                // min. Example: 123456789 % 9000 = 3789, plus 1000 gives "4789".
                return (min + (int)(value % (uint)(max - min))).ToString();
            }
        }

        /// <summary>
        /// 复制发送记录（不含验证码）
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        private static UserEmailValidate WithoutVerifyCode(UserEmailValidate model)
        {
            // Copies the row field by field with VerifyCode set to empty, so send results can be
            // returned without exposing the code. A field added to UserEmailValidate must also be
            // copied here, or it will have its default value in send responses.
            return new UserEmailValidate()
            {
                ID = model.ID,
                UserID = model.UserID,
                UserName = model.UserName,
                SendType = model.SendType,
                Email = model.Email,
                VerifyCode = "",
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

        #endregion

        #region 增删改查

        /// <summary>
        /// 自动验证邮箱代码
        /// </summary>
        /// <param name="email"></param>
        /// <param name="verifyCode"></param>
        /// <returns></returns>
        public static ResultModel CheckCode(string email, string verifyCode)
        {
            // Checks a code against the newest row for the address, whatever its type or user. A
            // newer send of any type therefore supersedes an older code for the same address.
            ResultModel result = new ResultModel(Command);
            if (email == null || email.Trim().Length == 0)
            {
                result.Set(false, 2000, "请输入邮箱地址！");
                goto _end;
            }
            if (verifyCode == null || verifyCode.Trim().Length == 0)
            {
                result.Set(false, 2001, "请输入邮箱验证码！");
                goto _end;
            }

            //直接获取最后一条
            UserEmailValidate emailModel = GetModelbyId(email);
            // The single-argument GetModelbyId filters only on Email.
            if (emailModel == null)
            {
                result.Set(false, 2002, "请先获取邮箱验证码！");
                goto _end;
            }
            // As in the typed checks, a used row is reported as expired, so each code can succeed
            // only once.
            if (emailModel.Status || emailModel.ExpiredTime < TimeHelper.Now)
            {
                result.Set(false, 2003, "邮箱验证码已过期，请重新获取！");
                goto _end;
            }
            // The same attempt limit as the other checks: refused after six recorded attempts.
            if (!emailModel.Status && emailModel.CheckTimes > 5)
            {
                result.Set(false, 2004, "邮箱验证码已超过验证次数！");
                goto _end;
            }
            // A wrong guess is counted and saved before the error is returned.
            if (!emailModel.VerifyCode.Equals(verifyCode))
            {
                if (!emailModel.Status)
                {
                    emailModel.CheckTimes += 1;
                    emailModel.LastTime = TimeHelper.Now;
                    emailModel.LastIp = IPUrlHelper.GetIP();
                    UserEmailValidateServices.Update(emailModel);
                }
                result.Set(false, 2005, "邮箱验证码输入错误！");
                goto _end;
            }
            if (emailModel.Status)
            {
                result.Set(true, 2006, "邮箱验证码验证成功！", emailModel);
                goto _end;
            }
            else
            {
                // Both success paths return 2006. A failed update returns 2007 and leaves the row
                // unused.
                emailModel.Status = true;
                emailModel.CheckTimes += 1;
                emailModel.LastTime = TimeHelper.Now;
                emailModel.LastIp = IPUrlHelper.GetIP();
                if (UserEmailValidateServices.Update(emailModel)) result.Set(true, 2006, "邮箱验证码验证成功！", emailModel);
                else result.Set(false, 2007, "邮箱验证码验证失败！");
                goto _end;
            }

            _end:
            return result;
        }

        /// <summary>
        /// Saves the given row as it is, with no field checks. Only a null model is refused.
        /// </summary>
        public static ResultModel Update(UserEmailValidate model)
        {
            ResultModel result = new ResultModel(Command);
            if (model == null)
            {
                result.Set(false, 3000, "获取信息失败！");
                goto _end;
            }
            if (UserEmailValidateServices.Update(model))
            {
                result.Set(true, 3001, "操作成功！", model);
                goto _end;
            }
            else
            {
                result.Set(false, 3002, "操作失败！");
                goto _end;
            }
        _end:
            return result;
        }

        /// <summary>
        /// Deletes one row by ID and reports whether the data layer succeeded.
        /// </summary>
        public static ResultModel DeletebyId(long id)
        {
            ResultModel result = new ResultModel(Command);
            if (UserEmailValidateServices.DeletebyId(id))
            {
                result.Set(true, 3003, "操作成功！");
                goto _end;
            }
            else
            {
                result.Set(false, 3004, "操作失败！");
                goto _end;
            }
        _end:
            return result;
        }

        public static ResultModel DeleteList(IList<long> idlist)
        {
            ResultModel result = new ResultModel(Command);
            // A null or empty list is refused before the data layer is called.
            if (idlist == null || idlist.Count <= 0)
            {
                result.Set(false, 3005, "请选择要删除的信息！");
                goto _end;
            }
            if (UserEmailValidateServices.DeleteList(idlist))
            {
                result.Set(true, 3006, "操作成功！");
                goto _end;
            }
            else
            {
                result.Set(false, 3007, "操作失败！");
                goto _end;
            }
        _end:
            return result;
        }

        #endregion

        #region 查询

        /// <summary>
        /// 获取单个
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static UserEmailValidate GetModelbyId(long ID)
        {
            // Direct lookup by primary key, passed to the data layer.
            return UserEmailValidateServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 获取最后一条
        /// </summary>
        /// <param name="validateType"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        public static UserEmailValidate GetModelbyId(UserValidateType validateType, string email)
        {
            // A blank address returns null without a query, which the Check methods report as no
            // code requested.
            if (string.IsNullOrWhiteSpace(email)) return null;
            // Asks for one row, ordered by AddTime descending, so the newest matching row comes
            // back.
            var models = GetAllList(1, li => li.SendType == validateType && li.Email == email, m => m.AddTime, true);
            if (models != null && models.Count > 0) return models[0];
            return null;
        }

        /// <summary>
        /// 获取最后一条
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="validateType"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        public static UserEmailValidate GetModelbyId(long userId, UserValidateType validateType, string email)
        {
            if (string.IsNullOrWhiteSpace(email)) return null;
            // Same as the two-argument overload, with an added UserID filter. User-bound rows come
            // from the edit-email and reset sends.
            var models = GetAllList(1, li => li.UserID == userId && li.SendType == validateType && li.Email == email, m => m.AddTime, true);
            if (models != null && models.Count > 0) return models[0];
            return null;
        }

        /// <summary>
        /// 获取最后一条
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static UserEmailValidate GetModelbyId(string email)
        {
            if (string.IsNullOrWhiteSpace(email)) return null;
            // Address-only filter, used by CheckCode, so rows of every send type compete for
            // newest.
            var models = GetAllList(1, li => li.Email == email, m => m.AddTime, true);
            if (models != null && models.Count > 0) return models[0];
            return null;
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="doCount"></param>
        /// <param name="linqOrder"></param>
        /// <param name="isDesc"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<UserEmailValidate> GetAllList(
            int pageSize, int pageIndex, out long doCount,
            Expression<Func<UserEmailValidate, object>> linqOrder = null, bool isDesc = false,
            Expression<Func<UserEmailValidate, bool>> linqWhere = null)
        {
            // Paged query. doCount receives the total number of matching rows from the data
            // service.
            return MySystemData.MySystemDataServiceBase<UserEmailValidate>
                .GetAllList(pageSize: pageSize, pageIndex: pageIndex, doCount: out doCount,
                  linqOrder: linqOrder, isDesc: isDesc, linqWhere: linqWhere);
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="doCount"></param>
        /// <param name="linqOrder"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<UserEmailValidate> GetAllList(
            int pageSize, int pageIndex, out long doCount,
            Dictionary<Expression<Func<UserEmailValidate, object>>, bool> linqOrder,
            Expression<Func<UserEmailValidate, bool>> linqWhere = null)
        {
            // Paged query with several sort keys. Each expression is paired with a bool, and the
            // dictionary is passed on unchanged.
            return MySystemData.MySystemDataServiceBase<UserEmailValidate>
                .GetAllList(pageSize: pageSize, pageIndex: pageIndex, doCount: out doCount,
                  linqOrder: linqOrder, linqWhere: linqWhere);
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <param name="isDesc"></param>
        /// <returns></returns>
        public static IList<UserEmailValidate> GetAllList(int count = 0,
            Expression<Func<UserEmailValidate, bool>> linqWhere = null, Expression<Func<UserEmailValidate, object>> linqOrder = null, bool isDesc = false)
        {
            // Unpaged query that passes count, filter and order unchanged to the data service. The
            // single-row lookups above call this overload with count 1.
            return MySystemData.MySystemDataServiceBase<UserEmailValidate>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <returns></returns>
        public static IList<UserEmailValidate> GetAllList(int count, Expression<Func<UserEmailValidate, bool>> linqWhere,
            Dictionary<Expression<Func<UserEmailValidate, object>>, bool> linqOrder)
        {
            // Same as the overload above, but with the multi-key sort dictionary.
            return MySystemData.MySystemDataServiceBase<UserEmailValidate>.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 获取总数
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static long GetCount(Expression<Func<UserEmailValidate, bool>> linqWhere = null)
        {
            // Counts matching rows. A null filter is passed on unchanged.
            return MySystemData.MySystemDataServiceBase<UserEmailValidate>.GetCount(linqWhere);
        }

        /// <summary>
        /// 获取IP发送次数
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="starTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static long GetIpCount(string ip, DateTime startTime, DateTime endTime)
        {
            // The window includes startTime and excludes endTime. Only rows with successful
            // delivery are counted.
            return MySystemData.MySystemDataServiceBase<UserEmailValidate>.GetCount(model => model.ResultStatus
            && model.AddIp == ip && model.AddTime >= startTime && model.AddTime < endTime);
        }

        /// <summary>
        /// 获取用户发送次数
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="starTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static long GetUserCount(long userId, DateTime startTime, DateTime endTime)
        {
            // Same window and delivered-only rule as GetIpCount, keyed on UserID. Registration
            // rows all carry UserID 0, so a userId of 0 counts delivered registration sends for
            // every address.
            return MySystemData.MySystemDataServiceBase<UserEmailValidate>.GetCount(model => model.ResultStatus
            && model.UserID == userId && model.AddTime >= startTime && model.AddTime < endTime);
        }

        /// <summary>
        /// 获取邮箱发送次数
        /// </summary>
        /// <param name="email"></param>
        /// <param name="starTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        public static long GetCountBy(string email, DateTime startTime, DateTime endTime)
        {
            // Same window and delivered-only rule, keyed on address across every send type. The
            // Send methods use it for the per-address daily and 30-day quotas.
            return MySystemData.MySystemDataServiceBase<UserEmailValidate>.GetCount(model => model.ResultStatus
            && model.Email == email && model.AddTime >= startTime && model.AddTime < endTime);
        }

        #endregion
    }
}
