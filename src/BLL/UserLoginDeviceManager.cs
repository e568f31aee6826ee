/*
 * Manages per-device login records for members. Login either refreshes the expiry of an existing
 * row for the same user and client ID, or inserts a new row with a freshly signed access token and
 * then writes the authorization data through CheckLogin. CheckLogin compares an MD5 of each stored
 * token plus the "UserLoginDevice" command string against the caller's value, so session and
 * cookie data carry that hashed form while the client holds the raw token. CheckPageLogin tries
 * explicit credentials, then the session, then cookies. Logout, password change and admin deletes
 * remove rows and clear the per-user cache entry, and GetGrid builds the admin list view over the
 * same table.
 */
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.MySystemData;
using Lanravia.Models;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Linq.Expressions;
using System.Security.Cryptography;

namespace Lanravia.BLL
{
    /// <summary>
    /// 用户登录设备-操作类
    /// </summary>
    public class UserLoginDeviceManager
    {
        /// <summary>
        /// model的中文名
        /// </summary>
        private static string Command = "UserLoginDevice";


        #region 后台管理
        #region 获取DoNetGrid显示代码
        /// <summary>
        /// 获取DoNetGrid显示代码
        /// </summary>
        /// <returns></returns>
        public static Lanravia.UIContextBase.FlexiGrid GetGrid()
        {
            // Built once and captured by the DeviceType column lambda below, so each row's enum
            // name (for example "Android") is mapped to its label without rebuilding the
            // dictionary per row.
            Dictionary<string, string> device = GetDeviceType();
            //字段信息
            Lanravia.UIContextBase.FlexiGrid myGrid = Lanravia.UIContextBase.SimpleGrid
            (
                  "Member_ApiManager"
                , Command + "List"
            );
            // Each column pairs a header, a field name and a selector over UserLoginDevice.
            // DeviceType and Sdk_int transform their values: an unmatched device name becomes an
            // empty string, and an Sdk_int of 0 or below shows blank.
            myGrid.SetUsePager(true) //分页
            .AddGridColumn
            (
                new GridColumn("ID", "ID", GridServiceFun.Creat<UserLoginDevice>(
                    m => m.ID)
                    , false, "left", 50, false, false
                )
            ).AddGridColumn
            (
                new GridColumn("用户ID", "UserID", GridServiceFun.Creat<UserLoginDevice>(
                    m => m.UserID)
                    , false, "left", 100, false, false
                )
            ).AddGridColumn
            (
                new GridColumn("登录方式", "LoginType", GridServiceFun.Creat<UserLoginDevice>(
                    m => m.LoginType)
                    , false, "left", 100, false, false
                )
            ).AddGridColumn
            (
                new GridColumn("设备类型", "DeviceType", GridServiceFun.Creat<UserLoginDevice>(
                    m => device.Lanravia_GetOrDefault(m.DeviceType.ToString(), ""))
                    , false, "left", 100, false, false
                )
            ).AddGridColumn
            (
                new GridColumn("系统版本", "Sdk_int", GridServiceFun.Creat<UserLoginDevice>(
                    m => m.Sdk_int <= 0 ? "" : m.Sdk_int.ToString())
                    , false, "left", 100, false, false
                )
            ).AddGridColumn
            (
                new GridColumn("设备名称", "ClientName", GridServiceFun.Creat<UserLoginDevice>(
                    m => m.ClientName)
                    , false, "left", 100, false, false
                )
            ).AddGridColumn
            (
                new GridColumn("客户端ID", "ClientId", GridServiceFun.Creat<UserLoginDevice>(
                    m => m.ClientId)
                    , false, "left", 270, false, false
                )
            ).AddGridColumn
            (
                new GridColumn("操作时间", "AddTime", GridServiceFun.Creat<UserLoginDevice>(
                    m => m.AddTime.FormatTime())
                    , false, "left", 120, false, false
                )
            ).AddGridColumn
            (
                new GridColumn("操作IP", "AddIp", GridServiceFun.Creat<UserLoginDevice>(
                    m => m.AddIp)
                    , false, "left", 100, false, false
                )
            );

            //是否有删除权限
            var principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // The delete button is added only for a signed-in admin whose menus pass CheckMenus
            // for "UserLoginDeviceDelete". The same Command prefix also names the list action
            // "UserLoginDeviceList" passed to SimpleGrid above.
            if (principal != null && principal.UserModel != null && AdminHelper.CheckMenus(principal.UserModel, Command + "Delete").success)
            {
                myGrid.AddGridButton(
                    new GridButton("Member_ApiManager", Lanravia.Enum.GridButtonType.接口请求, "Delete", "删除", Command + "Delete", "delete", " ")
                );
            }

            //搜索
            myGrid.AddGridSearch(
                new GridSearch(Lanravia.Enum.DoNetControl.单选下拉菜单_枚举, false, "DeviceType", "请选择设备类型", "", 0, GetDeviceType(), "")
            ).AddGridSearch(
                new GridSearch(Lanravia.Enum.DoNetControl.文本框, true, "UserID", "用户ID", "", 20, "", "")
            ).AddGridSearch(
                new GridSearch(Lanravia.Enum.DoNetControl.Date, true, "MinTime", "开始时间", "", 120, "", "")
            ).AddGridSearch(
                new GridSearch(Lanravia.Enum.DoNetControl.Date, true, "MaxTime", "结束时间", "", 120, "", "")
            );


            // Search fields are a device type dropdown fed by GetDeviceType, a user ID text box,
            // and a MinTime/MaxTime date range.
            return myGrid;
        }

