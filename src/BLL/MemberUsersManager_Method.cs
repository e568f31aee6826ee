/*
 * Runs the member-facing account flows: review-image upload with size and rate limits, changing
 * one's own password, profile or email, password recovery by mobile or email code, registration
 * and login. The mutating flows share one shape: a null guard, then a validator from
 * MemberUsersAccountManager.GetUseFormValidator for the action type, then a reload of the stored
 * record, changes applied to it, a DAL update, RemoveCache and a MemberUserLogManager entry.
 * Passwords are always hashed with EncodingUserPass from the other part of this class, and each
 * password change ends with UserLoginDeviceManager.EditPass(id, 0). Login keeps a per-day
 * wrong-password counter on the member record itself.
 */
using System;
using Lanravia.Models;
using Lanravia.Enum;
using System.Linq.Expressions;
using System.Web;
using static Lanravia.UIContextBase;

namespace Lanravia.BLL
{
    /// <summary>
    /// 
    /// </summary>
    public partial class MemberUsersManager
    {
        /// <summary>
        /// 登录用户自己上传图片
        /// </summary>
        /// <param name="model"></param>
        /// <param name="postedFile"></param> 
        /// <param name="isCache"></param>
        /// <returns></returns>
        public static ResultModel UploadUserRateImage(MemberUsers model, HttpPostedFile postedFile, bool isCache)
        {
            // The result name here is "UploadUserImage", not Command. Callers see this name on
            // every failure below.
            ResultModel result = new ResultModel("UploadUserImage", 0, false);
            // model.ID is read before any check, so model must be non-null.
            Int64 userID = model.ID;
            if (postedFile == null || postedFile.InputStream == null)
            {
                result.Set(false, 1002, "请选择上传的图片文件！");
                return result;
            }

            // The file is judged by inspecting its stream through IsImage, not by the file name or
            // the posted content type.
            if (!postedFile.InputStream.IsImage().Key)
            {
                result.Set(false, 1003, "只允许上传图片文件！");
                return result;
            }

            // The configured limit is in KB and is multiplied by 1024 to compare with the stream
            // length in bytes. A value of 0 or below disables the check. For example, a limit of
            // 500 rejects files over 512000 bytes.
            if (UploadConfigManager.GetConfigByCache().UserImageSizeLimit > 0
                && postedFile.InputStream.Length > UploadConfigManager.GetConfigByCache().UserImageSizeLimit * 1024)
            {
                result.Set(false, 1004, "图片大小不可超过" + NumberHelper.GetSizeDisplayName(UploadConfigManager.GetConfigByCache().UserImageSizeLimit * 1024) + "！");
                return result;
            }

            // Both rate limits count earlier 评论图片 files matching either this IP or this user ID,
            // so switching accounts on one IP, or IPs on one account, still counts toward the same
            // total.
            var IP = IPUrlHelper.GetIP();
            var startTime = DateTime.Now.AddMonths(-1);
            if (UploadConfigManager.GetConfigByCache().UserEvaluateImageMonthLimit > 0)
            {
                long count = UserFilesManager.GetCount(li => (li.AddIp == IP || li.UserID == userID)
                        && li.UserFilesType == Enum.UserFilesType.评论图片 
                        && li.AddTime > startTime);
                // The check is count >= limit, so a limit of 10 allows ten uploads in the window
                // and rejects the eleventh.
                if (count >= UploadConfigManager.GetConfigByCache().UserEvaluateImageMonthLimit)
                {
                    result.Set(false, 1000, "您超过了每月限制的上传数量,请下次再试！");
                    return result;
                }
            }
            // The daily window starts at today's midnight from DateTime.Now. The monthly window
            // above runs from the same moment one month earlier.
            startTime = DateTime.Now.Date;

            if (UploadConfigManager.GetConfigByCache().UserEvaluateImageDayLimit > 0)
            {
                long count = UserFilesManager.GetCount(li =>(li.AddIp == IP || li.UserID == userID)
                    && li.UserFilesType == Enum.UserFilesType.评论图片 && li.AddTime > startTime);
                if (count >= UploadConfigManager.GetConfigByCache().UserEvaluateImageDayLimit)
                {
                    result.Set(false, 1001, "您超过了每天限制的上传数量,请下次再试！");
                    return result;
                }
            }

            // On success the result content is a MyDictionary whose "filename" entry names the
            // stored file. A missing entry yields an empty string.
            result = UploadHelper.JqueryUploaderUpload(postedFile,UploadType.Image1,isCache);
            if (result.success)
            {
                var filename = ((MyDictionary<string, object>)result.content).GetStringValue("filename", "");
                // The member log is written only when isCache is false.
                // UserFilesManager.UploadFile is called in both cases and receives isCache itself.
                if (!isCache)
                {
                    MemberUserLogManager.Insert(MemberUsersLogType.上传评价图片, model.ID, model.Mobile, model.Email, model.UserName, filename);//会员操作日志
                }
                UserFilesManager.UploadFile(model, UploadHelper.FileUpload, Enum.UserFilesType.评论图片, filename, isCache);
            }
            return result;
        }

