/*
 * Serves the back-office pages for member data: member levels, members, member logs, user-center
 * settings, upload records, login devices and notices. Each GET action looks up the site by webId
 * and returns 404 if the check fails. It then builds a List or Add page model and fills it with
 * HTML from a BLL manager's grid or form builder. The builder's HTML goes into Content or
 * FormItemList. Its script list is merged with the required scripts and written into ScriptCss
 * after an iframe script. Form builders get Member_ApiManager and an action name through
 * SetPostFormValidator, and the View override sends short view names to ~/Views/Manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Lanravia.Models;
using System.Text;
using System.Resources;
using System.ComponentModel;

namespace Lanravia.Controllers
{
    /// <summary>
    /// Every action here is HttpGet only and is guarded by PageAdminValidateAttribute, whose
    /// permission key always equals the action's own name. The Description text is the page title
    /// passed to the page model.
    /// </summary>
    public class Member_ManagerController : ManagerDefaultController
    {
        
        /// <summary>
        /// 会员等级列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [PageAdminValidateAttribute("MemberUserGroupList", true, false)]
        [Description("会员等级列表")]
        public ActionResult MemberUserGroupList(long webId)
        {
            // The site record is used both for the 404 check and for its Language and translate
            // tables, which later localize the grid or form.
            WebInfo webModel = WebInfoManager.GetModelbyCacheId(webId);
            // When the check fails, the action returns before any page model or HTML is built.
            if (!WebInfoManager.Check404(webModel, true))
            {
                return new HttpNotFoundResult();
            }

            var dataModel = new Lanravia.Models.ManagerDefaultController.ListModel(webModel, "会员等级列表", "", "");

            // ToHtml returns a pair: Value holds the grid markup, and Key holds the scripts that
            // markup needs, which are merged in below.
            var result = Lanravia.BLL.MemberUserGroupManager.GetGrid().SetLanguage(webModel.Language, webModel.ListSearchTranslate, webModel.ListButtonTranslate, webModel.ListGridTranslate, webModel.AlertTranslate).ToHtml();
            dataModel.Content = new HtmlString(result.Value);
            StringBuilder sb = new StringBuilder();
            // The iframe script is appended before the script tags, so it comes first in
            // ScriptCss; every action in this controller keeps that order.
            sb.Append(ScriptHelper.GetInIframeScript(dataModel.GetSysUrl()));
            // The grid's own scripts are combined into the required script list by
            // Lanravia_AddRangeOrCover, and the combined list is rendered as script tags.
            sb.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(result.Key)));
            dataModel.ScriptCss = new HtmlString(sb.ToString());

            // "List" goes through the View override below, so it resolves to
            // ~/Views/Manager/List.cshtml.
            return View("List", dataModel);
        }
        /// <summary>
        /// 编辑会员等级界面
        ///</summary>
        ///<returns></returns>
        [HttpGet]
        [PageAdminValidateAttribute("MemberUserGroupEdit", true, false)]
        [Description("编辑会员等级")]
        public ActionResult MemberUserGroupEdit(long webId)
        {
            WebInfo webModel = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webModel, true))
            {
                return new HttpNotFoundResult();
            }

            // Edit and add pages share the AddModel page model and the "Add" view; only the post
            // action name and the bound record differ.
            var dataModel = new Lanravia.Models.ManagerDefaultController.AddModel(webModel, "编辑会员等级", "", "");

            StringBuilder sb = new StringBuilder();
            sb.Append(ScriptHelper.GetInIframeScript(dataModel.GetSysUrl()));
            // The record id comes from the "id" request value, with 0 as the default when it is
            // absent. Whenever the lookup yields null, the else branch runs.
            var _MemberUserGroupModel = (Lanravia.BLL.MemberUserGroupManager.GetModelbyId(GetHelper.GetLong("id", 0)));
            if (_MemberUserGroupModel != null)
            {
                // ToSetHtml fills the form fields from the loaded record. The post target is the
                // MemberUserGroupEdit action named together with Member_ApiManager.
                var result = Lanravia.BLL.MemberUserGroupManager.GetFormValidator("1").SetPostFormValidator("Member_ApiManager", "MemberUserGroupEdit", "", "", "", false, "", "", true, true).SetLanguage(webModel.Language, webModel.AddEditTranslate).ToSetHtml(_MemberUserGroupModel);
                dataModel.FormItemList = new HtmlString(result.Value);
                sb.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(result.Key)));
            }
            else
            {
                // The not-found branch still renders a blank form, so the page and its scripts
                // load, and then queues an error alert in the page.
                _MemberUserGroupModel = new MemberUserGroup();
                var result = Lanravia.BLL.MemberUserGroupManager.GetFormValidator("1").SetPostFormValidator("Member_ApiManager", "MemberUserGroupEdit", "", "", "", false, "", "", true, true).SetLanguage(webModel.Language, webModel.AddEditTranslate).ToSetHtml(_MemberUserGroupModel);
                dataModel.FormItemList = new HtmlString(result.Value);
                sb.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(result.Key)));
                // The alert script is appended after the form scripts so that the Alert function
                // it calls is already included. Its message reads "This information was not
                // found!".
                sb.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);") + Environment.NewLine);
            }
            // ScriptCss is assigned after both branches, so it holds whichever branch's scripts
            // were appended.
            dataModel.ScriptCss = new HtmlString(sb.ToString());

            return View("Add", dataModel);
        }
        /// <summary>
        /// 添加会员等级 界面
        ///</summary>
        ///<returns></returns>
        [HttpGet]
        [PageAdminValidateAttribute("MemberUserGroupAdd", true, false)]
        [Description("添加会员等级")]
        public ActionResult MemberUserGroupAdd(long webId)
        {
            WebInfo webModel = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webModel, true))
            {
                return new HttpNotFoundResult();
            }

            var dataModel = new Lanravia.Models.ManagerDefaultController.AddModel(webModel, "添加会员等级", "", "");

            StringBuilder sb = new StringBuilder();
            sb.Append(ScriptHelper.GetInIframeScript(dataModel.GetSysUrl()));
            // A fresh MemberUserGroup gives the form its default, empty values; unlike the edit
            // page, nothing is read from the request id.
            MemberUserGroup model = new MemberUserGroup();
            // The same form builder as the edit page is used, but the post action name is
            // MemberUserGroupAdd.
            var result = Lanravia.BLL.MemberUserGroupManager.GetFormValidator("1").SetPostFormValidator("Member_ApiManager", "MemberUserGroupAdd", "", "", "", false, "", "", true, true).SetLanguage(webModel.Language, webModel.AddEditTranslate).ToSetHtml(model);
            dataModel.FormItemList = new HtmlString(result.Value);
            sb.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(result.Key)));


            dataModel.ScriptCss = new HtmlString(sb.ToString());
            return View("Add", dataModel);
        }
        /// <summary>
        /// 会员日志
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [PageAdminValidateAttribute("MemberUserLogList", true, false)]
        [Description("用户操作日志管理")]
        public ActionResult MemberUserLogList(long webId)
        {
            WebInfo webModel = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webModel, true))
            {
                return new HttpNotFoundResult();
            }

            var dataModel = new Lanravia.Models.ManagerDefaultController.ListModel(webModel, "用户操作日志管理", "", "");

            // This is the same list-page pattern as the member level list, with the grid taken
            // from MemberUserLogManager.
            var result = Lanravia.BLL.MemberUserLogManager.GetGrid().SetLanguage(webModel.Language, webModel.ListSearchTranslate, webModel.ListButtonTranslate, webModel.ListGridTranslate, webModel.AlertTranslate).ToHtml();
            dataModel.Content = new HtmlString(result.Value);
            StringBuilder sb = new StringBuilder();
            sb.Append(ScriptHelper.GetInIframeScript(dataModel.GetSysUrl()));
            sb.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(result.Key)));
            dataModel.ScriptCss = new HtmlString(sb.ToString());

            return View("List", dataModel);
        }
        /// <summary>
        /// 会员管理
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [PageAdminValidateAttribute("MemberUsersList", true, false)]
        [Description("用户管理")]
        public ActionResult MemberUsersList(long webId)
        {
            WebInfo webModel = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webModel, true))
            {
                return new HttpNotFoundResult();
            }

            var dataModel = new Lanravia.Models.ManagerDefaultController.ListModel(webModel, "用户管理", "", "");

            // The member grid comes from MemberUsersManager and is localized with the site's
            // search, button, grid and alert translate tables.
            var result = Lanravia.BLL.MemberUsersManager.GetGrid().SetLanguage(webModel.Language, webModel.ListSearchTranslate, webModel.ListButtonTranslate, webModel.ListGridTranslate, webModel.AlertTranslate).ToHtml();
            dataModel.Content = new HtmlString(result.Value);
            StringBuilder sb = new StringBuilder();
            sb.Append(ScriptHelper.GetInIframeScript(dataModel.GetSysUrl()));
            sb.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(result.Key)));
            dataModel.ScriptCss = new HtmlString(sb.ToString());

            return View("List", dataModel);
        }
        /// <summary>
        /// 编辑会员界面
        ///</summary>
        ///<returns></returns>
        [HttpGet]
        [PageAdminValidateAttribute("MemberUsersEdit", true, false)]
        [Description("用户配置")]
        public ActionResult MemberUsersEdit(long webId)
        {
            WebInfo webModel = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webModel, true))
            {
                return new HttpNotFoundResult();
            }

            var dataModel = new Lanravia.Models.ManagerDefaultController.AddModel(webModel, "用户配置", "", "");

            StringBuilder sb = new StringBuilder();
            sb.Append(ScriptHelper.GetInIframeScript(dataModel.GetSysUrl()));
            // The id is read the same way as on the member level edit page, and the 0 default
            // applies here too.
            var _MemberUsersModel = (Lanravia.BLL.MemberUsersManager.GetModelbyId(GetHelper.GetLong("id", 0)));
            if (_MemberUsersModel != null)
            {
                // The password is blanked on the loaded object before ToSetHtml, so the password
                // field renders empty.
                _MemberUsersModel.UserPass = "";//密码加密不回显
                // The edit form passes false as the second GetFormValidator argument, while
                // MemberUsersAdd passes true, so the two pages get differently configured forms
                // for the same model.
                var result = Lanravia.BLL.MemberUsersManager.GetFormValidator("1", false).SetPostFormValidator("Member_ApiManager", "MemberUsersEdit", "", "", "", false, "", "", true, true).SetLanguage(webModel.Language, webModel.AddEditTranslate).ToSetHtml(_MemberUsersModel);
                dataModel.FormItemList = new HtmlString(result.Value);
                sb.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(result.Key)));
            }
            else
            {
                _MemberUsersModel = new MemberUsers();
                var result = Lanravia.BLL.MemberUsersManager.GetFormValidator("1", false).SetPostFormValidator("Member_ApiManager", "MemberUsersEdit", "", "", "", false, "", "", true, true).SetLanguage(webModel.Language, webModel.AddEditTranslate).ToSetHtml(_MemberUsersModel);
                dataModel.FormItemList = new HtmlString(result.Value);
                sb.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(result.Key)));
                sb.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);") + Environment.NewLine);
            }
            // These bindings run in both branches. Changing #provinceId reloads #cityId from
            // /api/web/getcityselect, sending the chosen province and the current city. Changing
            // #cityId reloads #areaId from /api/web/getareaselect in the same way. renderForm is
            // called after each reload.
            sb.Append(ScriptHelper.GetJqueryScript(ScriptHelper.GetBindScript("#provinceId", "change", "bindselect(\"#cityId\",\"/api/web/getcityselect\",{\"provinceId\":$(this).find(\"option:selected\").val(),\"cityId\":$(\"#cityId\").find(\"option:selected\").val()},function(){renderForm();});") + ScriptHelper.GetBindScript("#cityId", "change", "bindselect(\"#areaId\",\"/api/web/getareaselect\",{\"cityId\":$(this).find(\"option:selected\").val(),\"areaId\":$(\"#areaId\").find(\"option:selected\").val()},function(){renderForm();});")));
            dataModel.ScriptCss = new HtmlString(sb.ToString());

            return View("Add", dataModel);
        }
        /// <summary>
        /// 添加会员 界面
        ///</summary>
        ///<returns></returns>
        [HttpGet]
        [PageAdminValidateAttribute("MemberUsersAdd", true, false)]
        [Description("添加用户")]
        public ActionResult MemberUsersAdd(long webId)
        {
            WebInfo webModel = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webModel, true))
            {
                return new HttpNotFoundResult();
            }

            var dataModel = new Lanravia.Models.ManagerDefaultController.AddModel(webModel, "添加用户", "", "");

            StringBuilder sb = new StringBuilder();
            sb.Append(ScriptHelper.GetInIframeScript(dataModel.GetSysUrl()));
            MemberUsers model = new MemberUsers();
            // The avatar field is preset to MemberUsers.UserDefaultAvatar, so a new member's form
            // starts with the default avatar rather than an empty value.
            model.Avatar = MemberUsers.UserDefaultAvatar;

            // The second GetFormValidator argument is true here, while the edit page passes false.
            // The form posts to MemberUsersAdd.
            var result = Lanravia.BLL.MemberUsersManager.GetFormValidator("1", true).SetPostFormValidator("Member_ApiManager", "MemberUsersAdd", "", "", "", false, "", "", true, true).SetLanguage(webModel.Language, webModel.AddEditTranslate).ToSetHtml(model);
            dataModel.FormItemList = new HtmlString(result.Value);
            sb.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(result.Key)));
            // This province, city and area cascade is the same script the edit page binds, so both
            // member forms behave alike.
            sb.Append(ScriptHelper.GetJqueryScript(ScriptHelper.GetBindScript("#provinceId", "change", "bindselect(\"#cityId\",\"/api/web/getcityselect\",{\"provinceId\":$(this).find(\"option:selected\").val(),\"cityId\":$(\"#cityId\").find(\"option:selected\").val()},function(){renderForm();});") + ScriptHelper.GetBindScript("#cityId", "change", "bindselect(\"#areaId\",\"/api/web/getareaselect\",{\"cityId\":$(this).find(\"option:selected\").val(),\"areaId\":$(\"#areaId\").find(\"option:selected\").val()},function(){renderForm();});")));

            dataModel.ScriptCss = new HtmlString(sb.ToString());
            return View("Add", dataModel);
        }
        /// <summary>
        /// Declared with new, this method hides Controller.View(string, object). The actions here
        /// call it directly, so their short view names get the Manager folder. A call made through
        /// a base-class reference would not reach it.
        /// </summary>
        public new ViewResult View(string viewName, object model)
        {
            // The prefix test is case-insensitive because of ToLower. For example,
            // "~/Views/Shared/X.cshtml" is passed through unchanged. A null name becomes "" for
            // the test only and falls to the else branch.
            if ((viewName ?? "").ToLower().StartsWith("~/views/"))
            {
                return base.View(viewName, model);
            }
            else
            {
                // Example: "Add" becomes "~/Views/Manager/Add.cshtml".
                return base.View("~/Views/Manager/" + viewName + ".cshtml", model);
            }
        }
        /// <summary>
        /// 会员配置
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [PageAdminValidateAttribute("UserConfig", true, false)]
        [Description("用户中心配置")]
        public ActionResult UserConfig(long webId)
        {
            WebInfo webModel = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webModel, true))
            {
                return new HttpNotFoundResult();
            }
            var dataModel = new Lanravia.Models.ManagerDefaultController.AddModel(webModel, "用户中心配置", "", "");

            // The user-center settings are a single record. When none exists, a new UserConfig is
            // used so that the form still renders with default values.
            var model = Lanravia.UserConfigManager.GetModelbyAsc();
            if (model == null)
            {
                model = new UserConfig();
            }

            // Unlike the other forms in this controller, no SetLanguage call is made here, so the
            // site's AddEditTranslate table is not applied to this form.
            var result = Lanravia.UserConfigManager.GetFormValidator("1").SetPostFormValidator("Member_apimanager", "UserConfig", "", "", "", false, "", "", true, true).ToSetHtml(model);
            dataModel.FormItemList = new HtmlString(result.Value);
            // Here the script builder is created after the form is built, but the output order is
            // still the iframe script first, then the script tags.
            StringBuilder sb = new StringBuilder();
            sb.Append(ScriptHelper.GetInIframeScript(dataModel.GetSysUrl()));
            sb.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(result.Key)));
            dataModel.ScriptCss = new HtmlString(sb.ToString());

            return View("Add", dataModel);
        }
        /// <summary>
        /// 用户上传记录
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [PageAdminValidateAttribute("UserFilesList", true, false)]
        [Description("用户上传记录管理")]
        public ActionResult UserFilesList(long webId)
        {
            WebInfo webModel = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webModel, true))
            {
                return new HttpNotFoundResult();
            }

            var dataModel = new Lanravia.Models.ManagerDefaultController.ListModel(webModel, "用户上传记录管理", "", "");

            // Upload records use the same list pattern, with the grid taken from UserFilesManager.
            var result = Lanravia.BLL.UserFilesManager.GetGrid().SetLanguage(webModel.Language, webModel.ListSearchTranslate, webModel.ListButtonTranslate, webModel.ListGridTranslate, webModel.AlertTranslate).ToHtml();
            dataModel.Content = new HtmlString(result.Value);
            StringBuilder sb = new StringBuilder();
            sb.Append(ScriptHelper.GetInIframeScript(dataModel.GetSysUrl()));
            sb.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(result.Key)));
            dataModel.ScriptCss = new HtmlString(sb.ToString());

            return View("List", dataModel);
        }
        /// <summary>
        /// 用户设备
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [PageAdminValidateAttribute("UserLoginDeviceList", true, false)]
        [Description("用户设备管理")]
        public ActionResult UserLoginDeviceList(long webId)
        {
            WebInfo webModel = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webModel, true))
            {
                return new HttpNotFoundResult();
            }

            var dataModel = new Lanravia.Models.ManagerDefaultController.ListModel(webModel, "用户设备管理", "", "");

            // Login devices use the same list pattern, with the grid taken from
            // UserLoginDeviceManager.
            var result = Lanravia.BLL.UserLoginDeviceManager.GetGrid().SetLanguage(webModel.Language, webModel.ListSearchTranslate, webModel.ListButtonTranslate, webModel.ListGridTranslate, webModel.AlertTranslate).ToHtml();
            dataModel.Content = new HtmlString(result.Value);
            StringBuilder sb = new StringBuilder();
            sb.Append(ScriptHelper.GetInIframeScript(dataModel.GetSysUrl()));
            sb.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(result.Key)));
            dataModel.ScriptCss = new HtmlString(sb.ToString());

            return View("List", dataModel);
        }
        /// <summary>
        /// 用户消息
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [PageAdminValidateAttribute("UserNoticeList", true, false)]
        [Description("用户消息管理")]
        public ActionResult UserNoticeList(long webId)
        {
            WebInfo webModel = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webModel, true))
            {
                return new HttpNotFoundResult();
            }

            var dataModel = new Lanravia.Models.ManagerDefaultController.ListModel(webModel, "用户消息管理", "", "");

            // Notices use the same list pattern, with the grid taken from UserNoticeManager. Its
            // add page is UserNoticeAdd below.
            var result = Lanravia.BLL.UserNoticeManager.GetGrid().SetLanguage(webModel.Language, webModel.ListSearchTranslate, webModel.ListButtonTranslate, webModel.ListGridTranslate, webModel.AlertTranslate).ToHtml();
            dataModel.Content = new HtmlString(result.Value);
            StringBuilder sb = new StringBuilder();
            sb.Append(ScriptHelper.GetInIframeScript(dataModel.GetSysUrl()));
            sb.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(result.Key)));
            dataModel.ScriptCss = new HtmlString(sb.ToString());

            return View("List", dataModel);
        }
        /// <summary>
        /// 添加用户消息 界面
        ///</summary>
        ///<returns></returns>
        [HttpGet]
        [PageAdminValidateAttribute("UserNoticeAdd", true, false)]
        [Description("添加用户消息")]
        public ActionResult UserNoticeAdd(long webId)
        {
            WebInfo webModel = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(webModel, true))
            {
                return new HttpNotFoundResult();
            }

            var dataModel = new Lanravia.Models.ManagerDefaultController.AddModel(webModel, "添加用户消息", "", "");

            StringBuilder sb = new StringBuilder();
            sb.Append(ScriptHelper.GetInIframeScript(dataModel.GetSysUrl()));
            // An empty UserNotice makes the form render with default values. No default is preset
            // here, unlike the avatar on the member add page.
            UserNotice model = new UserNotice();
            // The notice form passes true as its second GetFormValidator argument and posts to the
            // UserNoticeAdd action named with Member_ApiManager.
            var result = Lanravia.BLL.UserNoticeManager.GetFormValidator("1", true).SetPostFormValidator("Member_ApiManager", "UserNoticeAdd", "", "", "", false, "", "", true, true).SetLanguage(webModel.Language, webModel.AddEditTranslate).ToSetHtml(model);
            dataModel.FormItemList = new HtmlString(result.Value);
            sb.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(result.Key)));

            dataModel.ScriptCss = new HtmlString(sb.ToString());
            // Like every form action here, this renders "Add", which resolves to
            // ~/Views/Manager/Add.cshtml through the View override.
            return View("Add", dataModel);
        }
	}
}