        /// <summary>
        /// 获取设备类型
        /// </summary>
        public static Dictionary<string, string> GetDeviceType()
        {
            // Keys are enum member names from ToString, matching the m.DeviceType.ToString()
            // lookup in GetGrid. A deviceType value not listed here has no key, so the grid shows
            // it blank.
            return new Dictionary<string, string>
            {
                { Lanravia.Enum.deviceType.Unknown.ToString(), "未知" },
                { Lanravia.Enum.deviceType.Android.ToString(), "安卓" },
                { Lanravia.Enum.deviceType.IOS.ToString(), "IOS" },
                { Lanravia.Enum.deviceType.WX.ToString(), "微信小程序" },
                { Lanravia.Enum.deviceType.Web.ToString(), "H5网站" },
            };
        }
        #endregion

        #region 删除Cache缓存
        /// <summary>
        /// 删除Cache缓存
        /// </summary>
        /// <param name="userId">用户ID</param>
        public static void RemoveCache(long userId)
        {
            // Per-user entries are keyed as Command, an underscore and the ID, so userId 42
            // removes "UserLoginDevice_42".
            CacheHelper.Remove(Command + "_" + userId);

            // A userId of 0 or below means the affected users are not known, as in DeleteList,
            // which passes 0. In that case the key "UserLoginDevice_0" is removed and RemoveStart
            // is then called with the bare "UserLoginDevice" prefix.
            if (userId <= 0)
            {
                CacheHelper.RemoveStart(Command);
            }
        }
        #endregion
        #endregion