        #region  自己资料的修改相关接口

        #region 修改密码

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="user"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ResultModel EditPass(UserLoginDevice user, MemberUsers model)
        {
            ResultModel result = new ResultModel(Command, 0, false);
            // The name is set to Command + "EditPass" here and set again after Check, because
            // Check returns a new result object.
            result.Set(Command + "EditPass");
            if (model == null || user == null)
            {
                result.Set(false, 1000, "获取信息失败！");
                return result;
            }

            result = MemberUsersAccountManager.GetUseFormValidator(MemberUsersAccountType.修改密码, false, "1").Check(model, false);
            if (result.success)
            {
                result.Set(Command + "EditPass");
                // The record is loaded by the logged-in device's UserID, not by model.ID, so the
                // posted model cannot target another account.
                var userModel = GetModelbyId(user.UserID);
                if (userModel==null || userModel.Status==false)
                {
                    result.Set(false, 1002, "该账号状态异常，暂时不能进行改操作！");
                    return result;
                }

                // Counts 修改密码 log entries from the last 24 hours for this user. Both failed and
                // successful changes write such an entry, so for example four wrong attempts and
                // one success block a sixth try.
                var testTime = TimeHelper.Now.AddHours(-24);
                if (MemberUserLogManager.GetCount(li => li.AddTime >= testTime && li.UserID==user.UserID && li.MemberUsersLogType == MemberUsersLogType.修改密码)>=5)
                {
                    result.Set(false, 1003, "24小时内仅允许尝试5次！");
                    return result;
                }

                // The old password is hashed and compared with the stored hash. A mismatch is
                // logged first, so it counts toward the limit above.
                if (MemberUsersManager.EncodingUserPass(model.OldPass) != userModel.UserPass)
                {
                    MemberUserLogManager.Insert(MemberUsersLogType.修改密码, userModel.ID, userModel.Mobile, userModel.Email, userModel.UserName, "账号密码修改失败(密码错误)！");//会员操作日志
                    result.Set(false, 1004, "当前密码输入错误，请注意24小时内仅允许尝试5次！");
                    return result;
                }

                userModel.UserPass = MemberUsersManager.EncodingUserPass(model.UserPass);
                userModel.LastTime = TimeHelper.Now;
                userModel.LastIp = IPUrlHelper.GetIP();
               

                if (DAL.MemberUsersServices.Update(userModel))
                {
                    RemoveCache();
                    MemberUserLogManager.Insert(MemberUsersLogType.修改密码, userModel.ID, userModel.Mobile, userModel.Email, userModel.UserName, "账号密码修改成功！");//会员操作日志
                    // After a successful change, the account's logged-in devices go through the
                    // same EditPass(id, 0) call used by the forget-password flows.
                    UserLoginDeviceManager.EditPass(userModel.ID, 0);
                    result.Set(true, 1011, "密码重置成功,请使用新密码登录！");
                }
                else
                {
                    result.Set(false, 1012, "操作失败！");
                }
            }
            return result;
        }
        #endregion

