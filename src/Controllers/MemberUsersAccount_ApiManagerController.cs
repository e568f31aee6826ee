/*
 * Serves the admin API calls that list, edit, add, delete and copy MemberUsersAccount records for
 * the site given by webId. The list action builds a filter expression from the optional body
 * model, reads paging from posted form fields and returns one page as grid JSON. The write actions
 * read the current admin principal and fill a record or collect ids from posted values. They then
 * pass the work to MemberUsersAccountManager and write a PermissionsLogManager entry on both
 * success and failure. Each action is gated by ApiAdminValidateAttribute with a permission key and
 * ends by passing its result through SetCurrentPostLang.
 */
using System;
using System.Collections.Generic;
using Lanravia;
using Lanravia.Models;
using Lanravia.Enum;
using System.Linq.Expressions;
using System.Web.Mvc;
using System.Web;
using System.ComponentModel;
using Lanravia.BLL;


namespace Lanravia.Controllers
{
    /// <summary>
    /// 参数设置Api接口
    /// </summary>
    public class MemberUsersAccount_ApiManagerController : MyApiController
    {





        #region 参数设置


        /// <summary>
        /// Filter body for the list call; every field is optional, and a null or blank field adds
        /// no condition.
        /// </summary>
        public class GetMemberUsersAccountModel
        {
            /// <summary>
            /// 类型
            /// </summary>
            public MemberUsersAccountType? ModelType { get; set; }


            public string Title { get; set; }
            public string Name { get; set; }
        }


        /// <summary>
        /// 获取信息参数置列表
        /// </summary>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        [ApiAdminValidateAttribute("MemberUsersAccountList")]
        [Description("获取信息参数置列表")]
        public ResultModel MemberUsersAccountList(long webId, [System.Web.Http.FromBody] GetMemberUsersAccountModel model
        )
        {
            // A request with no body binds the model to null, so an empty model is used and no
            // filter is applied.
            if (model == null)
                model = new GetMemberUsersAccountModel();

            ResultModel resultModel = new ResultModel("MemberUsersAccountList");



            // Paging comes from posted form fields, not from the body model. A missing "rp" gives
            // 23 rows; rp=0 or rp=5000 falls back to 20; page=-3 becomes 1.
            int pageIndex = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (pageIndex < 1)
            {
                pageIndex = 1;
            }
            if (pageSize < 1 || pageSize > 2000)
            {
                pageSize = 20;
            }
            long totalRecords = 0;

            // Start of the predicate that the And calls below extend; when no filter is set it
            // reaches GetAllList unchanged.
            var searchCondition = MyExtensions.True<MemberUsersAccount>();
            IList<MemberUsersAccount> models;


            //如果筛选类型不为 无
            if (model.ModelType != null)
            {
                searchCondition = searchCondition.And(li => li.ModelType == model.ModelType);
            }

            if (!string.IsNullOrWhiteSpace(model.Title))
            {
                // Title and Name use Contains, so they match substrings rather than whole values.
                searchCondition = searchCondition.And(li => li.Title.Contains(model.Title));


            }
            if (!string.IsNullOrWhiteSpace(model.Name))
            {
                searchCondition = searchCondition.And(li => li.Name.Contains(model.Name));


            }




            //加上相应的 OrderBy
            Dictionary<Expression<Func<MemberUsersAccount, Object>>, bool> orderByLambda = new Dictionary<Expression<Func<MemberUsersAccount, Object>>, bool>()
                {
                    {li => li.ModelType,true},
                    { li => li.Pid,false},
                };
            // The order dictionary sorts by ModelType and then Pid, and GetAllList reads each bool
            // flag. GetAllList also sets totalRecords through the out parameter, and the grid JSON
            // needs that value for paging.
            models = BLL.MemberUsersAccountManager.GetAllList(
               pageSize, pageIndex, out totalRecords, orderByLambda, searchCondition);
            // Code 0 marks success. The JSON combines the column definition from GetGrid for this
            // site with the page index, total count and current page of rows.
            resultModel.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(BLL.MemberUsersAccountManager.GetGrid(webId), pageIndex, totalRecords, models));