        #region 登录
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="account">账号（手机/邮箱/账号）</param>
        /// <param name="userId">用户Id</param>
        /// <param name="clientId">登录设备唯一ID(每个设备）平台内部如：准入码--当前，对外部：推送ID</param>
        /// <param name="registrationID">推送ID(一定有值，如果用户不提交则用服务器请求全局唯一ID：统一处理)</param>
        /// <param name="loginType">登录方式（短信，微信，支付宝登录，账号登录）默认为账号登录</param>
        /// <param name="deviceType">设备类型:1为H5网站；2位android设备,3为iOS设备,4为微信小程序,未定义的为0</param>
        /// <param name="sdk_int">系统版本（安卓用SDK,IOS用）</param>
        /// <returns>判断结果</returns>
        public static ResultModel Login(string account, long userId, string clientId, string registrationID, string loginType, Lanravia.Enum.deviceType deviceType, long sdk_int)
        {
            // Code 1000 marks success on both branches, and 1001 is returned only when the insert
            // yields no positive ID.
            ResultModel myreturn = new ResultModel(Command, 0);
            //判断设备及兼容历史登录信息
            UserLoginDevice model = GetModelbyUserIdAndDevice(userId, clientId);
            // An existing row for this user and the client ID as passed (before any session-ID
            // fallback below) is reused. Its token is kept, and only ExpiredTime moves to now plus
            // CookieInfoExpires minutes. The result data is that entity itself, not the
            // UserLoginModel the new-row branch returns.
            if (model != null)
            {
                //登录凭证过期时间 重设
                model.ExpiredTime = TimeHelper.Now.AddMinutes(Lanravia.CookieHelper.CookieInfoExpires);
                UserLoginDeviceServices.Update(model);
                myreturn.Set(true, 1000, "登录成功！", model);
            }
            else
            {
                // Without a push ID, both RegistrationID and ClientId become the current session
                // ID, which ties such a login to its session. If HttpContext.Current is null, both
                // become null and are stored as "" by the ?? operators below.
                if (string.IsNullOrWhiteSpace(registrationID))
                {
                    registrationID = Lanravia.HttpContext.Current?.Session.SessionID;
                    clientId = registrationID;
                }
                // The access token is an HMAC-SHA1 signature from EncodingHelper.HmacSha1Sign over
                // user ID, a timestamp to ten-thousandths of a second, client ID, the raw
                // loginType (not the defaulted "账号") and a random nonce. It is keyed with the MD5
                // of client ID plus device type name, then passed through StringHelper.GetLength2
                // with 100. The nonce makes two logins in the same tick differ.
                model = new UserLoginDevice()
                {
                    UserID = userId//用户ID
                    , ClientId = clientId ?? ""//客户端ID(每个设备）
                    , ClientName = ""//客户端名称
                    , RegistrationID = registrationID ?? ""//推送ID
                    , DeviceType = deviceType//设备类型:1为H5网站；2位android设备,3为iOS设备,4为微信小程序,未定义的为0
                    , Sdk_int = sdk_int//系统版本（安卓用SDK,IOS用）
                    , LoginType = (string.IsNullOrWhiteSpace(loginType)) ? "账号" : loginType //登录方式
                    , AddTime = TimeHelper.Now//添加时间
                    , AddIp = IPUrlHelper.GetIP()//添加ip
                    , ExpiredTime = TimeHelper.Now.AddMinutes(CookieHelper.CookieInfoExpires)//登录凭证过期时间
                    , AccessToken = StringHelper.GetLength2(EncodingHelper.HmacSha1Sign(userId.ToString() + TimeHelper.Now.ToString("yyyyMMddHHmmssffff") + clientId + loginType + NewNonce(), EncodingHelper.GetMd5(clientId + deviceType.ToString())), 100) //用户凭证
                };
                // Insert also receives CookieHelper.IsUserSigle. The returned value becomes the
                // row ID, and only a positive ID counts as success.
                model.ID = UserLoginDeviceServices.Insert(model, Lanravia.CookieHelper.IsUserSigle);
                if (model.ID > 0)
                {
                    // After clearing this user's cache entry, CheckLogin with isEncrypt true
                    // hashes the new raw token. With saveSession true, it stores userId and that
                    // hashed token through SetAuthorize, and its own result is not used.
                    RemoveCache(userId);
                    //检查账号登录
                    CheckLogin(model.UserID, model.AccessToken, true, true);
                    // The client receives the raw token and its expiry. isRememberAccount falls
                    // back to false when the cached config is null.
                    myreturn.Set(true, 1000, "登录成功！", new UserLoginModel()
                    {
                        isRememberAccount = SessionCookieConfigManager.GetConfigByCache()?.IsRememberAccount ?? false
                        , account = account
                        , userId = model.UserID
                        , accessToken = model.AccessToken
                        , expiredTime = model.ExpiredTime
                    });
                }
                else
                {
                    myreturn.Set(false, 1001, "登录失败！");
                }
            }
            return myreturn;
        }

        /// <summary>
        /// 生成随机串
        /// </summary>
        private static string NewNonce()
        {
            // 32 bytes from the cryptographic RNG encode to a 44-character Base64 string, ending
            // in one "=" pad.
            byte[] bytes = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return Convert.ToBase64String(bytes);
        }
        #endregion