        #region 修改资料
        /// <summary>
        /// 修改资料
        /// </summary>
        /// <param name="user"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ResultModel EditInfo(UserLoginDevice user, MemberUsers model)
        {
            ResultModel result = new ResultModel(Command, 0, false);
            result.Set(Command + "EditInfo");
            if (model == null || user == null)
            {
                result.Set(false, 1000, "获取信息失败！");
                return result;
            }

            // The same validator both checks the input and limits which fields SetChangeValue
            // copies. Only fields the 修改资料 form defines can change, so status, group and password
            // stay untouched.
            FormValidator fv = MemberUsersAccountManager.GetUseFormValidator(MemberUsersAccountType.修改资料, false, "1");

            result = fv.Check(model, false);
            if (result.success)
            {
                result.Set(Command + "EditInfo");
                var userModel = GetModelbyId(user.UserID);
                // Locked accounts, where Status is false, cannot edit their profile even while
                // holding a device session.
                if (userModel == null || userModel.Status == false)
                {
                    result.Set(false, 1002, "该账号状态异常，暂时不能进行改操作！");
                    return result;
                }

                UI.SetChangeValue(userModel, model, fv.GetFormValidatorItemArray());
                userModel.LastTime = TimeHelper.Now;
                userModel.LastIp = IPUrlHelper.GetIP();

                if (DAL.MemberUsersServices.Update(userModel))
                {
                    RemoveCache();
                    MemberUserLogManager.Insert(MemberUsersLogType.修改资料, userModel.ID, userModel.Mobile, userModel.Email, userModel.UserName, "账号资料修改成功！");//会员操作日志
                    result.Set(true, 1011, "修改成功！", userModel);
                }
                else
                {
                    result.Set(false, 1012, "操作失败！");
                }
            }
            return result;
        }
        #endregion

        #endregion

        #region  忘记密码 注册 登录 修改邮箱

        #region  手机忘记密码

        /// <summary>
        /// 手机忘记密码
        /// </summary>
        /// <param name="remodel"></param>
        /// <returns></returns>
        public static ResultModel MobileForget(Lanravia.Models.MemberUsers remodel)
        {
            ResultModel result = new ResultModel(Command + "MobileForgetMemberUsers", 0, false);
            if (remodel == null)
            {
                result.Set(false, 1000, "获取信息失败！");
                return result;
            }

            result = MemberUsersAccountManager.GetUseFormValidator(MemberUsersAccountType.忘记密码, false, "1").Check(remodel, false);
            if (result.success)
            {
                result.Set(Command + "MobileForgetMemberUsers");
                // The lookup requires country code and mobile together, matching how Insert checks
                // mobile uniqueness.
                Lanravia.Models.MemberUsers userModel = GetModelbyMobile(remodel.CountryCode,remodel.Mobile);
                if (userModel == null)
                {
                    result.Set(false, 1003, "该手机号码尚未注册帐号！");
                    return result;
                }
                // The code check's result replaces the current one. On failure its own code and
                // message are returned as they are.
                result = UserMobileValidateManager.CheckFogetCode(remodel.CountryCode, remodel.Mobile, remodel.verifyCode);
                if (result.success)
                {
                    // From here the result name is Command + "ForgetMemberUsers", not the name
                    // used above. EmailForget does the same.
                    result.Set(Command + "ForgetMemberUsers");
                    // Only the password hash changes. ErrLoginCount is not reset here, so a
                    // same-day login lockout still applies after recovery.
                    userModel.UserPass = EncodingUserPass(remodel.UserPass);
                    if (DAL.MemberUsersServices.Update(userModel))
                    {
                        RemoveCache();
                        MemberUserLogManager.Insert(MemberUsersLogType.忘记密码, userModel.ID, userModel.Mobile, userModel.Email, userModel.UserName, "密码重置成功(手机)！");
                        UserLoginDeviceManager.EditPass(userModel.ID, 0);//重置该账号登录的所有设备
                        result.Set(true, 1011, "密码重置成功,请使用新密码登录！");
                    }
                    else
                    {
                        result.Set(false, 1012, "操作失败！");
                    }
                }
            }
            return result;
        }

