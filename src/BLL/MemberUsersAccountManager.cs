/*
 * Stores configurable field definitions that say which MemberUsers properties appear on forms for
 * each MemberUsersAccountType, and builds both the admin screens and the runtime forms from them.
 * GetGrid and GetFormValidator build the admin list and edit form. Insert and Update check a
 * record against that edit form, keep each (ModelType, Name) pair unique, write through
 * GetWriteContext and then clear cache. GetCacheList and GetUseFormValidator read the displayed
 * records of one type and turn them into a cached form. Every cache key starts with Command + "_",
 * so RemoveCache can clear either one type or everything by prefix.
 */
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanravia.BLL
{
    /// <summary>
    /// apiController, pageController and Command are all derived from the MemberUsersAccount type
    /// name, so grid routes, permission names and cache keys stay in step with that type.
    /// </summary>
    public class MemberUsersAccountManager : Lanravia.IModelConfigManager<MemberUsersAccountServices, MemberUsersAccount, MemberUsers>
    {
        /// <summary>
        /// 接口控制器
        /// </summary>
        public static string apiController { get { return typeof(MemberUsersAccount).Name + "_ApiManager"; } }
        /// <summary>
        /// 页面控制器
        /// </summary>
        public static string pageController { get { return typeof(MemberUsersAccount).Name + "_Manager"; } }
        /// <summary>
        /// 表单控制器
        /// </summary>
        public static string Command { get { return typeof(MemberUsersAccount).Name; } }
        /// <summary>
        /// 获取表格
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        public static UIContextBase.FlexiGrid GetGrid(long webId)
        {
            // The control list is fetched once and captured by the DoNetControl column lambda, so
            // each row's control value is turned into its display text with GetStringValue without
            // fetching the list again per row.
            var controlList = UI.GetDoNetControlList();
            // Grid data comes from the action Command + "List", i.e. MemberUsersAccountList on
            // MemberUsersAccount_ApiManager; the Pid column is shown under the sort-order heading
            // because Pid is the sort key used by GetCacheList.
            var grid = UIContextBase.SimpleGrid(apiController, Command + "List")
                .SetUsePager(true)
                .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<MemberUsersAccount>((m) => m.ID), false, "left", 50, false, false, ""))
                .AddGridColumn(new GridColumn("表单类型", "ModelType", GridServiceFun.Creat<MemberUsersAccount>((m) => m.ModelType.ToString()), false, "left", 100, false, false, ""))
                .AddGridColumn(new GridColumn("标题", "Title", GridServiceFun.Creat<MemberUsersAccount>((m) => m.Title), false, "left", 100, false, false, ""))
                .AddGridColumn(new GridColumn("属性名", "Name", GridServiceFun.Creat<MemberUsersAccount>((m) => m.Name), false, "left", 100, false, false, ""))
                .AddGridColumn(new GridColumn("必填", "IsRequired", GridServiceFun.Creat<MemberUsersAccount>((m) => m.IsRequired ? "必填" : ""), false, "left", 50, false, false, ""))
                .AddGridColumn(new GridColumn("排序", "Pid", GridServiceFun.Creat<MemberUsersAccount>((m) => m.Pid), false, "left", 60, false, false, ""))
                .AddGridColumn(new GridColumn("显示", "IsDisplay", GridServiceFun.Creat<MemberUsersAccount>((m) => m.IsDisplay ? "显示" : "隐藏"), false, "left", 60, false, false, ""))
                .AddGridColumn(new GridColumn("控件", "DoNetControl", GridServiceFun.Creat<MemberUsersAccount>((m) => controlList.GetStringValue(m.DoNetControl.ToString())), false, "left", 100, false, false, ""));
            // Buttons are added only when a PermissionsAdmin principal with a UserModel is
            // present; without one the grid still has its columns and searches but no edit, add,
            // copy or delete actions.
            var authorize = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            if (authorize != null && authorize.UserModel != null)
            {
                // Each action is gated by a menu permission named Command plus the action, e.g.
                // MemberUsersAccountEdit for the edit column.
                if (Lanravia.AdminHelper.CheckMenus(authorize.UserModel, Command + "Edit").success)
                {
                    // The edit column opens a tab at MemberUsersAccountEdit?id={id}, and its value
                    // function supplies the row's ID.
                    grid.AddGridColumnButton(new GridColumnButton(pageController, GridColumnButtonType.打开_Tab选项卡, "修改", "Edit_ID", GridServiceFun.Creat<MemberUsersAccount>((m) => m.ID),
                        "edit", Command + "Edit?id={id}", "", false, "center", 60, false, false));
                }
                if (Lanravia.AdminHelper.CheckMenus(authorize.UserModel, Command + "Add").success)
                {
                    grid.AddGridButton(new GridButton(pageController, GridButtonType.打开_Tab选项卡, "Add", "添加", Command + "Add", "add", " "));
                    // The copy button sits inside the Add check, so it appears only for users
                    // allowed to add, and only when the cached web config has isDeBug set.
                    if (WebConfigManager.GetConfigByCache().isDeBug)
                    {
                        grid.AddGridButton(new GridButton(apiController, GridButtonType.接口请求, "Post", "复制", Command + "Copy", "post", " "));
                    }
                }
                if (Lanravia.AdminHelper.CheckMenus(authorize.UserModel, Command + "Delete").success)
                {
                    grid.AddGridButton(new GridButton(apiController, GridButtonType.接口请求, "Delete", "删除", Command + "Delete", "delete", " "));
                }
            }
            // Search fields are added whatever the permissions: ModelType as a dropdown from
            // GetModelTypeList, and Title and Name as text boxes.
            grid.AddGridSearch(new GridSearch(DoNetControl.单选下拉菜单_枚举, false, "ModelType", "表单类型", "", 0, GetModelTypeList(), ""))
                .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "Title", "参数标题", "", 0, "", ""))
                .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "Name", "参数名", "", 0, "", ""));
            return grid;
        }

        public static Dictionary<string, string> GetModelTypeList()
        {
            // Key and text are both the string of each entry's Value, so the dropdown posts the
            // same text it shows.
            return EnumExtensions.GetValueEnumList<MemberUsersAccountType>(MemberUsersAccountType.登录).ToDictionary(x => x.Value.ToString(), x => x.Value.ToString());
        }
        /// <summary>
        /// 获取正则表单
        /// </summary>
        /// <returns></returns>
        public static UIContextBase.FormValidator GetFormValidator(long webId, string groupName)
        {
            // Insert and Update both call Check on this form with group "1", so the limits set
            // here are also the server-side rules for saving a definition; the item order is the
            // field order on the edit page.
            return UIContextBase.SimpleFormValidator("基本信息", typeof(MemberUsersAccount).Name + "_GetFormValidator").SetGroup(groupName)
                .AddFormValidatorItem((op) =>
                {
                    op
                    .Creat("表单类型", "ModelType", DoNetControl.单选下拉菜单_枚举)
                    .SetParam(GetModelTypeList()).SetDefaultValue("").SetOnShow("请选择表单类型", "请选择表单类型", "请选择表单类型")
                    .SetInputValidator(new InputValidator(FormValidType.字符串, "0", Int32.MaxValue.ToString(), "请选择表单类型", true, true));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("标题", "Title").SetDefaultValue("").SetOnShow("请输入标题", "请输入标题", "标题不能留空")
                    .SetInputValidator(new InputValidator(FormValidType.字符串, "1", "100", "标题请输入1-100字符", true, true));
                })
                .AddFormValidatorItem((op) =>
                {
                    // The Name choices come from GetColumnList() without the empty entry, and the
                    // minimum length of 1 forces a pick, so a definition can only point at an
                    // existing MemberUsers property.
                    op
                    .Creat("字段名", "Name", DoNetControl.单选下拉菜单_枚举)
                    .SetDefaultValue("").SetOnShow("请选择字段名", "请选择字段名", "请选择字段名")
                    .SetParam(GetColumnList())
                    .SetInputValidator(new InputValidator(FormValidType.字符串, "1", Int32.MaxValue.ToString(), "请选择字段名", true, true));
                })
                .AddFormValidatorItem((op) =>
                {
                    op
                    .Creat("控件", "DoNetControl", DoNetControl.单选下拉菜单_枚举)
                    .SetDefaultValue("")
                    .SetParam(UI.GetDoNetControlList())
                    .SetOnShow("请选择控件", "请选择控件", "请选择控件")
                    .SetInputValidator(new InputValidator(FormValidType.字符串, "1", Int32.MaxValue.ToString(), "请选择控件", true, true));
                })
                .AddFormValidatorItem((op) =>
                {
                    // Pid must be a number from 0 to Int64.MaxValue; GetCacheList orders displayed
                    // definitions by it, so it sets field order on the runtime form.
                    op.Creat("排序", "Pid").SetDefaultValue("").SetOnShow("请输入排序", "请输入排序", "排序不能留空")
                    .SetInputValidator(new InputValidator(FormValidType.数字, "0", Int64.MaxValue.ToString(), "排序请输入[0-" + Int64.MaxValue.ToString() + "]之间的数字", true, true));
                })
                .AddFormValidatorItem((op) =>
                {
                    // Param is later handed to SetParam on the runtime field, with null turned
                    // into an empty string.
                    op.Creat("参数", "Param").SetDefaultValue("").SetOnShow("请输入参数", "请输入参数", "")
                    .SetInputValidator(new InputValidator(FormValidType.字符串, "0", "200", "参数请输入200字符以内", true, true));
                })
                .AddFormValidatorItem((op) =>
                {
                    // DefaultValue has no input validator, so any length is accepted here.
                    op.Creat("默认值", "DefaultValue").SetDefaultValue("").SetOnShow("请输入默认值", "请输入默认值", "");
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("默认提示", "OnShow").SetDefaultValue("").SetOnShow("请输入默认提示", "请输入默认提示", "")
                    .SetInputValidator(new InputValidator(FormValidType.字符串, "0", "500", "默认提示请输入500字符以内", true, true));
                })
                .AddFormValidatorItem((op) =>
                {
                    // Only definitions with IsDisplay set are returned by GetCacheList, so hiding
                    // one removes it from every runtime form of its type.
                    op.Creat("是否显示", "IsDisplay", DoNetControl.启用或禁用).SetDefaultValue("").SetOnShow("显示|隐藏", "请选择是否显示", "");
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("禁止操作", "IsDisabled", DoNetControl.启用或禁用).SetDefaultValue("").SetOnShow("禁止操作|允许操作", "请选择是否禁止操作", "");
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("必填项", "IsRequired", DoNetControl.启用或禁用).SetDefaultValue("").SetOnShow("必填项|可选项", "请选择是否必填项", "");
                })
                .AddFormValidatorItem((op) =>
                {
                    // FormValidType, MinLength, MaxLength and LengthError together make the
                    // runtime input validator in GetUseFormValidator.
                    op.Creat("限制类型", "FormValidType", DoNetControl.单选下拉菜单_枚举)
                    .SetDefaultValue("").SetParam(UI.GetFormValidTypeList())
                    .SetOnShow("请选择限制类型", "请选择限制类型", "请选择限制类型")
                    .SetInputValidator(new InputValidator(FormValidType.字符串, "1", Int32.MaxValue.ToString(), "请选择限制类型", true, true));
                })
                .AddFormValidatorItem((op) =>
                {
                    // MinLength and MaxLength are kept as strings and passed as they are to
                    // InputValidator, with null becoming an empty string.
                    op.Creat("最小值", "MinLength").SetDefaultValue("").SetOnShow("请输入最小值", "请输入最小值", "")
                    .SetInputValidator(new InputValidator(FormValidType.字符串, "0", "100", "最小值请选择100字符以内", true, true));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("最大值", "MaxLength").SetDefaultValue("").SetOnShow("请输入最大值", "请输入最大值", "")
                    .SetInputValidator(new InputValidator(FormValidType.字符串, "0", "100", "最大值请选择100字符以内", true, true));
                })
                .AddFormValidatorItem((op) =>
                {
                    // The runtime input validator is attached only when LengthError is non-blank,
                    // so FormValidType and the two limits have no effect without it.
                    op.Creat("校验错误提示", "LengthError").SetDefaultValue("").SetOnShow("请输入校验错误提示", "请输入校验错误提示", "")
                    .SetInputValidator(new InputValidator(FormValidType.字符串, "0", "500", "校验错误提示请输入500字符以内", true, true));
                })
                .AddFormValidatorItem((op) =>
                {
                    // Options come from GetColumnList(true), which starts with an empty key
                    // labelled 无, so choosing no comparison field is allowed.
                    op
                     .Creat("重复值字段", "EqFieldKey", DoNetControl.单选下拉菜单_枚举)
                     .SetDefaultValue("")
                     .SetParam(GetColumnList(true))
                     .SetOnShow("请选择重复值字段", "请选择重复值字段", "")
                     .SetInputValidator(new InputValidator(FormValidType.字符串, "0", Int32.MaxValue.ToString(), "请选择重复值字段", true, true));
                })
                .AddFormValidatorItem((op) =>
                {
                    op.Creat("重复错误提示", "EqFieldError").SetDefaultValue("").SetOnShow("请输入重复错误提示", "请输入重复错误提示", "")
                    .SetInputValidator(new InputValidator(FormValidType.字符串, "0", "500", "重复错误提示请输入500字符以内", true, true));
                })
                .AddFormValidatorItem((op) =>
                {
                    // When anything other than RegexEnum.无验证 is chosen, Insert and Update also
                    // require ValidError.
                    op
                     .Creat("正则验证", "ValidList", DoNetControl.单选下拉菜单_枚举)
                     .SetDefaultValue("")
                     .SetParam(UI.GetValidTypeList())
                     .SetOnShow("请选择正则验证", "请选择正则验证", "")
                     .SetInputValidator(new InputValidator(FormValidType.字符串, "0", Int32.MaxValue.ToString(), "请选择正则验证", true, true));
                })
                 .AddFormValidatorItem((op) =>
                 {
                     op.Creat("正则错误提示", "ValidError").SetDefaultValue("").SetOnShow("请输入正则错误提示", "请输入正则错误提示", "")
                     .SetInputValidator(new InputValidator(FormValidType.字符串, "0", "500", "正则错误提示请输入500字符以内", true, true));
                 });
        }

        /// <summary>
        /// 获取字段值
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetColumnList(bool isEmpty = false)
        {
            // Results are cached separately for each isEmpty value, e.g. under
            // MemberUsersAccount_GetColumnList_True, and only RemoveCache(null) clears them,
            // because per-type keys carry the type after the first underscore.
            return CacheHelper.GetOrSet(Command + "_GetColumnList_" + isEmpty.ToString(), () =>
            {
                Dictionary<string, string> list = new Dictionary<string, string>();
                if (isEmpty)
                {
                    // The empty entry is added before any property, so it is the first option.
                    list.Add("", "无");
                }
                // Any exception is swallowed, and whatever has been gathered, possibly only the
                // empty entry, is returned and cached.
                try
                {
                    var properties = typeof(MemberUsers).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                    if (properties != null)
                    {
                        // A null write context or a null exclusion list falls back to an empty
                        // list, so every public instance property is offered.
                        var unIncludeName = GetWriteContext()?.UnIncludeColumns() ?? new List<string>();
                        foreach (var item in properties)
                        {
                            // Property names are lowercased before the lookup, so the exclusion
                            // list only matches entries written in lower case.
                            if (!unIncludeName.Contains(item.Name.ToLower()))
                            {
                                // The indexer is used instead of Add, so a repeated property name
                                // overwrites its entry instead of throwing.
                                list[item.Name] = item.Name;
                            }
                        }
                    }
                }
                catch { }
                return list;
            });
        }




        #region AccountType缓存
        /// <summary>
        /// 移除缓存
        /// </summary>
        public static void RemoveCache(MemberUsersAccountType? accountType)
        {
            // A null type clears every key starting with MemberUsersAccount_, including the column
            // lists. A given type, e.g. 登录, clears only keys starting with MemberUsersAccount_登录_,
            // which covers that type's cached list and all of its cached forms.
            if (accountType == null)
            {
                CacheHelper.RemoveStart(Command + "_");
            }
            else
            {
                CacheHelper.RemoveStart(Command + "_" + accountType.ToString() + "_");
            }
        }
        #endregion

        #region 基本操作
        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="webId"></param>
        /// <returns></returns>
        public static ResultModel Insert(MemberUsersAccount model, long webId)
        {
            ResultModel result = new ResultModel(Command);
            if (model == null)
            {
                // A null model fails at once with code 10000, and no validation or write takes
                // place.
                result.Set(false, 10000, "获取信息失败！");
            }
            else
            {
                // The check result replaces the initial result, so a validation failure is
                // returned as it stands.
                result = GetFormValidator(webId, "1").Check(model);
                if (result.success)
                {
                    result.Set(Command);
                    // The checks run in order and the first failure wins: regex message, compare
                    // message, site exists, then the name is unique within its ModelType.
                    if (model.ValidList != RegexEnum.无验证 && string.IsNullOrWhiteSpace(model.ValidError))
                    {
                        result.Set(false, 10002, "请输入正则错误提示!");
                    }
                    else if (!string.IsNullOrWhiteSpace(model.EqFieldKey) && string.IsNullOrWhiteSpace(model.EqFieldError))
                    {
                        result.Set(false, 1007, "请输入相等字段错误提示!");
                    }
                    else if (WebInfoManager.GetModelbyCacheId(webId) == null)
                    {
                        result.Set(false, 10001, "当前目录不存在，请刷新后再试！");
                    }
                    else if (GetModelbyName(model.ModelType, model.Name) != null)
                    {
                        result.Set(false, 10003, "该字段信息已存在!");
                    }
                    else
                    {
                        // On creation the last-change time and IP are set equal to the add time
                        // and IP.
                        model.AddTime = TimeHelper.Now;
                        model.AddIP = IPUrlHelper.GetIP();
                        model.LastTime = model.AddTime;
                        model.LastIP = model.AddIP;
                        // The ID returned by the insert is taken as the outcome, and a value of 0
                        // or less is reported as failure 10005.
                        model.ID = GetWriteContext().Insert(model);
                        if (model.ID > 0)
                        {
                            // Clearing this type's cache makes GetCacheList and
                            // GetUseFormValidator rebuild with the new field.
                            RemoveCache(model.ModelType);
                            result.Set(true, 10004, "操作成功！", model);
                        }
                        else
                        {
                            result.Set(false, 10005, "操作失败！");
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="model"></param>
        /// <param name="webId"></param>
        /// <returns></returns>
        public static ResultModel Update(MemberUsersAccount model, long webId)
        {
            ResultModel result = new ResultModel(Command);
            if (model == null)
            {
                // Update mirrors Insert with codes in the 20000 range, and adds a lookup of the
                // stored record before writing.
                result.Set(false, 20000, "获取信息失败！");
            }
            else
            {
                result = GetFormValidator(webId, "1").Check(model);
                if (result.success)
                {
                    result.Set(Command);
                    if (model.ValidList != RegexEnum.无验证 && string.IsNullOrWhiteSpace(model.ValidError))
                    {
                        result.Set(false, 20001, "请输入正则错误提示!");
                    }
                    else if (!string.IsNullOrWhiteSpace(model.EqFieldKey) && string.IsNullOrWhiteSpace(model.EqFieldError))
                    {
                        result.Set(false, 1007, "请输入相等字段错误提示!");
                    }
                    else if (WebInfoManager.GetModelbyCacheId(webId) == null)
                    {
                        result.Set(false, 20002, "当前目录不存在，请刷新后再试！");
                    }
                    else
                    {
                        var getmodel = GetModelbyName(model.ModelType, model.Name);
                        // A record that already has this ModelType and Name blocks the update
                        // unless it is the record being edited.
                        if (getmodel != null && getmodel.ID != model.ID)
                        {
                            result.Set(false, 20003, "该字段信息已存在!");
                        }
                        else
                        {
                            // The stored record is loaded again and changed in place, so only
                            // values set through SetChangeValue for the edit form's items are
                            // taken from the posted model, while AddTime and AddIP keep their
                            // stored values.
                            getmodel = GetModelbyId(model.ID);
                            if (getmodel == null)
                            {
                                result.Set(false, 20004, "未找到该信息！");
                            }
                            else
                            {
                                // The old type is read before the copy because ModelType may
                                // change. Both the old and the new type's caches are then cleared,
                                // so a moved field leaves the first form and appears in the
                                // second.
                                var oldType = getmodel.ModelType;
                                UI.SetChangeValue(getmodel, model, GetFormValidator(webId, "1").GetFormValidatorItemArray());
                                getmodel.LastTime = TimeHelper.Now;
                                getmodel.LastIP = IPUrlHelper.GetIP();
                                if (GetWriteContext().Update(getmodel))
                                {
                                    RemoveCache(oldType);
                                    RemoveCache(model.ModelType);
                                    result.Set(true, 20005, "操作成功！", getmodel);
                                }
                                else
                                {
                                    result.Set(false, 20006, "操作失败！");
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取数据对象
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static MemberUsersAccount GetModelbyId(long ID)
        {
            // Reads also go through the write context.
            return GetWriteContext().GetModelbyId(ID);
        }
        /// <summary>
        /// 获取数据对象
        /// </summary>
        /// <param name="accountType"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static MemberUsersAccount GetModelbyName(MemberUsersAccountType accountType, string name)
        {
            // Returns the first definition with this type and name, ordered by ID, or null when
            // there is none.
            var list = GetAllList(1, li => li.ModelType == accountType && li.Name == name, m => m.ID);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
        #endregion

        /// <summary>
        /// 获取缓存实体
        /// </summary>
        /// <returns></returns>
        public static IList<MemberUsersAccount> GetCacheList(MemberUsersAccountType accountType)
        {
            // Returns this type's displayed definitions ordered by Pid, cached under
            // MemberUsersAccount_{type}_GetCacheList_ until RemoveCache clears that type or
            // everything.
            return CacheHelper.GetOrSet(Command + "_" + accountType.ToString() + "_GetCacheList_", () => GetAllList(0, MyExtensions.True<MemberUsersAccount>().And(m => m.ModelType == accountType && m.IsDisplay), m => m.Pid));
        }
        /// <summary>
        /// 获取缓存常用表单
        /// </summary>
        /// <param name="accountType"></param>
        /// <returns></returns>
        public static UIContextBase.FormValidator GetUseFormValidator(MemberUsersAccountType accountType, bool isYzCode = false, string groupName = "1")
        {
            // Type, group and captcha flag are all in the key, so each combination is built once
            // and cached, e.g. type 登录, group "1" and no captcha give
            // MemberUsersAccount_登录_GetCacheGetFormValidator_1_False.
            return CacheHelper.GetOrSet(Command + "_" + accountType.ToString() + "_GetCacheGetFormValidator_" + groupName + "_" + isYzCode.ToString(), () =>
            {
                UIContextBase.FormValidator formValidator = UIContextBase.SimpleFormValidator("基本信息", Command + "_" + accountType.ToString() + "_GetUseFormValidator_").SetGroup(groupName);
                var list = GetCacheList(accountType);
                if (list != null && list.Count > 0)
                {
                    foreach (var li in list)
                    {
                        formValidator.AddFormValidatorItem((op) =>
                        {
                            // With no OnShow text the placeholder becomes the title followed by
                            // 是必填项, e.g. a title 手机 gives 手机是必填项.
                            string placeholder = string.IsNullOrWhiteSpace(li.OnShow) ? li.Title + "是必填项" : li.OnShow;
                            op
                              .Creat(li.Title, li.Name, li.DoNetControl)
                              .SetDefaultValue(li.DefaultValue)
                              .SetParam(li.Param ?? "")
                              .SetDisable(li.IsDisabled)
                              .SetOnShow(placeholder, placeholder, li.IsRequired ? placeholder : "");
                            // A length or type rule is added only when LengthError is set,
                            // matching the admin form's note that the limits need a message.
                            if (!string.IsNullOrWhiteSpace(li.LengthError))
                            {
                                op.SetInputValidator(new InputValidator(li.FormValidType, li.MinLength ?? "", li.MaxLength ?? "", li.LengthError, true, true));
                            }
                            // Regex checks run on both client and server, using the single
                            // RegexEnum chosen for the definition.
                            if (li.ValidList != RegexEnum.无验证)
                            {
                                op.SetRegexValidator(new RegexValidator(new RegexEnum[] { li.ValidList }, li.ValidError, RegexValidatorCompareType.Mutual, RegexValidatorParam.Client | RegexValidatorParam.Server));
                            }
                            // A compare check needs both a field key and a message; it requires
                            // this field to equal the value of the EqFieldKey field as strings.
                            if (!string.IsNullOrWhiteSpace(li.EqFieldKey) && !string.IsNullOrWhiteSpace(li.EqFieldError))
                            {
                                op.SetCompareValidator(new CompareValidator(li.EqFieldKey, li.EqFieldError, Operateor.相等, DataType.字符串));
                            }
                        });
                    }
                }
                if (isYzCode)
                {
                    // A captcha field is added only when no configured definition already uses the
                    // name yzCode, so the form never has two; it must be exactly 4 characters.
                    if (list == null || list.FirstOrDefault(o => o.Name == "yzCode") == null)
                    {
                        formValidator.AddFormValidatorItem((op) =>
                        {
                            op
                            .Creat<MemberUsers>("验证码", m => m.yzCode, DoNetControl.验证码)
                            .SetDefaultValue("")
                            .SetDisable(false)
                            .SetOnShow("请输入验证码", "请输入验证码", "请输入验证码")
                            .SetInputValidator(new InputValidator(FormValidType.字符串, "4", "4", "验证码请输入4位字符", true, true));
                        });
                    }
                }
                return formValidator;
            });
        }
    }
}