        #region 登录验证
        /// <summary>
        /// 登录验证
        /// <para>用户必须为活动状态 停用/过期 都会验证失败</para>
        /// <para>2021年4月20日 只支持登录用户</para>
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="accessToken">登录口令</param>
        /// <returns>判断结果</returns>
        public static ResultModel CheckLogin(long userId, string accessToken)
        {
            // Public entry point for callers holding the raw token. It rejects user IDs below 1 or
            // a blank token with 2003, then validates without writing session or cookie data.
            ResultModel myreturn = new ResultModel(Command, 0);
            if (userId < 1 || string.IsNullOrWhiteSpace(accessToken))
            {
                myreturn.Set(false, 2003, "登录失效，请重新登录！", null, true);
                return myreturn;
            }
            //检查账号登录
            return CheckLogin(userId, accessToken, true, false);
        }


        /// <summary>
        /// 登录验证
        /// <para>用户必须为活动状态 停用/过期 都会验证失败</para>
        /// <para>2021年4月20日 只支持登录用户</para>
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="accessToken">登录口令</param>
        /// <param name="isEncrypt">accessToken是否已加密</param>
        /// <param name="saveSession">是否写入权限</param>
        /// <returns>判断结果</returns>
        private static ResultModel CheckLogin(long userId, string accessToken, bool isEncrypt, bool saveSession = true)
        {
            // Result codes are 2003 for missing input, 2001 for no stored rows or no token match,
            // 2004 for expired, and 2002 for valid.
            ResultModel myreturn = new ResultModel(Command, 0);
            if (userId < 1 || string.IsNullOrWhiteSpace(accessToken))
            {
                myreturn.Set(false, 2003, "登录失效，请重新登录！", null, true);
                return myreturn;
            }

            // isEncrypt true means the caller passed the raw token, which is turned into MD5(token
            // + "UserLoginDevice") here. Session and cookie values are already in that form, so
            // CheckPageLogin passes false for them and true for explicit parameters.
            if (isEncrypt)
            {
                accessToken = Lanravia.EncodingHelper.GetMd5(accessToken + Command);//加密数据
            }

            //检查当前用户登录情况
            IList<UserLoginDevice> lst = GetUserAccessToken(userId);
            // All of the user's rows are loaded, and a null list fails with 2001, just like a
            // missing match.
            if (lst == null)
            {
                myreturn.Set(false, 2001, "登录失效，请重新登录！", null, true);
                return myreturn;
            }
            // Each stored raw token is hashed the same way and compared, so any of the user's
            // devices can validate. With several matches, the first in ascending ID order wins.
            UserLoginDevice model = lst.FirstOrDefault(li =>
                EncodingHelper.GetMd5(li.AccessToken + Command) == accessToken
            );
            if (model == null)
            {
                myreturn.Set(false, 2001, "登录失效，请重新登录！", null, true);
                return myreturn;
            }
            // Expiry is checked only after a match, and an expired row stays in the table; it is
            // not deleted here.
            if (model.ExpiredTime < TimeHelper.Now)
            {
                myreturn.Set(false, 2004, "登录失效，请重新登录！", null, true);
            }
            else
            {
                // The hashed token, not the raw one, is written via SetAuthorize under Command
                // with false as the third argument. This is what CheckPageLogin later reads back
                // from the session or cookies.
                if (saveSession)
                {
                    MyDictionary<string, string> authorizeData = new MyDictionary<string, string>() {
                        { "userId", userId.ToString() },
                        { "accessToken", accessToken }
                    };
                    AuthorizeIHelper.SetAuthorize(Command, authorizeData, false);
                }
                // Success carries the matched UserLoginDevice row as data.
                myreturn.Set(true, 2002, "登录成功！", model);
            }
            return myreturn;
        }
        #endregion