            return resultModel.SetCurrentPostLang();
        }
        #endregion


        #region 编辑
        /// <summary>
        /// 编辑信息参数置
        /// </summary>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        [ApiAdminValidateAttribute("MemberUsersAccountEdit")]
        [Description("编辑信息参数置信息")]
        public ResultModel MemberUsersAccountEdit(long webId)
        {
            // The instance returned is the one produced by Update, which replaces this one.
            ResultModel resultModel = new ResultModel("MemberUsersAccountEditAPI");


            AuthorizeIdentity<PermissionsAdmin> permissionAdmin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            MemberUsersAccount model = new MemberUsersAccount();

            // The posted "id" defaults to 0 when absent. The log text is built from this value
            // before the other posted fields are applied.
            model.ID = PostHelper.GetLong("id", 0);
            string logDes = "修改信息参数置信息[ID:" + model.ID.ToString() + "]";

            // Copies posted fields into the model using the field list of form validator "1" for
            // this site. The edit and add pages build their forms from the same validator, so the
            // posted field names match.
            UI.GetPostValue(model, MemberUsersAccountManager.GetFormValidator(webId,"1").formValidatorArray);

            resultModel = BLL.MemberUsersAccountManager.Update(model, webId);
            if (resultModel.success == true)
            {
                PermissionsLogManager.Insert(PermissionsLogType.MemberUsersAccountLogType.MemberUsersAccount,
                    permissionAdmin.UserModel.ID, permissionAdmin.UserModel.UserName, permissionAdmin.UserModel.Name, "成功" + logDes);
                // Only a successful update sets content to "location"; on failure the content from
                // Update is kept.
                resultModel.content = "location";

            }
            else
            {
                // The failure entry appends the manager's showMessage, so the log records why the
                // update failed.
                PermissionsLogManager.Insert(PermissionsLogType.MemberUsersAccountLogType.MemberUsersAccount,
                    permissionAdmin.UserModel.ID, permissionAdmin.UserModel.UserName, permissionAdmin.UserModel.Name, logDes + "失败:" + resultModel.showMessage);
            }

            return resultModel.SetCurrentPostLang();
        }
        #endregion
        #region 添加
        /// <summary>
        /// 添加信息参数置
        /// </summary>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        [ApiAdminValidateAttribute("MemberUsersAccountAdd")]
        [Description("添加信息参数置信息")]
        public ResultModel MemberUsersAccountAdd(long webId)
        {
            ResultModel resultModel = new ResultModel("MemberUsersAccountAddAPI");




            AuthorizeIdentity<PermissionsAdmin> permissionAdmin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            MemberUsersAccount model = new MemberUsersAccount();

            UI.GetPostValue(model, MemberUsersAccountManager.GetFormValidator(webId,"1").formValidatorArray);

            // Built after GetPostValue so the log shows the posted Name.
            string logDes = "添加信息参数置信息[" + model.Name + "]";


            resultModel = BLL.MemberUsersAccountManager.Insert(model, webId);
            if (resultModel.success == true)
            {
                PermissionsLogManager.Insert(PermissionsLogType.MemberUsersAccountLogType.MemberUsersAccount,
                    permissionAdmin.UserModel.ID, permissionAdmin.UserModel.UserName, permissionAdmin.UserModel.Name, "成功" + logDes);

                
                // On success the content becomes a "?lid=" query with the record's ModelType. The
                // add page reads "lid" to preselect the type, so the next add form opens on the
                // same type.
                resultModel.content = "?lid=" + model.ModelType;
                
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.MemberUsersAccountLogType.MemberUsersAccount,
                   permissionAdmin.UserModel.ID, permissionAdmin.UserModel.UserName, permissionAdmin.UserModel.Name, logDes + "失败:" + resultModel.showMessage);
            }
            return resultModel.SetCurrentPostLang();
        }

        #endregion

        #region 删除信息参数置
        /// <summary>
        /// 删除信息参数置
        /// </summary>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        [ApiAdminValidateAttribute("MemberUsersAccountDelete")]
        [Description("删除信息参数置信息")]
        public ResultModel MemberUsersAccountDelete(long webId)
        {

            ResultModel resultModel = new ResultModel("MemberUsersAccountDeleteAPI");


            AuthorizeIdentity<PermissionsAdmin> permissionAdmin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // Collects every posted "id" value as a list of longs for a bulk delete.
            List<long> ids = PostHelper.GetLongList("id");


            // A missing or empty ids list is rejected with code 10000 before any log entry or
            // delete is attempted.
            if (ids == null || ids.Count == 0)
            {
                resultModel.Set(false, 10000, "请选择要操作的信息", null);
                return resultModel.SetCurrentPostLang();
            }


            // The ids are serialised with JsonHelper so the whole selection appears in a single
            // log entry.
            string logDes = "删除信息参数置参数信息[ID:" + JsonHelper.ToJsonString(ids) + "]资料";



            // The delete is scoped by webId together with the selected ids.
            resultModel = MemberUsersAccountManager.DeleteList(ids, webId);
            if (resultModel.success == true)
            {
                PermissionsLogManager.Insert(PermissionsLogType.MemberUsersAccountLogType.MemberUsersAccount,
                    permissionAdmin.UserModel.ID, permissionAdmin.UserModel.UserName, permissionAdmin.UserModel.Name, "成功" + logDes);
                // Content is emptied on success, and no redirect target is returned.
                resultModel.content = "";


            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.MemberUsersAccountLogType.MemberUsersAccount,
                    permissionAdmin.UserModel.ID, permissionAdmin.UserModel.UserName, permissionAdmin.UserModel.Name, logDes + "失败:" + resultModel.showMessage);
            }


            return resultModel.SetCurrentPostLang();
        }
        #endregion

        #region 复制信息参数置
        /// <summary>
        /// 复制信息参数置
        /// </summary>
        /// <returns></returns>
        [System.Web.Http.HttpPost]
        [ApiAdminValidateAttribute("MemberUsersAccountAdd")]
        [Description("复制信息参数")]
        public ResultModel MemberUsersAccountCopy(long webId)
        {

            ResultModel resultModel = new ResultModel("MemberUsersAccountCopyAPI");


            AuthorizeIdentity<PermissionsAdmin> permissionAdmin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id");


            // This is the same early rejection as in the delete action, so an empty selection
            // never reaches CopyList and nothing is logged.
            if (ids == null || ids.Count == 0)
            {
                resultModel.Set(false, 10000, "请选择要操作的信息", null);
                return resultModel.SetCurrentPostLang();
            }


            string logDes = "复制信息参数[ID:" + JsonHelper.ToJsonString(ids) + "]资料";



            // CopyList receives only the ids; webId is not passed to it.
            resultModel = BLL.MemberUsersAccountManager.CopyList(ids);
            if (resultModel.success == true)
            {
                PermissionsLogManager.Insert(PermissionsLogType.MemberUsersAccountLogType.MemberUsersAccount,
                    permissionAdmin.UserModel.ID, permissionAdmin.UserModel.UserName, permissionAdmin.UserModel.Name, "成功" + logDes);
          
                resultModel.content = ""; 
               

            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.MemberUsersAccountLogType.MemberUsersAccount,
                    permissionAdmin.UserModel.ID, permissionAdmin.UserModel.UserName, permissionAdmin.UserModel.Name, logDes + "失败:" + resultModel.showMessage);
            }
            

            // Success, failure and early-rejection paths all return through SetCurrentPostLang.
            return resultModel.SetCurrentPostLang();
        }
        #endregion



    }
}
