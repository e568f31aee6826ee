/*
 * Exposes admin endpoints that list, add, edit and delete member groups, members, member operation
 * logs, upload records, login devices and notices, plus one endpoint that saves the user-center
 * configuration. Each list endpoint follows the same path: replace a missing body model with an
 * empty one, read and clamp paging from the request, fold each supplied filter into one predicate,
 * ask the matching manager for a page and its total, and render it through SystemUIHelper with
 * that manager's grid definition. Add and edit endpoints build a fresh entity from the posted form
 * through UI.GetPostValue and the manager's validator array, pass it to the manager, then write an
 * admin audit entry whether the call succeeded or failed. Delete endpoints parse a comma-separated
 * id list, refuse an empty one, and otherwise delete and log the same way. Every response is
 * passed through SetCurrentPostLang before it is returned.
 */
using Lanravia;
using Lanravia.BLL;
using Lanravia.Enum;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Web.Http;

namespace Lanravia.Controllers
{
    /// <summary>
    ///     会员管理接口
    /// </summary>
    public class Member_ApiManagerController : MyApiController
    {
        #region 会员等级

        /// <summary>
        ///     获取会员等级列表
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Description("获取会员等级列表")]
        [ApiAdminValidate("MemberUserGroupList")]
        public ResultModel MemberUserGroupList(long webId, [FromBody] GetMemberUserGroupListModel model)
        {
            // A request with no JSON body binds model as null; an empty model lets every filter
            // below skip, so the full list is returned.
            if (model == null)
                model = new GetMemberUserGroupListModel();
            // This is the instance returned; Set below fills it with success, code 0, a message
            // and the grid JSON.
            var submit = new ResultModel("MemberUserGroupList");
            // Paging comes from the posted form fields "page" and "rp", not from the JSON body
            // model; page defaults to 1 and rp to 23 when absent.
            var page = PostHelper.GetInt("page", 1);
            var pageCount = PostHelper.GetInt("rp", 23);
            // Any page below 1, such as 0 or -4, becomes the first page.
            if (page < 1)
                page = 1;
            // An out-of-range size falls back to 20, not to the default of 23: rp=0 or rp=5000
            // gives 20 rows, an omitted rp keeps 23, and rp=2000 is accepted as is.
            if (pageCount < 1 || pageCount > 2000)
                pageCount = 20;
            // GetAllList fills this with the count of all matching rows, not just this page, and
            // ToResultJson receives it together with page.
            long total;
            // Starts as an always-true predicate so each optional filter can be joined onto it
            // with And; with no filters it matches every row.
            Expression<Func<MemberUserGroup, bool>> where = item
                => true;
            // A null or whitespace-only title adds no filter; otherwise a group's title must
            // contain the text as a substring.
            if (!string.IsNullOrWhiteSpace(model.Title))
            {
                where = where.And(li => li.Title.Contains(model.Title));
            }
            // Ordering is given as a dictionary of key selector to flag, ID first and then Title,
            // both with false; the other lists pass one ID selector and a single flag instead.
            var listEntities = MemberUserGroupManager.GetAllList(pageCount, page, out total,
                new Dictionary<Expression<Func<MemberUserGroup, object>>, bool>()
                {
                    {m => m.ID, false},
                    {m => m.Title, false}
                }, where);
            //生成Json并返回
            submit.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson<MemberUserGroup>(MemberUserGroupManager.GetGrid(),
                page,
                total,
                listEntities));
            // The result reaches the caller only after SetCurrentPostLang, the same final step
            // every endpoint here takes.
            return submit.SetCurrentPostLang();
        }

        /// <summary>
        ///     编辑会员等级
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [HttpPost]
        [ApiAdminValidate("MemberUserGroupEdit")]
        [Description("编辑会员等级")]
        public ResultModel MemberUserGroupEdit(long webId)
        {
            // This initial result is replaced wholesale by the manager's result below.
            var submit = new ResultModel("MemberUserGroupEditAPI");

            // The current admin principal supplies the ID, UserName and Name written into the
            // audit entries after the update.
            var user = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            // The entity is created fresh, not loaded; its values come from the posted id and
            // whatever GetPostValue binds, and nothing is read from storage here.
            MemberUserGroup model = new MemberUserGroup();
            // Group ids are read as int, whereas the member-user edit reads its id with GetLong.
            model.ID = PostHelper.GetInt("id");

            // The log text needs only the id, so it can be composed before the form is bound.
            var logMsg = "修改会员等级[ID:" + model.ID + "]";

            // GetPostValue copies posted form values into the model for the fields listed in the
            // validator array returned for "1".
            UI.GetPostValue(model, MemberUserGroupManager.GetFormValidator("1").formValidatorArray);

            // Update decides success and supplies showMessage; this controller adds no checks of
            // its own between binding and saving.
            submit = MemberUserGroupManager.Update(model);
            if (submit.success)
            {
                // A success entry is the log text prefixed with 成功, recorded under the
                // member-group log type with the admin's ID, user name and name.
                PermissionsLogManager.Insert(PermissionsLogType.MemberUserGroupLogType.MemberUserGroupList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name, "成功" + logMsg);
                // Successful add and edit responses carry the string "location" as content,
                // whereas the delete endpoints clear it.
                submit.content = "location";
            }
            else
            {
                // Failures are logged as well, with 失败: and the manager's showMessage appended, so
                // a rejected update still leaves an audit entry.
                PermissionsLogManager.Insert(PermissionsLogType.MemberUserGroupLogType.MemberUserGroupList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name,
                    logMsg + "失败:" + submit.showMessage);
            }

            // On failure the manager's result is returned as is, including its message.
            return submit.SetCurrentPostLang();
        }

        /// <summary>
        ///     添加会员等级
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [HttpPost]
        [ApiAdminValidate("MemberUserGroupAdd")]
        [Description("添加会员等级")]
        public ResultModel MemberUserGroupAdd(long webId)
        {
            // Replaced by the result of Insert below, like the edit endpoint's initial result.
            var submit = new ResultModel("MemberUserGroupAddAPI");

            // Fetched before binding so the admin's details are available for either log branch.
            var user = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            // No id is set for a new group; the entity holds only what the form binding supplies.
            MemberUserGroup model = new MemberUserGroup();
            // Uses the same validator array as the group edit, so add and edit bind the same set
            // of fields.
            UI.GetPostValue(model, MemberUserGroupManager.GetFormValidator("1").formValidatorArray);

            // Composed after GetPostValue because it reads the bound Title; built before the
            // binding it would log no title.
            var logMsg = "添加会员等级[" + model.Title + "]";

            // Insert's result, success or failure, becomes the response.
            submit = MemberUserGroupManager.Insert(model);
            if (submit.success)
            {
                // Adds are logged under the same member-group log type as edits and deletes.
                PermissionsLogManager.Insert(PermissionsLogType.MemberUserGroupLogType.MemberUserGroupList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name, "成功" + logMsg);
                submit.content = "location";
            }
            else
            {
                // The failure entry carries the manager's message so the reason for a rejected
                // insert is kept.
                PermissionsLogManager.Insert(PermissionsLogType.MemberUserGroupLogType.MemberUserGroupList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name,
                    logMsg + "失败:" + submit.showMessage);
            }

            return submit.SetCurrentPostLang();
        }

        /// <summary>
        ///     删除会员等级
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [HttpPost]
        [ApiAdminValidate("MemberUserGroupDelete")]
        [Description("删除会员等级")]
        public ResultModel MemberUserGroupDelete(long webId)
        {
            // Only used as the response when no ids are posted; otherwise replaced by DeleteList's
            // result.
            var submit = new ResultModel("MemberUserGroupDeleteAPI");

            var user = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            // Reads the posted id field as a comma-separated list of longs, so "3,7,12" yields
            // three ids and one bulk delete of all three.
            var ids = PostHelper.GetLongList("id", ',');
            // A missing or empty list returns code 10000 without calling the manager and without
            // writing a log entry.
            if (ids == null || ids.Count == 0)
            {
                submit.Set(false, 10000, "请选择要操作的信息", null);
            }
            else
            {
                // The ids are serialised with JsonHelper so the whole list appears in the log
                // text, not just the first id.
                var logMsg = "删除会员等级[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // DeleteList receives every id at once; its result, including any failure message,
                // becomes the response.
                submit = MemberUserGroupManager.DeleteList(ids);
                if (submit.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.MemberUserGroupLogType.MemberUserGroupList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name, "成功" + logMsg);
                    // A successful delete clears content instead of setting "location".
                    submit.content = "";
                }
                else
                {
                    // A failed bulk delete logs the full id list together with the manager's
                    // message.
                    PermissionsLogManager.Insert(PermissionsLogType.MemberUserGroupLogType.MemberUserGroupList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name,
                        logMsg + "失败:" + submit.showMessage);
                }
            }

            return submit.SetCurrentPostLang();
        }
        #endregion


        #region 用户操作日志
        /// <summary>
        ///     获取用户操作日志列表
        /// </summary>
        /// <returns></returns>
        [HttpGet, HttpPost]
        [Description("获取用户操作日志列表")]
        [ApiAdminValidate("MemberUserLogList")]
        public ResultModel MemberUserLogList(long webId, [FromBody] GetMemberUserLogListModel model)
        {
            // As in the group list, a missing body becomes an empty model so no filters apply.
            if (model == null)
                model = new GetMemberUserLogListModel();
            ResultModel submit = new ResultModel("MemberUserLogList");

            // The principal is fetched but not stored; nothing in this list depends on which admin
            // is asking.
            AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();


            // Paging is read through RequestHelper rather than PostHelper here, and this endpoint
            // accepts GET as well as POST; the clamping rules are the same as the group list.
            var page = RequestHelper.GetInt("page", 1);
            var pageCount = RequestHelper.GetInt("rp", 23);
            if (page < 1)
                page = 1;
            // Same clamp as elsewhere: a size outside 1 to 2000 becomes 20.
            if (pageCount < 1 || pageCount > 2000)
                pageCount = 20;
            long total;
            // Every filter that follows is joined with And, so all supplied conditions must hold
            // at once.
            Expression<Func<MemberUserLog, bool>> where = item
                => true;

            // UserID 0, the default for an unbound long, means no user filter; any positive id
            // restricts the list to that user exactly.
            if (model.UserID>0)
            {
                where = where.And(li => li.UserID == model.UserID);
            }
            // Mobile, Email and UserName each add a substring match only when a non-blank value is
            // supplied.
            if (!string.IsNullOrWhiteSpace(model.Mobile))
            {
                where = where.And(li => li.Mobile.Contains(model.Mobile));
            }
            if (!string.IsNullOrWhiteSpace(model.Email))
            {
                where = where.And(li => li.Email.Contains(model.Email));
            }
            if (!string.IsNullOrWhiteSpace(model.UserName))
            {
                where = where.And(li => li.UserName.Contains(model.UserName));
            }
            // The log type filter applies only when the nullable enum was supplied, and it
            // compares for equality.
            if (model.memberUsersLogType.HasValue)
            {
                where = where.And(li => li.MemberUsersLogType == model.memberUsersLogType);
            }
            // The time window is half-open: MinTime is inclusive and MaxTime exclusive, so 00:00
            // on one day to 00:00 the next covers exactly that day.
            if (model.MinTime != null)
            {
                where = where.And(li => li.AddTime >= model.MinTime);
            }
            // Either bound may be given alone, leaving the other side open.
            if (model.MaxTime != null)
            {
                where = where.And(li => li.AddTime < model.MaxTime);
            }
            // Sorted by ID with the flag true, as the upload, device and notice lists are; the
            // member-user list passes false.
            var listEntities = MemberUserLogManager.GetAllList(pageCount, page, out total, m => m.ID, true, where);
            //生成Json并返回
            submit.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson<MemberUserLog>(MemberUserLogManager.GetGrid(),
                page,
                total,
                listEntities));
            // The JSON combines the grid definition from GetGrid with the page number, total and
            // rows.
            return submit.SetCurrentPostLang();
        }

        /// <summary>
        ///     删除用户操作日志信息
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [HttpPost]
        [ApiAdminValidate("MemberUserLogDelete")]
        [Description("删除用户操作日志信息")]
        public ResultModel MemberUserLogDelete(long webId)
        {
            var submit = new ResultModel("MemberUserLogDeleteAPI");

            var user = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            // Same comma-separated id parsing as the group delete.
            var ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                // An empty selection returns code 10000 with no delete call and no log entry.
                submit.Set(false, 10000, "请选择要操作的信息", null);
            }
            else
            {
                var logMsg = "删除用户操作日志信息[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // DeleteList's result replaces the response on both success and failure.
                submit = MemberUserLogManager.DeleteList(ids);
                if (submit.success)
                {
                    // Entries here use MemberUserLogType.MemberUserLogLogType.MemberUserLogList
                    // rather than a PermissionsLogType member.
                    PermissionsLogManager.Insert(MemberUserLogType.MemberUserLogLogType.MemberUserLogList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name, "成功" + logMsg);
                    submit.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(MemberUserLogType.MemberUserLogLogType.MemberUserLogList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name,
                        logMsg + "失败:" + submit.showMessage);
                }
            }

            return submit.SetCurrentPostLang();
        }
        #endregion


        #region 用户列表
        /// <summary>
        ///     获取用户列表
        /// </summary>
        /// <returns></returns>
        [HttpGet, HttpPost]
        [Description("获取用户列表")]
        [ApiAdminValidate("MemberUsersList")]
        public ResultModel MemberUsersList(long webId, [FromBody] GetMemberUsersListModel model)
        {
            if (model == null)
                model = new GetMemberUsersListModel();
            ResultModel submit = new ResultModel("MemberUsersList");

            // The admin principal is assigned here, though the list query does not read it.
            var user = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();


            // Paging comes from PostHelper even though GET is also accepted, unlike the log,
            // upload, device and notice lists.
            var page = PostHelper.GetInt("page", 1);
            var pageCount = PostHelper.GetInt("rp", 23);
            if (page < 1)
                page = 1;
            if (pageCount < 1 || pageCount > 2000)
                pageCount = 20;
            long total;
            // The type is written fully qualified as Lanravia.Models.MemberUsers throughout this
            // region.
            Expression<Func<Lanravia.Models.MemberUsers, bool>> where = item
                => true;
            // Mobile, Email and UserName are substring filters that apply only when non-blank.
            if (!string.IsNullOrWhiteSpace(model.Mobile))
            {
                where = where.And(li => li.Mobile.Contains(model.Mobile));
            }
            if (!string.IsNullOrWhiteSpace(model.Email))
            {
                where = where.And(li => li.Email.Contains(model.Email));
            }
            if (!string.IsNullOrWhiteSpace(model.UserName))
            {
                where = where.And(li => li.UserName.Contains(model.UserName));
            }
            // Status is a nullable bool; only a supplied true or false filters, so users in both
            // states are listed when it is omitted.
            if (model.Status.HasValue)
            {
                where = where.And(li => li.Status == model.Status);
            }
         
            // Sorted by ID with the flag false, unlike the record lists that pass true.
            var listEntities = MemberUsersManager.GetAllList(pageCount, page, out total, m => m.ID, false, where);
            //生成Json并返回
            submit.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson<Lanravia.Models.MemberUsers>(MemberUsersManager.GetGrid(),
                page,
                total,
                listEntities));
            return submit.SetCurrentPostLang();
        }

        /// <summary>
        ///     编辑用户信息
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [HttpPost]
        [ApiAdminValidate("MemberUsersEdit")]
        [Description("编辑用户信息")]
        public ResultModel MemberUsersEdit(long webId)
        {
            var submit = new ResultModel("MemberUsersEditAPI");

            var user = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            Lanravia.Models.MemberUsers model = new Lanravia.Models.MemberUsers();
            // Member ids are read as long, unlike the int read in the group edit.
            model.ID = PostHelper.GetLong("id");

            //log
            var logMsg = "修改用户信息[ID:" + model.ID + "]";

            // The edit asks GetFormValidator for the false variant and the add for the true
            // variant; the array each returns decides which fields GetPostValue binds.
            UI.GetPostValue(model, MemberUsersManager.GetFormValidator("1", false).formValidatorArray);

            // Update's result is returned whether it succeeds or fails.
            submit = MemberUsersManager.Update(model);
            if (submit.success)
            {
                // Member edits are logged under the member-users log type with the admin's
                // identity.
                PermissionsLogManager.Insert(PermissionsLogType.MemberUsersLogType.MemberUsersList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name, "成功" + logMsg);
                submit.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.MemberUsersLogType.MemberUsersList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name,
                    logMsg + "失败:" + submit.showMessage);
            }

            return submit.SetCurrentPostLang();
        }

        /// <summary>
        ///     添加用户信息
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [HttpPost]
        [ApiAdminValidate("MemberUsersAdd")]
        [Description("添加用户信息")]
        public ResultModel MemberUsersAdd(long webId)
        {
            var submit = new ResultModel("MemberUsersAddAPI");

            var user = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            Lanravia.Models.MemberUsers model = new Lanravia.Models.MemberUsers();
            // The add binds through the true variant of the validator array.
            UI.GetPostValue(model, MemberUsersManager.GetFormValidator("1", true).formValidatorArray);

            //log
            var logMsg = "添加用户信息[" + model.UserName + "]";


            // Insert decides success; any rejection message comes back in showMessage and is
            // logged below.
            submit = MemberUsersManager.Insert(model);
            if (submit.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.MemberUsersLogType.MemberUsersList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name, "成功" + logMsg);
                // A successful add returns "location" as content, the same as the edit.
                submit.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.MemberUsersLogType.MemberUsersList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name,
                    logMsg + "失败:" + submit.showMessage);
            }

            return submit.SetCurrentPostLang();
        }

        /// <summary>
        ///     删除用户信息
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [HttpPost]
        [ApiAdminValidate("MemberUsersDelete")]
        [Description("删除用户信息")]
        public ResultModel MemberUsersDelete(long webId)
        {
            var submit = new ResultModel("MemberUsersDeleteAPI");

            var user = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            // The same comma-separated parsing lets one request delete several users.
            var ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                // With no ids there is no delete and no log entry, only code 10000.
                submit.Set(false, 10000, "请选择要操作的信息", null);
            }
            else
            {
                var logMsg = "删除用户信息[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // All ids go to DeleteList in one call, and its result is returned.
                submit = MemberUsersManager.DeleteList(ids);
                if (submit.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.MemberUsersLogType.MemberUsersList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name, "成功" + logMsg);
                    submit.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.MemberUsersLogType.MemberUsersList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name,
                        logMsg + "失败:" + submit.showMessage);
                }
            }

            return submit.SetCurrentPostLang();
        }

        #endregion




        #region 用户中心配置
        /// <summary>
        ///     编辑用户中心配置
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [HttpPost]
        [ApiAdminValidate("UserConfig")]
        [Description("编辑用户中心配置")]
        public ResultModel UserConfig(long webId)
        {
            var submit = new ResultModel("UserConfigAPI");

            // The admin principal is needed only for the log entries below.
            var user = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            //log
            var logMsg = "修改用户中心配置";

            // No id is posted or set; the configuration is built purely from the form and handed
            // to Update.
            Lanravia.Models.UserConfig model = new Lanravia.Models.UserConfig();
            // The fields bound are those in the validator array returned for "1".
            UI.GetPostValue(model, UserConfigManager.GetFormValidator("1").formValidatorArray);

            // Update's result, including any failure message, becomes the response.
            submit = UserConfigManager.Update(model);
            if (submit.success)
            {
                // Logged under the user-config log type with the fixed text 修改用户中心配置.
                PermissionsLogManager.Insert(PermissionsLogType.UserConfigLogType.UserConfig, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name, "成功" + logMsg);
                submit.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.UserConfigLogType.UserConfig, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name,
                    logMsg + "失败:" + submit.showMessage);
            }

            return submit.SetCurrentPostLang();
        }



        #endregion




        #region 用户上传记录
        /// <summary>
        ///     获取用户上传记录列表
        /// </summary>
        /// <returns></returns>
        [HttpGet, HttpPost]
        [Description("获取用户上传记录列表")]
        [ApiAdminValidate("UserFilesList")]
        public ResultModel UserFilesList(long webId, [FromBody] GetUserFilesListModel model)
        {
            if (model == null)
                model = new GetUserFilesListModel();
            ResultModel submit = new ResultModel("UserFilesList");

            AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();


            // Paging is read through RequestHelper, with the same defaults and clamping as the
            // other lists.
            var page = RequestHelper.GetInt("page", 1);
            var pageCount = RequestHelper.GetInt("rp", 23);
            if (page < 1)
                page = 1;
            if (pageCount < 1 || pageCount > 2000)
                pageCount = 20;
            long total;
            Expression<Func<UserFiles, bool>> where = item
                => true;

            // A positive UserID restricts to that user's uploads; 0 means no user filter.
            if (model.UserID > 0)
            {
                where = where.And(li => li.UserID == model.UserID);
            }
            // UserName is a substring match, applied only when non-blank.
            if (!string.IsNullOrWhiteSpace(model.UserName))
            {
                where = where.And(li => li.UserName.Contains(model.UserName));
            }
            // IsCache filters only when a true or false was supplied.
            if (model.IsCache.HasValue)
            {
                where = where.And(li => li.IsCache == model.IsCache);
            }
            // The upload type filter applies only when the nullable enum is present.
            if (model.UserFilesType.HasValue)
            {
                where = where.And(li => li.UserFilesType == model.UserFilesType);
            }

            // MinTime is inclusive and MaxTime exclusive, the same half-open window as the log
            // list.
            if (model.MinTime != null)
            {
                where = where.And(li => li.AddTime >= model.MinTime);
            }
            if (model.MaxTime != null)
            {
                where = where.And(li => li.AddTime < model.MaxTime);
            }
            // Sorted by ID with the flag true.
            var listEntities = UserFilesManager.GetAllList(pageCount, page, out total, m => m.ID, true, where);
            //生成Json并返回
            submit.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson<UserFiles>(UserFilesManager.GetGrid(),
                page,
                total,
                listEntities));
            return submit.SetCurrentPostLang();
        }

        /// <summary>
        ///     删除用户上传记录信息
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [HttpPost]
        [ApiAdminValidate("UserFilesDelete")]
        [Description("删除用户上传记录信息")]
        public ResultModel UserFilesDelete(long webId)
        {
            var submit = new ResultModel("UserFilesDeleteAPI");

            var user = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            // Comma-separated ids, so several upload records can be removed at once.
            var ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                submit.Set(false, 10000, "请选择要操作的信息", null);
            }
            else
            {
                var logMsg = "删除用户上传记录信息[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Deletes every selected record in one call; its result becomes the response.
                submit = UserFilesManager.DeleteList(ids);
                if (submit.success)
                {
                    // Entries use UserFilesType.UserFilesLogType.UserFilesList as the log type.
                    PermissionsLogManager.Insert(UserFilesType.UserFilesLogType.UserFilesList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name, "成功" + logMsg);
                    submit.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(UserFilesType.UserFilesLogType.UserFilesList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name,
                        logMsg + "失败:" + submit.showMessage);
                }
            }

            return submit.SetCurrentPostLang();
        }




        #endregion

        #region 用户设备

        /// <summary>
        ///     获取用户设备列表
        /// </summary>
        /// <returns></returns>
        [HttpGet, HttpPost]
        [Description("获取用户设备列表")]
        [ApiAdminValidate("UserLoginDeviceList")]
        public ResultModel UserLoginDeviceList(long webId, [FromBody] GetUserLoginDeviceListModel model)
        {
            if (model == null)
                model = new GetUserLoginDeviceListModel();
            ResultModel submit = new ResultModel("UserLoginDeviceList");

            AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();


            // Paging is read through RequestHelper and clamped to 1 to 2000 rows, with 20 as the
            // fallback.
            var page = RequestHelper.GetInt("page", 1);
            var pageCount = RequestHelper.GetInt("rp", 23);
            if (page < 1)
                page = 1;
            if (pageCount < 1 || pageCount > 2000)
                pageCount = 20;
            long total;
            Expression<Func<UserLoginDevice, bool>> where = item
                => true;

            // UserID 0 leaves devices unfiltered by user; a positive value matches exactly.
            if (model.UserID>0)
            {
                where = where.And(li => li.UserID == model.UserID);
            }
            // The device type filter applies only when the nullable enum was supplied.
            if (model.DeviceType.HasValue)
            {
                where = where.And(li => li.DeviceType == model.DeviceType);
            }
            // The same half-open time window: AddTime from MinTime inclusive to MaxTime exclusive.
            if (model.MinTime != null)
            {
                where = where.And(li => li.AddTime >= model.MinTime);
            }
            if (model.MaxTime != null)
            {
                where = where.And(li => li.AddTime < model.MaxTime);
            }
            // Sorted by ID with the flag true.
            var listEntities = UserLoginDeviceManager.GetAllList(pageCount, page, out total, m => m.ID, true, where);
            //生成Json并返回
            submit.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson<UserLoginDevice>(UserLoginDeviceManager.GetGrid(),
                page,
                total,
                listEntities));
            return submit.SetCurrentPostLang();
        }

        /// <summary>
        ///     删除用户设备信息
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [HttpPost]
        [ApiAdminValidate("UserLoginDeviceDelete")]
        [Description("删除用户设备信息")]
        public ResultModel UserLoginDeviceDelete(long webId)
        {
            var submit = new ResultModel("UserLoginDeviceDeleteAPI");

            var user = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            // Several devices can be removed in one request through the comma-separated id list.
            var ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                submit.Set(false, 10000, "请选择要操作的信息", null);
            }
            else
            {
                var logMsg = "删除用户设备信息[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // DeleteList's result replaces the response.
                submit = UserLoginDeviceManager.DeleteList(ids);
                if (submit.success)
                {
                    // Logged under UserLoginDeviceType.UserLoginDeviceLogType.UserLoginDeviceList.
                    PermissionsLogManager.Insert(UserLoginDeviceType.UserLoginDeviceLogType.UserLoginDeviceList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name, "成功" + logMsg);
                    submit.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(UserLoginDeviceType.UserLoginDeviceLogType.UserLoginDeviceList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name,
                        logMsg + "失败:" + submit.showMessage);
                }
            }

            return submit.SetCurrentPostLang();
        }

        #endregion




        #region 用户消息

        /// <summary>
        ///     获取用户消息列表
        /// </summary>
        /// <returns></returns>
        [HttpGet, HttpPost]
        [Description("获取用户消息列表")]
        [ApiAdminValidate("UserNoticeList")]
        public ResultModel UserNoticeList(long webId, [FromBody] GetUserNoticeListModel model)
        {
            if (model == null)
                model = new GetUserNoticeListModel();
            ResultModel submit = new ResultModel("UserNoticeList");

            AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();


            // Paging is read through RequestHelper with the shared defaults and clamp.
            var page = RequestHelper.GetInt("page", 1);
            var pageCount = RequestHelper.GetInt("rp", 23);
            if (page < 1)
                page = 1;
            if (pageCount < 1 || pageCount > 2000)
                pageCount = 20;
            long total;
            Expression<Func<UserNotice, bool>> where = item
                => true;

            // A positive UserID limits the list to one recipient's notices.
            if (model.UserID>0)
            {
                where = where.And(li => li.UserID == model.UserID);
            }
            // NoticeName and Title are substring filters applied only when non-blank.
            if (!string.IsNullOrWhiteSpace(model.NoticeName))
            {
                where = where.And(li => li.NoticeName.Contains(model.NoticeName));
            }
            if (!string.IsNullOrWhiteSpace(model.Title))
            {
                where = where.And(li => li.Title.Contains(model.Title));
            }
         
            // IsRead filters only when supplied, so read and unread notices are both listed by
            // default.
            if (model.IsRead.HasValue)
            {
                where = where.And(li => li.IsRead == model.IsRead);
            }
            // AddTime must fall in the half-open window from MinTime inclusive to MaxTime
            // exclusive.
            if (model.MinTime != null)
            {
                where = where.And(li => li.AddTime >= model.MinTime);
            }
            if (model.MaxTime != null)
            {
                where = where.And(li => li.AddTime < model.MaxTime);
            }
            // Sorted by ID with the flag true.
            var listEntities = UserNoticeManager.GetAllList(pageCount, page, out total, m => m.ID, true, where);
            //生成Json并返回
            submit.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson<UserNotice>(UserNoticeManager.GetGrid(),
                page,
                total,
                listEntities));
            return submit.SetCurrentPostLang();
        }

        /// <summary>
        ///     添加用户消息
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [HttpPost]
        [ApiAdminValidate("UserNoticeAdd")]
        [Description("添加用户消息")]
        public ResultModel UserNoticeAdd(long webId)
        {
            var submit = new ResultModel("UserNoticeAddAPI");

            var user = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            UserNotice model = new UserNotice();
            // Notices are bound through the true variant of the notice validator array.
            UI.GetPostValue(model, UserNoticeManager.GetFormValidator("1", true).formValidatorArray);

            //log
            var logMsg = "添加用户消息[" + model.Title + "]";

            // Set after GetPostValue, so the stored NoticeName is the sending admin's display name
            // whatever the form held.
            model.NoticeName = user.UserModel.Name;

            // Insert's result, success or failure, is the response.
            submit = UserNoticeManager.Insert(model);
            if (submit.success)
            {
                // Notice adds and deletes share the log type
                // UserNoticeType.UserNoticeLogType.UserNoticeList.
                PermissionsLogManager.Insert(UserNoticeType.UserNoticeLogType.UserNoticeList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name, "成功" + logMsg);
                submit.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(UserNoticeType.UserNoticeLogType.UserNoticeList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name,
                    logMsg + "失败:" + submit.showMessage);
            }

            return submit.SetCurrentPostLang();
        }

        /// <summary>
        ///     删除用户消息信息
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [HttpPost]
        [ApiAdminValidate("UserNoticeDelete")]
        [Description("删除用户消息信息")]
        public ResultModel UserNoticeDelete(long webId)
        {
            var submit = new ResultModel("UserNoticeDeleteAPI");

            var user = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            // Comma-separated ids, so several notices can be deleted at once.
            var ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                submit.Set(false, 10000, "请选择要操作的信息", null);
            }
            else
            {
                var logMsg = "删除用户消息信息[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // DeleteList's result becomes the response, including any failure message.
                submit = UserNoticeManager.DeleteList(ids);
                if (submit.success)
                {
                    PermissionsLogManager.Insert(UserNoticeType.UserNoticeLogType.UserNoticeList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name, "成功" + logMsg);
                    submit.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(UserNoticeType.UserNoticeLogType.UserNoticeList, user.UserModel.ID, user.UserModel.UserName, user.UserModel.Name,
                        logMsg + "失败:" + submit.showMessage);
                }
            }

            return submit.SetCurrentPostLang();
        }

        #endregion





        #region 获取会员等级列表模型
        /// <summary>
        /// Body model for the group list; a null or blank Title means no title filter.
        /// </summary>
        public class GetMemberUserGroupListModel
        {
            public string Title { set; get; }
        }
        #endregion



        #region 获取用户操作日志列表模型
        /// <summary>
        /// Body model for the operation-log list; each property is an optional filter that is
        /// skipped when left at its default.
        /// </summary>
        public class GetMemberUserLogListModel
        {
            public string Email { set; get; }
            public string Mobile { set; get; }
        
            public string UserName { set; get; }
            /// <summary>
            /// The time bounds are nullable; a null bound leaves that side of the AddTime window
            /// open.
            /// </summary>
            public DateTime? MinTime { set; get; }
            public DateTime? MaxTime { set; get; }
            
            /// <summary>
            /// When null, log entries of every type are listed.
            /// </summary>
            public Lanravia.Enum.MemberUsersLogType? memberUsersLogType { set; get; }
            /// <summary>
            /// A plain long, so an omitted UserID binds as 0, which the list treats as no user
            /// filter.
            /// </summary>
            public long UserID { set; get; }


        }
        #endregion


        #region 获取用户列表模型
        /// <summary>
        /// Body model for the member-user list; blank strings and a null Status add no filter.
        /// </summary>
        public class GetMemberUsersListModel
        {
            public string Mobile { set; get; }
            public string Email { set; get; }

            public string UserName { set; get; }
            /// <summary>
            /// Nullable so the list can tell "not given" apart from false.
            /// </summary>
            public Boolean? Status { set; get; }
        }
        #endregion

        #region 获取用户上传列表模型
        /// <summary>
        /// Body model for the upload-record list; nullable and blank values skip their filters.
        /// </summary>
        public class GetUserFilesListModel
        {
            public string UserName { set; get; }
            public DateTime? MinTime { set; get; }
            public DateTime? MaxTime { set; get; }
            public Boolean? IsCache { set; get; }
            public Lanravia.Enum.UserFilesType? UserFilesType { set; get; }
            /// <summary>
            /// Left at 0 when absent, which disables the user filter.
            /// </summary>
            public long UserID { set; get; }


        }
        #endregion

        #region 获取用户设备列表模型
        /// <summary>
        /// Body model for the device list; UserID 0 and null values skip their filters.
        /// </summary>
        public class GetUserLoginDeviceListModel
        {
            public long UserID { set; get; }
            public DateTime? MinTime { set; get; }
            public DateTime? MaxTime { set; get; }
            /// <summary>
            /// Compared for equality with each device's DeviceType when supplied.
            /// </summary>
            public Lanravia.Enum.deviceType? DeviceType { set; get; }
           
        }
        #endregion

        #region 获取用户消息列表模型
        /// <summary>
        /// Body model for the notice list; blank strings, null values and UserID 0 add no filter.
        /// </summary>
        public class GetUserNoticeListModel
        {
            public string NoticeName { set; get; }
            public string Title { set; get; }

          
            public DateTime? MinTime { set; get; }
            public DateTime? MaxTime { set; get; }
            /// <summary>
            /// Null lists both read and unread notices; true or false filters on that state.
            /// </summary>
            public Boolean? IsRead { set; get; }
            /// <summary>
            /// A positive value limits results to notices whose UserID matches exactly.
            /// </summary>
            public long UserID { set; get; }


        }
        #endregion


    }
}