        #region 页面检查登录
        /// <summary>
        /// 页面检查登录
        /// </summary>
        /// <param name="guserId">用户ID</param>
        /// <param name="gaccessToken">登录口令</param>
        /// <returns></returns>
        public static ResultModel CheckPageLogin(long guserId = 0, string gaccessToken = null)
        {
            // Sources are tried in order until one succeeds: explicit guserId/gaccessToken, then
            // the session if config.IsSession, then cookies. Each successful CheckLogin call here
            // rewrites the authorization data.
            ResultModel checkresult = new ResultModel(Command, 0);
            // Both values are needed; a user ID of 0 or an empty token skips the explicit check.
            if (guserId > 0 && !string.IsNullOrEmpty(gaccessToken))
            {
                checkresult = CheckLogin(guserId, gaccessToken, true, true);
            }
            if (!checkresult.success)
            {
                var config = SessionCookieConfigManager.GetConfigByCache();
                if (config.IsSession)
                {
                    if (AuthorizeIHelper.GetAuthorizeSession(Command) != null)
                    {
                        MyDictionary<string, string> sessionModel = AuthorizeIHelper.GetAuthorizeSession(Command);
                        if (sessionModel != null && sessionModel.Count > 0)
                        {
                            // Session values hold the already hashed token written by
                            // SetAuthorize, so isEncrypt is false here.
                            long checkUserID = sessionModel.GetLongValue("userId");
                            string checkAccesstoken = (sessionModel.GetStringValue("accessToken") ?? "").Trim();
                            checkresult = CheckLogin(checkUserID, checkAccesstoken, false, true);
                        }
                    }
                }
                if (!checkresult.success)
                {
                    // Cookies are read when cookie mode is on, or as the fallback when session
                    // mode is off. With both flags off, cookies are still tried.
                    if (config.IsCookies || !config.IsSession)
                    {
                        MyDictionary<string, string> cookieModel = AuthorizeIHelper.GetAuthorizeCookies(Command);
                        if (cookieModel != null && cookieModel.Count > 0)
                        {
                            long checkUserID = cookieModel.GetLongValue("userId");
                            string checkAccesstoken = (cookieModel.GetStringValue("accessToken") ?? "").Trim();
                            checkresult = CheckLogin(checkUserID, checkAccesstoken, false, true);
                        }
                    }
                }
            }
            return checkresult;
        }
        #endregion

        #region 查询得到该用户的登录钥
        /// <summary>
        /// 查询得到该用户的登录钥
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <returns></returns>
        private static IList<UserLoginDevice> GetUserAccessToken(long userId)
        {
            // Starts from an always-true predicate and ANDs the user filter. GetAllList then
            // receives count 0 with ordering by ID ascending.
            Expression<Func<UserLoginDevice, bool>> linqWhere = MyExtensions.True<UserLoginDevice>();
            linqWhere = linqWhere.And(l => l.UserID == userId);
            return GetAllList(0, linqWhere, m => m.ID);
        }
        #endregion


        #region 退出登录
        /// <summary>
        /// 退出登录
        /// </summary>
        /// <returns></returns>
        public static ResultModel LoginOut()
        {
            // The principal here is typed on UserLoginDevice, so its UserModel carries the raw
            // AccessToken stored on the row. Without a principal, logout still reports 3001
            // success.
            var principal = AuthorizeIHelper.GetPrincipal<UserLoginDevice>();
            if (principal != null && principal.UserModel != null)
            {
                return LoginOut(principal.UserModel.UserID, principal.UserModel.AccessToken);
            }
            return new ResultModel(Command, 0).Set(true, 3001, "成功退出登录！");
        }


        /// <summary>
        /// 根据登录钥验证用户登录信息
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="accessToken">登录钥</param>
        /// <returns></returns>
        public static ResultModel LoginOut(long userId, string accessToken)
        {
            // Looks up the row by user ID and raw token, with no hashing, unlike CheckLogin. An
            // unknown pair is treated as already logged out (3001), an actual delete returns 3002,
            // and a failed delete returns 3003.
            ResultModel myreturn = new ResultModel(Command, 0);
            //赋值
            var model = GetModelbyAccessToken(userId, accessToken);
            if (model == null)
            {
                myreturn.Set(true, 3001, "成功退出登录！");
            }
            else
            {
                //数据入库
                if (UserLoginDeviceServices.DeletebyId(model.ID))
                {
                    RemoveCache(userId);
                    // The logout log entry uses the member's mobile, email and user name when the
                    // member exists. Otherwise it uses blanks with the given user ID.
                    var user = MemberUsersManager.GetModelbyId(userId);
                    if (user != null)
                    {
                        MemberUserLogManager.Insert(MemberUsersLogType.退出登录, user.ID, user.Mobile, user.Email, user.UserName, "成功退出登录！");
                    }
                    else
                    {
                        MemberUserLogManager.Insert(MemberUsersLogType.退出登录, userId, "", "", "", "成功退出登录！");
                    }
                    myreturn.Set(true, 3002, "成功退出登录！");
                }
                else
                {
                    myreturn.Set(false, 3003, "退出失败！");
                }
            }
            return myreturn;
        }

