/*
 * Builds the admin list grid and edit form for member accounts, and creates, updates, deletes and
 * looks up members through DAL.MemberUsersServices and MySystemDataServiceBase. GetFormValidator
 * is shared: Insert and Update both run its Check before any write, and Update also reuses its
 * item list to decide which posted fields are copied onto the stored record. Uniqueness of email,
 * of country code plus mobile, and of user name is enforced through the GetModelby lookups, which
 * all go through the count-limited GetAllList overload. Each successful insert or update then
 * calls RemoveCache, and passwords are stored only as the output of EncodingUserPass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanravia.Models;
using Lanravia.Enum;
using System.Linq.Expressions;
using static Lanravia.UIContextBase;
using System.Web;

namespace Lanravia.BLL
{
    /// <summary>
    /// 
    /// </summary>
    public partial class MemberUsersManager
    {
        /// <summary>
        /// 查询菜单id
        /// </summary>
        private static string Command = "MemberUsers";
        /// <summary>
        /// Shared by Register in the other part of this class: it serialises the email-exists
        /// check, the code check and the insert within this process, so two concurrent
        /// registrations for one email cannot both pass the check.
        /// </summary>
        private static readonly object lockObj = new object();

        #region 管理功能接口

        /// <summary>
        /// 列表查询条件
        /// </summary>
        /// <returns></returns>
        public static FlexiGrid GetGrid()
        {
            // Both lookups are built once per call and captured by the column lambdas below, so
            // each row's group name and status text come from these dictionaries rather than from
            // a query per row.
            System.Collections.Generic.Dictionary<long, string> groupDictionary = MemberUserGroupManager.GetDictionaryTo();
            System.Collections.Generic.Dictionary<string, string> statusList = MemberUsersManager.GetStatusShow();
            // The grid's data action is Command + "List", which gives "MemberUsersList".
            FlexiGrid flexiGrid = UIContextBase.SimpleGrid("Member_ApiManager", Command + "List");
            // Free-text fields pass through HtmlEncode before display. The status column looks up
            // m.Status.ToString(), "True" or "False", in GetStatusShow, whose keys are also
            // produced by bool.ToString, so the two always match.
            flexiGrid.SetUsePager(true)
                .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<Lanravia.Models.MemberUsers>(m => m.ID), false, "left", 50))
                .AddGridColumn(new GridColumn("头像", "Avatar", GridServiceFun.Creat<Lanravia.Models.MemberUsers>(m => LinkHelper.GetImage("followtips", m.Avatar, "", 56, 16, "")), false, "center", 60))
                .AddGridColumn(new GridColumn("手机号码", "Mobile", GridServiceFun.Creat<Lanravia.Models.MemberUsers>(m => EncodingHelper.HtmlEncode(m.Mobile)), false, "left", 100))
                .AddGridColumn(new GridColumn("邮箱", "email", GridServiceFun.Creat<Lanravia.Models.MemberUsers>(m => EncodingHelper.HtmlEncode(m.Email)), false, "left", 100))
                .AddGridColumn(new GridColumn("用户名", "UserName", GridServiceFun.Creat<Lanravia.Models.MemberUsers>(m => EncodingHelper.HtmlEncode(m.UserName)), false, "left", 100))
                .AddGridColumn(new GridColumn("会员等级", "MemberUserGroupId", GridServiceFun.Creat<Lanravia.Models.MemberUsers>(
                    m => groupDictionary.GetStringValue(m.MemberUserGroupId)), false, "center", 60))
                .AddGridColumn(new GridColumn("状态", "Status", GridServiceFun.Creat<Lanravia.Models.MemberUsers>(
                    m => statusList.Lanravia_GetOrDefault(m.Status.ToString())), false, "center", 60))
                .AddGridColumn(new GridColumn("注册时间", "AddTime", Lanravia.GridServiceFun.Creat<Lanravia.Models.MemberUsers>(m => m.AddTime.FormatTime()), false, "center", 120))
                .AddGridColumn(new GridColumn("注册IP", "AddIp", Lanravia.GridServiceFun.Creat<Lanravia.Models.MemberUsers>(m => m.AddIp), false, "center", 100));

            // Action buttons are added only when an admin principal with a user model is present.
            // Without one, the grid keeps its columns and search fields but has no edit, add or
            // delete buttons.
            var admin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            if (admin != null && admin.UserModel != null)
            {
                // Each button is gated by a menu permission named Command plus the action. For
                // example, edit requires "MemberUsersEdit".
                if (AdminHelper.CheckMenus(admin.UserModel, Command + "Edit").success)
                {
                    // Opens a tab at "MemberUsersEdit?id={id}". The {id} placeholder is filled
                    // from the ID value produced by the lambda.
                    flexiGrid.AddGridColumnButton(new GridColumnButton("Member_Manager", GridColumnButtonType.打开_Tab选项卡, "修改", "Edit_ID", GridServiceFun.Creat<Lanravia.Models.MemberUsers>(m=>m.ID), "edit", Command + "Edit?id={id}", "", false, "center", 60));
                }
                if (AdminHelper.CheckMenus(admin.UserModel, Command + "Add").success)
                {
                    flexiGrid.AddGridButton(new GridButton("Member_Manager", GridButtonType.打开_Tab选项卡, "Add"
                        , "添加", Command + "Add", "add", " "));
                }
                if (AdminHelper.CheckMenus(admin.UserModel, Command + "Delete").success)
                {
                    // Delete is an API request to "MemberUsersDelete" rather than a tab, so it
                    // runs against the selected rows without opening a page.
                    flexiGrid.AddGridButton(new GridButton("Member_ApiManager", GridButtonType.接口请求, "Delete"
                        , "删除", Command + "Delete", "delete", " "));
                }
            }

            // The status filter reuses GetStatusShow, so its option values are the same
            // "True"/"False" strings as the status column.
            flexiGrid.AddGridSearch(new GridSearch(DoNetControl.文本框, false, "Mobile", "手机号码"))
                .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "Email", "邮箱地址",""))
                .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "UserName", "用户名"))
                .AddGridSearch(new GridSearch(DoNetControl.单选下拉菜单_枚举, true, "Status", "请选择状态", "", 100, GetStatusShow()));
            return flexiGrid;
        }

        /// <summary>
        /// 验证填写数据
        /// </summary>
        /// <returns></returns>
        public static FormValidator GetFormValidator(string groupName, bool isInsert = false)
        {
            // Field order here is the form's display order. Update and EditInfo-style callers also
            // rely on this item list through GetFormValidatorItemArray to decide which fields are
            // copied.
            FormValidator formValidator = UIContextBase.SimpleFormValidator("基本信息", "PermissionsAdminGetFormValidator");
            formValidator.SetGroup(groupName);
            // The length validators below give a minimum and a maximum as strings. For example,
            // "0","10" lets an empty country code pass and rejects anything longer than 10
            // characters.
            formValidator.AddFormValidatorItem(op =>
                op.Creat<Lanravia.Models.MemberUsers>("国家区码", m => m.CountryCode, DoNetControl.文本框).SetDefaultValue("")
                    .SetOnShow("请输入国家区码", "请输入国家区码").SetInputValidator(new InputValidator(FormValidType.Must, "0", "10", "国家区码请输入10字符以内")));
            formValidator.AddFormValidatorItem(op =>
                op.Creat<Lanravia.Models.MemberUsers>("手机号码", m => m.Mobile, DoNetControl.文本框).SetDefaultValue("")
                    .SetOnShow("请输入手机号码", "请输入手机号码").SetInputValidator(new InputValidator(FormValidType.Must, "0", "20", "手机号码请输入20字符")));
            // The email regex is checked both on the client and on the server, so Check in Insert
            // and Update enforces it even when client scripts are bypassed.
            formValidator.AddFormValidatorItem(op =>
                op.Creat<Lanravia.Models.MemberUsers>("邮箱", m => m.Email, DoNetControl.文本框).SetDefaultValue("")
                .SetOnShow("请输入邮箱地址", "请输入邮箱地址").SetInputValidator(new InputValidator(FormValidType.Must, "0", "100", "邮箱地址请输入1-100字符"))
                .SetRegexValidator(new RegexValidator(RegexEnum.邮箱地址, "请输入正确的邮箱地址", RegexValidatorCompareType.Mutual, RegexValidatorParam.Client | RegexValidatorParam.Server)));
            // The regex enforces the user name pattern on top of the 18-character length limit.
            formValidator.AddFormValidatorItem(op =>
                op.Creat<Lanravia.Models.MemberUsers>("用户名", m => m.UserName, DoNetControl.文本框).SetDefaultValue("")
                .SetOnShow("请输入用户名", "请输入用户名").SetInputValidator(new InputValidator(FormValidType.Must, "0", "18", "用户名请输入1-18字符"))
                .SetRegexValidator(new RegexValidator(RegexEnum.LoginName, "用户名请输入英文字母、数字及下划线组成的且以英文字符或下划线开头的3-18位字符", RegexValidatorCompareType.Mutual, RegexValidatorParam.Client | RegexValidatorParam.Server)));
            formValidator.AddFormValidatorItem(op =>
                op.Creat<Lanravia.Models.MemberUsers>("昵称", m => m.NickName, DoNetControl.文本框).SetDefaultValue("")
                .SetOnShow("请输入昵称", "请输入昵称").SetInputValidator(new InputValidator(FormValidType.Must, "0", "15", "昵称请输入1-15字符"))
                .SetRegexValidator(new RegexValidator(RegexEnum.UserName, "昵称请输入中英文字符组成的3-15位字符", RegexValidatorCompareType.Mutual, RegexValidatorParam.Client | RegexValidatorParam.Server)));
            formValidator.AddFormValidatorItem(op =>
                op.Creat<Lanravia.Models.MemberUsers>("名", m => m.FirstName, DoNetControl.文本框).SetDefaultValue("")
                .SetOnShow("请输入名", "请输入名").SetInputValidator(new InputValidator(FormValidType.Must, "0", "20", "名请输入20字符以内")));
            formValidator.AddFormValidatorItem(op =>
                op.Creat<Lanravia.Models.MemberUsers>("姓", m => m.LastName, DoNetControl.文本框).SetDefaultValue("")
                .SetOnShow("请输入姓", "请输入姓").SetInputValidator(new InputValidator(FormValidType.Must, "0", "20", "姓请输入20字符以内")));
            // Insert demands a password of 6 to 18 characters. Update allows length 0, and Update
            // treats a blank password as keeping the stored hash, so admins can edit a member
            // without retyping it.
            if (isInsert)
            {
                formValidator.AddFormValidatorItem(op =>
                    op.Creat<Lanravia.Models.MemberUsers>("密码", m => m.UserPass, DoNetControl.PasswordInput).SetDefaultValue("")
                    .SetOnShow("请输入密码", "请输入密码", "请输入密码").SetInputValidator(new InputValidator(FormValidType.Must, "6", "18", "密码请输入6-18字符"))
                    .SetRegexValidator(new RegexValidator(RegexEnum.PassWord, "密码应当为1-18位大小写字母、数字和下划线组成，并以大小写字母或下划线开头的字符串", RegexValidatorCompareType.Mutual, RegexValidatorParam.Client | RegexValidatorParam.Server)));
                // EqPass is compared for string equality against the field keyed "userPass", so
                // both password boxes must match before Check succeeds.
                formValidator.AddFormValidatorItem(op =>
                    op.Creat<Lanravia.Models.MemberUsers>("重复密码", m => m.EqPass, DoNetControl.PasswordInput).SetDefaultValue("")
                    .SetOnShow("请再次输入密码", "请再次输入密码", "请再次输入密码").SetInputValidator(new InputValidator(FormValidType.Must, "6", "18", "重复密码请输入0-18字符"))
                    .SetCompareValidator(new CompareValidator("userPass", "两次输入的密码不一致", Operateor.相等, DataType.字符串)));
            }
            else
            {
                formValidator.AddFormValidatorItem(op =>
                    op.Creat<Lanravia.Models.MemberUsers>("密码", m => m.UserPass, DoNetControl.PasswordInput).SetDefaultValue("")
                    .SetOnShow("请输入密码", "请输入密码").SetInputValidator(new InputValidator(FormValidType.Must, "0", "18", "密码请输入3-18字符"))
                    .SetRegexValidator(new RegexValidator(RegexEnum.PassWord, "密码应当为3-18位大小写字母、数字和下划线组成，并以大小写字母或下划线开头的字符串", RegexValidatorCompareType.Mutual, RegexValidatorParam.Client | RegexValidatorParam.Server)));
                formValidator.AddFormValidatorItem(op =>
                    op.Creat<Lanravia.Models.MemberUsers>("重复密码", m => m.EqPass, DoNetControl.PasswordInput).SetDefaultValue("")
                    .SetOnShow("请再次输入新密码", "请再次输入新密码").SetInputValidator(new InputValidator(FormValidType.Must, "0", "18", "重复密码请输入0-18字符"))
                    .SetCompareValidator(new CompareValidator("userPass", "两次输入的密码不一致", Operateor.相等, DataType.字符串)));
            }
            formValidator.AddFormValidatorItem(op =>
                op.Creat<Lanravia.Models.MemberUsers>("头像", m => m.Avatar, DoNetControl.ImageUpLoder).SetDefaultValue("")
                .SetOnShow("请选择头像", "请选择头像", "请选择头像").SetInputValidator(new InputValidator(FormValidType.Must, "1", "200", "头像地址长度应在1-200字符")));
            // GetSexShow is called with its default isSelect=false, so the radio list includes the
            // 未选择 option. The minimum length of 1 only requires that some value is posted.
            formValidator.AddFormValidatorItem(op =>
                op.Creat<Lanravia.Models.MemberUsers>("性别", m => m.Sex, DoNetControl.RadioButtonList).SetDefaultValue("")
                .SetParam(MemberUsersManager.GetSexShow()).SetOnShow("请选择性别", "请选择性别", "请选择性别").SetInputValidator(new InputValidator(FormValidType.Must, "1", int.MaxValue.ToString(), "请选择性别")));
            // The group options come from MemberUserGroupManager.GetChosenList. A minimum length
            // of 1 means an empty selection fails validation.
            formValidator.AddFormValidatorItem(op =>
                  op.Creat<Lanravia.Models.MemberUsers>("会员等级", m => m.MemberUserGroupId, DoNetControl.单选下拉菜单_枚举).SetDefaultValue("")
                  .SetParam(MemberUserGroupManager.GetChosenList()).SetOnShow("帐号会员等级", "请选择帐号会员等级", "请选择帐号会员等级").SetInputValidator(new InputValidator(FormValidType.Must, "1", int.MaxValue.ToString(), "请选择帐号会员等级")));
            // The status options are the "True"/"False" keys from GetStatusShow, which bind to the
            // bool Status field.
            formValidator.AddFormValidatorItem(op =>
                op.Creat<Lanravia.Models.MemberUsers>("状态", m => m.Status, DoNetControl.单选下拉菜单_枚举).SetDefaultValue("")
                .SetParam(MemberUsersManager.GetStatusShow()).SetOnShow("帐号状态", "请选择帐号状态", "请选择帐号状态").SetInputValidator(new InputValidator(FormValidType.Must, "1", int.MaxValue.ToString(), "请选择帐号状态")));
            return formValidator;
        }

        #endregion

        #region 下级联动数据源
        /// <summary>
        /// 获取省份
        /// </summary>
        /// <returns></returns>
        [System.Obsolete()]
        public static IList<ChosenDisableModel> GetProvinceChosenList()
        {
            // If ProvinceManager returns null, an empty list is used instead, so the "未选择"
            // placeholder with value "0" is always inserted first and the result is never null.
            IList<ChosenDisableModel> list = ProvinceManager.GetProvinceChosenList(0);
            if (list == null)
            {
                list = new List<ChosenDisableModel>();
            }
            list.Insert(0, new ChosenDisableModel() { Title = "未选择", Value = "0", Disabled = false });
            return list;
        }

        /// <summary>
        /// 根据省份Id查询城市
        /// </summary>
        /// <param name="provinceId"></param>
        /// <returns></returns>
        [System.Obsolete()]
        public static IList<ChosenDisableModel> GetCityChosenList(int provinceId = 0)
        {
            IList<ChosenDisableModel> list = null;
            // A provinceId of 0 means nothing has been chosen yet, so only the placeholder is
            // returned. A non-zero id returns CityManager's list as it comes back, without a
            // placeholder added here.
            if (provinceId != 0)
            {
                list = CityManager.GetCityChosenList(provinceId);
            }
            else
            {
                list = new List<ChosenDisableModel>();
                list.Insert(0, new ChosenDisableModel() { Title = "未选择", Value = "0", Disabled = false });
            }
            return list;
        }

        /// <summary>
        /// 区域(县)
        /// </summary>
        /// <param name="cityId"></param>
        /// <returns></returns>
        [System.Obsolete()]
        public static IList<ChosenDisableModel> GetAreaChosenList(int cityId = 0)
        {
            IList<ChosenDisableModel> list = null;
            // The same pattern as the city list: cityId 0 yields only the placeholder, and any
            // other value returns AreaManager's list unchanged.
            if (cityId != 0)
            {
                list = AreaManager.GetAreaChosenList(cityId);
            }
            else
            {
                list = new List<ChosenDisableModel>();
                list.Insert(0, new ChosenDisableModel() { Title = "未选择", Value = "0", Disabled = false });
            }
            return list;
        }
        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetStatusShow()
        {
            // Keys come from bool.ToString(), giving "False" and "True". Grid cells and form
            // dropdowns match Status against them in that exact spelling.
            return new System.Collections.Generic.Dictionary<string, string>
            {
                { false.ToString(), "锁定"  },
                { true .ToString(), "正常"  }
            };
        }

        /// <summary>
        /// 性别
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetSexShow(bool isSelect = false)
        {
            Dictionary<string, string> dicList = new Dictionary<string, string>();
            // Passing isSelect=true drops the 未选择 entry. Keys and values are both the enum names,
            // so the posted value parses back to the Sex enum.
            if (!isSelect)
            {
                dicList.Add(Sex.未选择.ToString(), Sex.未选择.ToString());
            }
            dicList.Add(Sex.男.ToString(), Sex.男.ToString());
            dicList.Add(Sex.女.ToString(), Sex.女.ToString());
            return dicList;
        }

        #region 加密

        /// <summary>
        /// 
        /// </summary>
        /// <param name="userPass"></param>
        /// <returns></returns>
        public static string EncodingUserPass(string userPass)
        {
            // Every password comparison and write in this class goes through here: Insert, Update,
            // EditPass, the forget-password flows and Login. Changing the encoding would make all
            // stored UserPass values stop matching.
            return EncodingHelper.GetMd5(userPass);
        }

        #endregion

        #region 逻辑代码
        /// <summary>
        /// 清除所有缓存
        /// </summary>
        public static void RemoveCache()
        {
            // Removes every cache entry whose key starts with "MemberUsers". Writes call this so
            // cached member lists are rebuilt from the database.
            CacheHelper.RemoveStart(Command);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ResultModel Insert(MemberUsers model)
        {
            // Starts as a failure with code 0. It is replaced by the validator's result and then
            // renamed back to Command with result.Set(Command).
            ResultModel result = new ResultModel(Command, 0, false);
            if (model == null)
            {
                result.Set(false, 1000, "获取信息失败！");
                return result;
            }

            // Uses the insert variant of the form, which requires a password. When Check fails,
            // its result is returned unchanged with its own message.
            result = GetFormValidator("1", true).Check(model, false);
            if (result.success)
            {
                result.Set(Command);
                // Duplicates are checked in this order: email, then mobile scoped by country code,
                // then user name. The first conflict returns 1001, 1002 or 1003. Blank values skip
                // their check, so several members may share an empty mobile or email.
                if (!string.IsNullOrWhiteSpace(model.Email)
                    && MemberUsersManager.GetModelbyEmail(model.Email) != null)
                {
                    result.Set(false, 1001, "该邮箱地址已存在！");
                    return result;
                }

                if (!string.IsNullOrWhiteSpace(model.Mobile)
                    && MemberUsersManager.GetModelbyMobile(model.CountryCode,model.Mobile) != null)
                {
                    result.Set(false, 1002, "该手机号已注册！");
                    return result;
                }

                if (!string.IsNullOrWhiteSpace(model.UserName)
                    && MemberUsersManager.GetModelbyUserName(model.UserName) != null)
                {
                    result.Set(false, 1003, "该用户名已注册！");
                    return result;
                }

                // The plain password has already passed the length and regex checks. Only the hash
                // is written.
                model.UserPass = MemberUsersManager.EncodingUserPass(model.UserPass);
                // One timestamp and IP fill the Add, Ex and Last pairs, so a new record starts
                // with all three equal. Login later shifts Last into Ex.
                var addTime = TimeHelper.Now;
                var addIp = IPUrlHelper.GetIP();
                model.AddTime = addTime;
                model.AddIp = addIp;
                model.ExTime = addTime;
                model.ExIp = addIp;
                model.LastTime = addTime;
                model.LastIp = addIp;
                // The DAL returns the new key. Any value greater than zero is treated as success,
                // and the stored model is returned in the result.
                model.ID = DAL.MemberUsersServices.Insert(model);
                if (model.ID > 0)
                {
                    RemoveCache();
                    result.Set(true, 1011, "操作成功！成功添加了一条数据！", model);
                }
                else
                {
                    result.Set(false, 1012, "操作失败！");
                }
            }
            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ResultModel Update(MemberUsers model)
        {
            // Unlike Insert there is no null guard, so model must be non-null when Check is
            // called.
            ResultModel result = new ResultModel(Command, 0, false);
            result = GetFormValidator("1").Check(model, false);
            if (result.success)
            {
                result.Set(Command);
                // Each uniqueness check ignores a match on the record itself. For example,
                // updating ID 7 with an email already held by ID 7 passes, while an email held by
                // ID 9 returns 2000.
                Lanravia.Models.MemberUsers temp = MemberUsersManager.GetModelbyEmail(model.Email);
                if (!string.IsNullOrWhiteSpace(model.Email) && temp != null && temp.ID != model.ID)
                {
                    result.Set(false, 2000, "该邮箱已存在！");
                    return result;
                }
                temp = MemberUsersManager.GetModelbyMobile(model.CountryCode, model.Mobile);
                if (!string.IsNullOrWhiteSpace(model.Mobile) && temp!=null && temp.ID!=model.ID)
                {
                    result.Set(false, 2001, "该手机号码已存在！");
                    return result;
                }

                temp = MemberUsersManager.GetModelbyUserName(model.UserName);
                if (!string.IsNullOrWhiteSpace(model.UserName) && temp != null&& temp.ID!=model.ID)
                {
                    result.Set(false, 2002, "该用户名已存在！");
                    return result;
                }

                // Changes are applied onto the freshly loaded record rather than saving the posted
                // model. Fields that are not in the form keep their stored values.
                var _model = GetModelbyId(model.ID);
                if (_model == null)
                {
                    result.Set(false, 2009, "未找到原数据，更新失败！");
                    return result;
                }
                // Copies only the form's fields from model onto _model, with "userPass" excluded.
                // The password is handled below so that the raw text is never stored.
                UI.SetChangeValue(_model, model, GetFormValidator("1", false).GetFormValidatorItemArray(), new List<string>{"userPass"});
                
                bool isResetPass = false;
                // A blank password keeps the stored hash. A non-blank one is hashed and also
                // resets ErrLoginCount to 0, which clears Login's daily lockout.
                if (!string.IsNullOrWhiteSpace(model.UserPass))
                {
                    _model.UserPass = MemberUsersManager.EncodingUserPass(model.UserPass);
                    _model.ErrLoginCount = 0;
                    isResetPass = true;
                }
                _model.LastIp = IPUrlHelper.GetIP();
                _model.LastTime = TimeHelper.Now;
                if (DAL.MemberUsersServices.Update(_model))
                {
                    // After a successful save, a password reset or a locked account triggers the
                    // same UserLoginDeviceManager.EditPass(id, 0) call that the password-change
                    // flows use.
                    if (isResetPass || _model.Status == false)
                    {
                        UserLoginDeviceManager.EditPass(_model.ID, 0);
                    }
       
                    RemoveCache();
                    result.Set(true, 2013, "操作成功！成功更新了1条数据", _model);
                }
                else
                {
                    result.Set(false, 2014, "操作失败！");
                }
            }
            return result;
        }

        /// <summary>
        /// 单条数据删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResultModel DeleteById(long id)
        {
            ResultModel result = new ResultModel(Command, 0, false);
            // A record that no longer exists counts as success (3000). Repeated or concurrent
            // deletes therefore report success, and DeleteList counts them as deleted.
            if (MemberUsersManager.GetModelbyId(id) == null)
            {
                result.Set(true, 3000, "该信息已删除！");
            }
            else if (DAL.MemberUsersServices.DeletebyId(id))
            {
                result.Set(true, 3002, "操作成功！");
            }
            else
            {
                result.Set(false, 3003, "记录更新失败！");
            }
            return result;
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel DeleteList(IList<long> idlist)
        {
            ResultModel result = new ResultModel(Command, 0, false);
            // A null or empty list fails with 4000 before any DAL call.
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 4000, "请选择要删除的信息！");
            }
            else
            {
                int successCount = 0; //删除成功的条数
                int errorCount = 0; //删除失败的条数
                foreach (var id in idlist)
                {
                    // Each id is deleted on its own, and one failure does not stop the rest. For
                    // example, ids [1,2,3] where 2 fails continue on to 3.
                    if (DeleteById(id).success)
                    {
                        ++successCount;
                    }
                    else
                    {
                        ++errorCount;
                    }
                }
                // With mixed outcomes the overall result is still success, with both counts in the
                // message. For example, 2 deleted and 1 failed gives success with
                // "成功删除2条信息，有1条删除失败！". Only all-failed returns false.
                if (successCount > 0 && errorCount > 0)
                    result.Set(true, 0, "成功删除" + successCount.ToString() + "条信息，有" + errorCount.ToString() + "条删除失败！");
                else if (errorCount > 0)
                    result.Set(false, 0, "删除" + errorCount.ToString() + "条信息失败！");
                else if (successCount > 0)
                    result.Set(true, 0, "成功删除" + successCount.ToString() + "条信息！");
                else
                    result.Set(false, 0, "没有要删除的信息！");
            }
            return result;
        }



        /// <summary>
        /// 根据对象Id获取数据
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static Lanravia.Models.MemberUsers GetModelbyId(long ID)
        {
            // A direct pass-through to the DAL. Insert, Update and DeleteById rely on it returning
            // null when no row has the given ID.
            return DAL.MemberUsersServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static Lanravia.Models.MemberUsers GetModelbyUserName(string userName)
        {
            // A blank name returns null without querying, which is why Insert and Update also skip
            // their user-name uniqueness check for blank names.
            if (string.IsNullOrWhiteSpace(userName))
            {
                return null;
            }

            // Fetches at most one row with an exact UserName match. If duplicates exist, only the
            // first returned is seen.
            var list = GetAllList(1, li => li.UserName == userName);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="mobile"></param>
        /// <returns></returns>
        public static Lanravia.Models.MemberUsers GetModelbyMobile(string countryCode, string mobile)
        {
            if (string.IsNullOrWhiteSpace(mobile))
            {
                return null;
            }

            // Both country code and mobile must match, so the same number under a different
            // country code counts as a different member.
            var list = GetAllList(1, li => li.CountryCode == countryCode && li.Mobile == mobile);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static Lanravia.Models.MemberUsers GetModelbyEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                return null;
            }

            var list = GetAllList(1, li => li.Email == email);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        public static Lanravia.Models.MemberUsers GetModelbyAccount(string account)
        {
            if (string.IsNullOrWhiteSpace(account))
            {
                return null;
            }

            // The account string may be an email, a mobile or a user name. The mobile match
            // ignores CountryCode, and the first matching row wins. Login uses this lookup.
            var list = GetAllList(1, li => li.Email == account || li.Mobile == account || li.UserName == account);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
        #region 数据源
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static IList<MemberUsers> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<Lanravia.Models.MemberUsers, object>> linqOrder = null, bool isDesc = false, Expression<Func<Lanravia.Models.MemberUsers, bool>> linqWhere = null)
        {
            // The paged form: doCount receives the total number of matching rows, while the list
            // holds only the page requested by pageSize and pageIndex.
            return MySystemData.MySystemDataServiceBase<Lanravia.Models.MemberUsers>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="doCount"></param>
        /// <param name="linqOrder"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<MemberUsers> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<Lanravia.Models.MemberUsers, object>>, bool> linqOrder, Expression<Func<Lanravia.Models.MemberUsers, bool>> linqWhere = null)
        {
            // In this overload each dictionary key is an ordering expression and its bool value is
            // that key's descending flag, allowing multi-column sorts.
            return MySystemData.MySystemDataServiceBase<Lanravia.Models.MemberUsers>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static IList<MemberUsers> GetAllList(int count = 0, Expression<Func<Lanravia.Models.MemberUsers, bool>> linqWhere = null, Expression<Func<Lanravia.Models.MemberUsers, object>> linqOrder = null, bool isDesc = false)
        {
            // count caps the number of rows returned. The GetModelby lookups above pass 1 so that
            // at most one row is fetched.
            return MySystemData.MySystemDataServiceBase<Lanravia.Models.MemberUsers>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static IList<MemberUsers> GetAllList(int count, Expression<Func<Lanravia.Models.MemberUsers, bool>> linqWhere, Dictionary<Expression<Func<Lanravia.Models.MemberUsers, object>>, bool> linqOrder)
        {
            return MySystemData.MySystemDataServiceBase<Lanravia.Models.MemberUsers>.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static long GetCount(Expression<Func<Lanravia.Models.MemberUsers, bool>> linqWhere = null)
        {
            // Counts matching rows without loading them. A null linqWhere is passed straight
            // through.
            return MySystemData.MySystemDataServiceBase<Lanravia.Models.MemberUsers>.GetCount(linqWhere);
        }
        #endregion

        #endregion
    }
}
