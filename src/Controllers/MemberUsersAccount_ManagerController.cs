/*
 * Renders the admin pages for MemberUsersAccount: a list page, an edit form and an add form. Each
 * action loads WebInfo for webId from the cache and returns a 404 result when Check404 rejects it.
 * It then builds a view model and gathers script tags, starting with the in-iframe script for the
 * "main" URL. Grid and form markup come from SystemUIHelper, and every form is bound to an action
 * on MemberUsersAccountManager.apiController, so submissions go to the matching API endpoints.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.ComponentModel;
using Lanravia;
using Lanravia.Enum;
using Lanravia.Models;


namespace Lanravia.Controllers
{
    /// <summary>
    /// 参数设置后台管理
    /// </summary>
    public class MemberUsersAccount_ManagerController : ManagerDefaultController
    {




        #region 信息参数设置列表
        /// <summary>
        /// 信息参数设置列表
        /// </summary>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        [PageAdminValidateAttribute("MemberUsersAccountList")]
        [Description("信息参数设置列表")]
        public ActionResult MemberUsersAccountList(long webId)
        {

            WebInfo web = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(web))
            {
                return new HttpNotFoundResult();
            }
           


            ListModel model = new ListModel(web, "信息参数设置列表", "", "");


            // ToHtml returns a pair: Value holds the grid HTML and Key holds the scripts that grid
            // needs.
            var columns = SystemUIHelper.ToHtml(BLL.MemberUsersAccountManager.GetGrid(webId));
            model.Content = new HtmlString(columns.Value);


            StringBuilder strWrite = new StringBuilder();

            strWrite.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            // Lanravia_AddRangeOrCover merges the grid's scripts into the required script list
            // before the script tags are generated.
            strWrite.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(columns.Key)));

            model.ScriptCss = new HtmlString(strWrite.ToString());



            return View("~/Views/Manager/List.cshtml", model);
        }
        #endregion



        #region 信息参数设置配置


        /// <summary>
        /// 信息参数设置配置
        /// </summary>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        [PageAdminValidateAttribute("MemberUsersAccountEdit")]
        [Description("信息参数设置配置")]
        public ActionResult MemberUsersAccountEdit(long webId)
        {



            WebInfo web = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(web))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(web, "信息参数设置配置", "", "");




            StringBuilder strWrite = new StringBuilder();

            strWrite.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));

            #region 添加表单Html
            long id = GetHelper.GetLong("id");
            // The record is looked up by the query-string id; the branches below handle a found
            // record and a missing one.
            MemberUsersAccount userAccount = BLL.MemberUsersAccountManager.GetModelbyId(id);


            if (userAccount != null)
            {
                // Builds the edit form from validator "1", filled with the loaded record, and
                // posts it to the API's MemberUsersAccountEdit action.
                var addForm = SystemUIHelper.ToSetHtml(BLL.MemberUsersAccountManager.GetFormValidator(webId,"1").SetPostFormValidator(BLL.MemberUsersAccountManager.apiController, "MemberUsersAccountEdit", "", "", "", false, "", "", true, true), userAccount);

                model.FormItemList = new HtmlString(addForm.Value);

                strWrite.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(addForm.Key)));

            }
            else
            {

                // When no record is found, an empty model is used so the form markup and its
                // scripts still render.
                userAccount = new MemberUsersAccount();

                var addForm = SystemUIHelper.ToSetHtml(BLL.MemberUsersAccountManager.GetFormValidator(webId,"1").SetPostFormValidator(BLL.MemberUsersAccountManager.apiController, "MemberUsersAccountEdit", "", "", "", false, "", "", true, true), userAccount);

                model.FormItemList = new HtmlString(addForm.Value);

                strWrite.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(addForm.Key)));
                // Adds a jQuery alert saying the record was not found, with "back" passed as one
                // of its arguments.
                strWrite.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);", "") + System.Environment.NewLine);


            }
            #endregion

            model.ScriptCss = new HtmlString(strWrite.ToString());

            return View("~/Views/Manager/Add.cshtml", model);
        }
        #endregion



        #region 添加信息参数设置


        /// <summary>
        /// 添加信息参数设置
        /// </summary>
        /// <returns></returns>
        [System.Web.Mvc.HttpGet]
        [PageAdminValidateAttribute("MemberUsersAccountAdd")]
        [Description("添加信息参数设置")]
        public ActionResult MemberUsersAccountAdd(long webId)
        {

            WebInfo web = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(web))
            {
                return new HttpNotFoundResult();
            }

            AddModel model = new AddModel(web, "添加信息参数设置", "", "");




            StringBuilder strWrite = new StringBuilder();

            strWrite.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));

            #region 添加表单Html
            MemberUsersAccount userAccount = new MemberUsersAccount();
            // The "lid" query value sets the preselected type and falls back to 登录 when absent;
            // the add API returns "?lid=" after a successful insert.
            userAccount.ModelType = GetHelper.GetEnum<MemberUsersAccountType>("lid", MemberUsersAccountType.登录);
            // Uses the same validator "1" as the edit form, but posts to the API's
            // MemberUsersAccountAdd action.
            var addForm = SystemUIHelper.ToSetHtml(BLL.MemberUsersAccountManager.GetFormValidator(webId,"1").SetPostFormValidator(BLL.MemberUsersAccountManager.apiController, "MemberUsersAccountAdd", "", "", "", false, "", "", true, true), userAccount);

            model.FormItemList = new HtmlString(addForm.Value);

            strWrite.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(addForm.Key)));
            #endregion

            model.ScriptCss = new HtmlString(strWrite.ToString());

            return View("~/Views/Manager/Add.cshtml", model);
        }
        #endregion








    }
}