        /// <summary>
        /// 修改密码成功后退出用户登录
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="udId">登录钥索引</param>
        /// <returns></returns>
        public static ResultModel EditPass(long userId, long udId)
        {
            // Deletes login rows through DeletebyUserId with the user ID and udId, then clears
            // that user's cache. Returns 4002 on success and 4003 when the delete reports failure.
            ResultModel myreturn = new ResultModel(Command, 0);
            //数据入库
            if (UserLoginDeviceServices.DeletebyUserId(userId, udId))
            {
                RemoveCache(userId);
                myreturn.Set(true, 4002, "登录信息已全部失效！");
            }
            else
            {
                myreturn.Set(false, 4003, "退出失败！");
            }
            return myreturn;
        }
        #endregion


        #region 删除
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Id">Id</param>
        public static ResultModel DeletebyId(long Id)
        {
            // A missing ID counts as success (5000, data 0), so repeated deletes of the same row
            // don't fail. A real delete clears the owner's cache using the UserID from the fetched
            // row.
            ResultModel myreturn = new ResultModel(Command, 0);
            //判断ID
            var model = GetModelbyId(Id);
            if (model == null)
            {
                myreturn.Set(true, 5000, "操作成功！", 0);
            }
            else
            {
                if (UserLoginDeviceServices.DeletebyId(Id))
                {
                    RemoveCache(model.UserID);
                    myreturn.Set(true, 5002, "用户设备已删除！");
                }
                else
                {
                    myreturn.Set(false, 5003, "用户设备删除失败！");
                }
            }
            return myreturn;
        }

        /// <summary>
        /// 删除列表
        /// </summary>
        /// <param name="idlist">Id列表</param>
        public static ResultModel DeleteList(IList<long> idlist)
        {
            // A null or empty list fails with 6000 before reaching the data layer. After a bulk
            // delete the owners are unknown, so RemoveCache(0) clears by the whole prefix.
            ResultModel myreturn = new ResultModel(Command, 0);
            //判断ID
            if (idlist == null || idlist.Count == 0)
            {
                myreturn.Set(false, 6000, "请选择要删除的信息！");
            }
            else if (UserLoginDeviceServices.DeleteList(idlist))
            {
                RemoveCache(0);
                myreturn.Set(true, 6001, "操作成功！");
            }
            else
            {
                myreturn.Set(false, 6002, "操作失败！");
            }
            return myreturn;
        }
        #endregion

        #region 获取数据实体
        /// <summary>
        /// 获取用户登录信息
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="device">客户端ID</param>
        /// <returns></returns>
        public static UserLoginDevice GetModelbyUserIdAndDevice(long userId, string device)
        {
            // Takes one row for this user and client ID, ordered by ExpiredTime descending, so if
            // duplicates exist the one expiring latest is returned. Returns null when none match.
            IList<UserLoginDevice> lst = GetAllList(1,
                model => model.UserID == userId && model.ClientId == device
                , model => model.ExpiredTime
                , true
            );
            if (lst != null && lst.Count > 0)
            {
                return lst[0];
            }
            return null;
        }
        /// <summary>
        /// 获取用户登录信息
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="accessToken">登录钥</param>
        /// <returns></returns>
        public static UserLoginDevice GetModelbyAccessToken(long userId, string accessToken)
        {
            // Same query shape as GetModelbyUserIdAndDevice, but matches the raw stored
            // AccessToken; LoginOut uses it.
            IList<UserLoginDevice> lst = GetAllList(1,
                model => model.UserID == userId && model.AccessToken == accessToken
                , model => model.ExpiredTime
                , true
            );
            if (lst != null && lst.Count > 0)
            {
                return lst[0];
            }
            return null;
        }
        /// <summary>
        /// 根据Id获取数据实体
        /// </summary>
        /// <param name="ID">索引</param>
        /// <returns></returns>
        public static UserLoginDevice GetModelbyId(long ID)
        {
            // Delegates straight to the data service with no cache step.
            return UserLoginDeviceServices.GetModelbyId(ID);
        }