        #endregion

        #region  注册

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="remodel"></param>
        /// <returns></returns>
        public static ResultModel Register(Lanravia.Models.MemberUsers remodel)
        {
            ResultModel result = new ResultModel(Command, 0, false);
            result.Set(Command + "Register");
            if (remodel == null)
            {
                result.Set(false, 1000, "获取信息失败！");
                return result;
            }

            result = MemberUsersAccountManager.GetUseFormValidator(MemberUsersAccountType.注册, false, "1").Check(remodel, false);
            if (result.success)
            {
                result.Set(Command + "Register");
                // Inside the lock the email check, the code check and the insert run as one unit.
                // Returns from inside the block release the lock.
                lock (lockObj)
                {
                    // Only email uniqueness is checked. Registration sets no mobile or user name,
                    // so those checks are not needed.
                    if (GetModelbyEmail(remodel.Email) != null)
                    {
                        result.Set(false, 1002, "该邮箱地址已注册！");
                        return result;
                    }

                    // The email verification code must be valid before any record is built. A
                    // failure returns the validator's result.
                    result = UserEmailValidateManager.CheckRegisteCode(remodel.Email, remodel.verifyCode);
                    if (result.success)
                    {
                        result.Set(Command + "Register");

                        var addTime = TimeHelper.Now;
                        var addIp = IPUrlHelper.GetIP();
                        // The record is built from scratch with a default group, empty mobile and
                        // country code, the default avatar and an active status. Only the
                        // password, names and email come from the posted model, and UserName is
                        // left unset.
                        var model = new MemberUsers()
                        {
                            MemberUserGroupId = MemberUserGroupManager.GetGroupIdbyDefault(),
                            Mobile = "", 
                            UserPass = EncodingUserPass(remodel.UserPass),
                            AddTime = addTime,
                            AddIp = addIp,
                            ExTime = addTime,
                            ExIp = addIp,
                            LastTime = addTime,
                            LastIp = addIp,
                            Status = true, 
                            FirstName = remodel.FirstName ?? "",
                            LastName = remodel.LastName ?? "",
                            Avatar = MemberUsers.UserDefaultAvatar,
                            Email = remodel.Email ?? "",
                            ErrLoginCount = 0,
                            ErrLoginTime = addTime,
                            CountryCode=""
                        };
                        model.ID = DAL.MemberUsersServices.Insert(model);
                        if (model.ID > 0)
                        {
                            RemoveCache();
                            MemberUserLogManager.Insert(MemberUsersLogType.注册, model.ID, model.Mobile, model.Email, model.UserName, "账号注册成功！");//会员操作日志
                            result.Set(true, 1011, "注册成功！", model);
                        }
                        else
                        {
                            result.Set(false, 1012, "操作失败！");
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region 登录

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="login"></param>
        /// <returns></returns>
        public static ResultModel Login(Lanravia.Client_LoginMemberUsersDevice login)
        {
            ResultModel result = new ResultModel(Command, 0, false);

            // login must be non-null. Despite the field name, login.Email holds any account
            // identifier, because GetModelbyAccount matches it against email, mobile or user name.
            if (string.IsNullOrWhiteSpace(login.Email))
            {
                result.Set(false, 2000, "请输入登录账号！");
                return result;
            }

            if (string.IsNullOrWhiteSpace(login.UserPass))
            {
                result.Set(false, 2002, "请输入密码！");
                return result;
            }

            Lanravia.Models.MemberUsers model = MemberUsersManager.GetModelbyAccount(login.Email);
            if (model == null)
            {
                // Unknown accounts get the same 602 message as a wrong password, so the response
                // does not reveal whether an account exists.
                result.Set(false, 602, "账户/密码错误！");
                return result;
            }

            // The lockout applies only while ErrLoginTime is today. For example, five wrong
            // passwords on day D block logins for the rest of D, and the first wrong password on
            // D+1 restarts the count at 1.
            if (model.ErrLoginCount >=5 && model.ErrLoginTime.Date==TimeHelper.Now.Date)
            {
                result.Set(false, 603, "该账户连续5次密码输入错误，请明天再试！");
                return result;
            }

            // The password is checked before Status. A locked account with a wrong password
            // therefore gets 602 and a higher counter, while the right password gets 3009.
            if (!model.UserPass.Equals(MemberUsersManager.EncodingUserPass(login.UserPass)))
            {
                //记录错误次数:每天最大5次
                if (model.ErrLoginTime.Date < TimeHelper.Now.Date)
                {
                    model.ErrLoginCount = 1;
                }
                else
                {
                    model.ErrLoginCount += 1;
                }
                model.ErrLoginTime = TimeHelper.Now;
                // The counter update's success is not checked. The caller still receives 602.
                Lanravia.DAL.MemberUsersServices.Update(model);
                RemoveCache();

                result.Set(false, 602, "账户/密码错误！");
                return result;
            }           
            else if (model.Status == false)
            {
                result.Set(false, 3009, "该帐号已被封禁，请联系管理员！");
                return result;
            }
            else
            {
                // A successful login clears the counter, moves the previous Last IP and time into
                // Ex, and records the current ones as Last.
                model.ErrLoginCount = 0;
                model.ErrLoginTime = TimeHelper.Now;
                model.ExIp = model.LastIp;
                model.ExTime = model.LastTime;
                model.LastIp = IPUrlHelper.GetIP();
                model.LastTime = TimeHelper.Now;
                if (DAL.MemberUsersServices.Update(model))
                {
                    RemoveCache();
                    // Device registration must also succeed. Its content, not the member record,
                    // is what the caller receives on success.
                    ResultModel deviceResult = UserLoginDeviceManager.Login(login.Email, model.ID,login.ClientId, login.RegistrationID, login.Source,login.DeviceType, login.Sdk_int);
                    if (deviceResult.success)
                    {
                        MemberUserLogManager.Insert(MemberUsersLogType.登录, model.ID, model.Mobile, model.Email, model.UserName, "登录成功！");//登录日志
                        // Runs ShopCartManager.ConvertCookiesToDatabase with the member's ID
                        // through EvalHelper, building the call as a string.
                        EvalHelper.Eval("Lanravia.BLL.ShopCartManager.ConvertCookiesToDatabase(" + model.ID.ToString() + ")");
                        result.Set(true, 3007, "帐号登录成功！", deviceResult.content);
                    }
                    else
                    {
                        result.Set(false, 3008, "帐号登录失败，请重试！");
                    }
                }
                else
                {
                    result.Set(false, 3008, "帐号登录失败，请重试！");
                }
            }
            return result;
        }

        #endregion

        #region 修改邮箱
        /// <summary>
        /// 修改邮箱
        /// </summary>
        /// <param name="device"></param>
        /// <param name="model"></param> 
        /// <returns></returns>
        public static ResultModel EmailEdit(UserLoginDevice device, Lanravia.Models.MemberUsers model)
        {
            // The result name is Command + "EmailEdit" from the start.
            ResultModel result = new ResultModel(Command + "EmailEdit", 0, false);
            if (model == null || device==null)
            {
                result.Set(false, 1000, "获取信息失败！");
                return result;
            }

            result = MemberUsersAccountManager.GetUseFormValidator(MemberUsersAccountType.修改邮箱Step2, false, "1").Check(model, false);
            if (result.success)
            {
                result.Set(Command + "EmailEdit");
                // The record is loaded by the device's UserID, so the change always applies to the
                // logged-in account.
                var userModel = GetModelbyId(device.UserID);
                if (userModel == null || userModel.Status == false)
                {
                    result.Set(false, 1001, "您当前账号已退出，请重新登录！");
                    return result;
                }

                // The posted Email must equal the stored one. This confirms the caller knows the
                // current address before the codes are checked.
                if (userModel.Email != model.Email)
                {
                    result.Set(false, 1001, "您输入的当前邮箱不是您正在使用的邮箱！");
                    return result;
                }
                // Codes for both the current and the new address are verified in one call, tied to
                // this user ID.
                result = UserEmailValidateManager.CheckEditEmailCode(device.UserID, model.Email, model.verifyCode, model.newEmail, model.newVerifyCode);
                if (result.success)
                {
                    result.Set(Command + "EmailEdit");
                    // Only the email changes on a successful code check.
                    userModel.Email = model.newEmail;
                    if (DAL.MemberUsersServices.Update(userModel))
                    {
                        RemoveCache();
                        MemberUserLogManager.Insert(MemberUsersLogType.修改邮箱, userModel.ID, userModel.Mobile, userModel.Email, userModel.UserName, "邮箱修改成功(邮箱)！");
                        result.Set(true, 1011, "邮箱修改成功！");
                    }
                    else
                    {
                        result.Set(false, 1012, "操作失败！");
                    }
                }
            }
            return result;
        }
        #endregion

        #region  邮箱忘记密码

        /// <summary>
        /// 邮箱忘记密码
        /// </summary>
        /// <param name="remodel"></param>
        /// <returns></returns>
        public static ResultModel EmailForget(Lanravia.Models.MemberUsers remodel)
        {
            ResultModel result = new ResultModel(Command + "EmailForgetMemberUsers", 0, false);
            if (remodel == null)
            {
                result.Set(false, 1000, "获取信息失败！");
                return result;
            }

            result = MemberUsersAccountManager.GetUseFormValidator(MemberUsersAccountType.忘记密码, false, "1").Check(remodel, false);
            if (result.success)
            {
                result.Set(Command + "EmailForgetMemberUsers");
                // Looks up the account by email alone, with an exact match.
                Lanravia.Models.MemberUsers userModel = GetModelbyEmail(remodel.Email);
                if (userModel == null)
                {
                    result.Set(false, 1003, "该邮箱地址尚未注册帐号！");
                    return result;
                }
                // The reset code is checked against the user's ID as well as the email, so a code
                // issued for one account does not apply to another.
                result = UserEmailValidateManager.CheckFogetCode(userModel.ID, remodel.Email, remodel.verifyCode);
                if (result.success)
                {
                    result.Set(Command + "ForgetMemberUsers");
                    // As in MobileForget, only the hash changes, after which the account's
                    // logged-in devices go through EditPass(id, 0).
                    userModel.UserPass = EncodingUserPass(remodel.UserPass);
                    if (DAL.MemberUsersServices.Update(userModel))
                    {
                        RemoveCache();
                        MemberUserLogManager.Insert(MemberUsersLogType.忘记密码, userModel.ID, userModel.Mobile, userModel.Email, userModel.UserName, "密码重置成功(邮箱)！");
                        UserLoginDeviceManager.EditPass(userModel.ID, 0);//重置该账号登录的所有设备
                        result.Set(true, 1011, "密码重置成功,请使用新密码登录！");
                    }
                    else
                    {
                        result.Set(false, 1012, "操作失败！");
                    }
                }
            }
            return result;
        }
        #endregion
        #endregion

    }
}