        #endregion

        #region 获取列表
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="pageSize">显示记录数</param>
        /// <param name="pageIndex">当前请求页码</param>
        /// <param name="doCount">数据库操作影响行数</param>
        /// <param name="linqOrder">排序字段</param>
        /// <param name="linqWhere">判断条件</param>
        /// <param name="isDesc">false asc升序，true desc降序</param>
        /// <returns>数据实体列表</returns>
        public static IList<UserLoginDevice> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<UserLoginDevice, object>> linqOrder = null, bool isDesc = false, Expression<Func<UserLoginDevice, bool>> linqWhere = null)
        {
            // Forwards to MySystemDataServiceBase<UserLoginDevice>, paging with a single sort
            // expression and filling doCount.
            return MySystemDataServiceBase<UserLoginDevice>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="pageSize">显示记录数</param>
        /// <param name="pageIndex">当前请求页码</param>
        /// <param name="doCount">数据库操作影响行数</param>
        /// <param name="linqOrder">排序字段</param>
        /// <param name="linqWhere">判断条件</param>
        /// <returns>数据实体列表</returns>
        public static IList<UserLoginDevice> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<UserLoginDevice, object>>, bool> linqOrder, Expression<Func<UserLoginDevice, bool>> linqWhere = null)
        {
            // Same paging, but the dictionary maps each sort expression to its descending flag.
            return MySystemDataServiceBase<UserLoginDevice>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 根据Where条件排序查询数据列表
        /// </summary>
        /// <param name="count">查询记录条数</param>
        /// <param name="linqWhere">查询条件</param>
        /// <param name="linqOrder">排序条件</param>
        /// <param name="isDesc">false asc升序，true desc降序</param>
        /// <returns>数据实体列表</returns>
        public static IList<UserLoginDevice> GetAllList(int count = 0, Expression<Func<UserLoginDevice, bool>> linqWhere = null, Expression<Func<UserLoginDevice, object>> linqOrder = null, bool isDesc = false)
        {
            // Unpaged, with count bounding the rows; GetUserAccessToken passes count 0 here.
            return MySystemDataServiceBase<UserLoginDevice>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 根据Where条件查询数据列表
        /// </summary>
        /// <param name="count">查询记录条数</param>
        /// <param name="linqWhere">查询条件</param>
        /// <param name="linqOrder">排序字段</param>
        /// <returns>数据实体列表</returns>
        public static IList<UserLoginDevice> GetAllList(int count, Expression<Func<UserLoginDevice, bool>> linqWhere, Dictionary<Expression<Func<UserLoginDevice, object>>, bool> linqOrder)
        {
            // Unpaged with several sort expressions, each mapped to its descending flag.
            return MySystemDataServiceBase<UserLoginDevice>.GetAllList(count, linqWhere, linqOrder);
        }
        #endregion

        #region 获取总记录数
        /// <summary>
        /// 根据Where条件查询记录数
        /// </summary>
        /// <param name="linqWhere">查询条件</param>
        /// <returns>数据实体列表</returns>
        public static long GetCount(Expression<Func<UserLoginDevice, bool>> linqWhere = null)
        {
            // A null linqWhere is passed through unchanged.
            return MySystemDataServiceBase<UserLoginDevice>.GetCount(linqWhere);
        }
        #endregion
    }

    /// <summary>
    /// 用户登录状态切换
    /// </summary>
    public class UserAuthorizeSigle : IAuthorizeSigle
    {

        /// <summary>
        /// 切换管理员登录不验证
        /// </summary>
        public void ClearAdmin()
        {

        }
        /// <summary>
        /// 切换管理员登录验证会员表
        /// <para>暂支持单设备登录</para>
        /// </summary>
        public void ClearUser()
        {
            // ClearAdmin is empty, so switching to admin leaves member login rows alone. Switching
            // to user clears stored login keys through ClearLoginKey in the data layer.
            Lanravia.DAL.UserLoginDeviceServices.ClearLoginKey();
        }
    }
}
