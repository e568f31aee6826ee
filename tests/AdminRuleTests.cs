/*
 * Checks the rules that the admin tasks rely on. Form values that fail conversion or are left
 * unchosen are refused with the field's own message, and nothing is stored. A member level still
 * in use blocks deleting its batch. API and page actions need a signed-in admin who holds the
 * action's menu, and every change, successful or failed, writes a permission log with the admin's
 * details and a readable type name. List actions also work with no body, and every grid search
 * field binds to a property of its list model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using Lanravia.BLL;
using Lanravia.Controllers;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;
using Xunit;

namespace Lanravia.Member.Tests
{
    /// <summary>
    /// 后台任务依赖的规则：表单验证、等级删除、菜单权限、操作日志、表格搜索项
    /// </summary>
    [Collection("db")]
    public class AdminRuleTests
    {
        public AdminRuleTests()
        {
            // Each test starts with these tables empty and the level and member caches flushed.
            TestHelper.Clear("memberusergroup", "memberusers", "usernotice", "permissionslog");
            MemberUserGroupManager.RemoveCache();
            MemberUsersManager.RemoveCache();
        }

        /// <summary>
        /// 后台表单：提交的值无法转换、下拉或单选未选择，都以该项自己的提示拒绝，不写入；真正的选择通过
        /// </summary>
        [Fact]
        public void FormsRefuseUnconvertedAndUnchosenValues()
        {
            Func<Member_ApiManagerController, ResultModel> addGroup = c => c.MemberUserGroupAdd(1);
            // "abc" cannot be converted for Level, so the add is refused with that field's range
            // message.
            Assert.Equal("级别请输入[0,99999999]之间的数字", AdminJobTests.Member("MemberUserGroupAdd", addGroup, AdminJobTests.Form("Title", "Gold", "Level", "abc")).showMessage);

            long group = MemberUserGroupServices.Insert(new MemberUserGroup { Title = "Silver", Level = 1 });
            Func<Member_ApiManagerController, ResultModel> addUser = c => c.MemberUsersAdd(1);
            var form = AdminJobTests.Form("UserName", "alice", "UserPass", "Pass123", "EqPass", "Pass123", "Avatar", "/scripts/images/avatar.png",
                "Sex", "未选择", "MemberUserGroupId", group.ToString(), "Status", "False");
            // Sex 未选择 counts as no choice and is refused with the field's prompt.
            Assert.Equal("请选择性别", AdminJobTests.Member("MemberUsersAdd", addUser, form).showMessage);
            form["Sex"] = "女";
            // Group id 0 counts as no level chosen.
            form["MemberUserGroupId"] = "0";
            Assert.Equal("请选择帐号会员等级", AdminJobTests.Member("MemberUsersAdd", addUser, form).showMessage);
            // Neither refusal stored a member, and the refused level add stored nothing, so only
            // Silver exists.
            Assert.Equal(0, MySystemDataServiceBase<MemberUsers>.GetCount());
            Assert.Equal(1, MySystemDataServiceBase<MemberUserGroup>.GetCount());

            form["MemberUserGroupId"] = group.ToString();
            // With a real level the same form passes, and Sex 女 and Status False are stored as
            // submitted.
            Assert.True(AdminJobTests.Member("MemberUsersAdd", addUser, form).success);
            var alice = MemberUsersManager.GetModelbyUserName("alice");
            Assert.Equal(Sex.女, alice.Sex);
            Assert.False(alice.Status);
        }

        [Fact]
        public void LevelDeleteRefusedWhileMembersHoldIt()
        {
            // An admin request context is set up before the manager is called directly, as the
            // delete action would have.
            MemberJobTests.Request("/manager/1/Member_ApiManager/MemberUserGroupDelete", AdminJobTests.Admin());
            long held = MemberUserGroupServices.Insert(new MemberUserGroup { Title = "Silver", Level = 1 });
            long free = MemberUserGroupServices.Insert(new MemberUserGroup { Title = "Gold", Level = 2 });
            long member = MemberUsersServices.Insert(new MemberUsers { UserName = "alice", MemberUserGroupId = held });

            // Because one level in the batch is still held by alice, the call fails with 4002, and
            // the free level survives as well.
            var r = MemberUserGroupManager.DeleteList(new List<long> { held, free });
            Assert.Equal(4002, r.code);
            Assert.NotNull(MemberUserGroupManager.GetModelbyId(free));

            MemberUsersServices.DeletebyId(member);
            // Once no member holds the level, the same batch deletes both.
            Assert.True(MemberUserGroupManager.DeleteList(new List<long> { held, free }).success);
            Assert.Equal(0, MySystemDataServiceBase<MemberUserGroup>.GetCount());
        }

        [Fact]
        public void ActionsNeedSignInAndTheirMenu()
        {
            long id = MemberUsersServices.Insert(new MemberUsers { UserName = "alice" });
            var form = new Dictionary<string, string> { { "id", id.ToString() } };
            Func<Member_ApiManagerController, ResultModel> delete = c => c.MemberUsersDelete(1);
            // A signed-in admin who holds only MemberUsersList is refused the delete with 403.
            var r = AdminJobTests.Api("MemberUsersDelete", delete, form, AdminJobTests.Admin("MemberUsersList"));
            Assert.Equal(403, r.code);
            // With no admin in session the answer is 401, and it asks the client to sign in again.
            r = AdminJobTests.Api("MemberUsersDelete", delete, form, TestHelper.NewSession());
            Assert.Equal(401, r.code);
            Assert.True(r.reLogin);
            // Neither refusal removed the member or wrote a log.
            Assert.NotNull(MemberUsersServices.GetModelbyId(id));
            Assert.Equal(0, AdminJobTests.Logs());

            // The page filter on the MVC controller is checked the same way: each call opens a
            // request with the given session and runs the filter on it.
            var page = typeof(Member_ManagerController).GetMethod("UserNoticeList").GetCustomAttribute<PageAdminValidateAttribute>();
            Func<System.Web.SessionState.HttpSessionStateContainer, ActionExecutingContext> open = session =>
            {
                var filter = new ActionExecutingContext { HttpContext = new HttpContextWrapper(MemberJobTests.Request("/manager/1/Member_Manager/UserNoticeList", session)) };
                page.OnActionExecuting(filter);
                return filter;
            };
            // Without an admin in session the page redirects to the admin login, with the page
            // path URL-encoded in ReturnUrl.
            Assert.Equal("/admin/login?ReturnUrl=%2fmanager%2f1%2fMember_Manager%2fUserNoticeList", ((RedirectResult)open(TestHelper.NewSession()).Result).Url);
            // The wrong menu gets a text result and sets status 403 on the current response.
            Assert.Equal("您没有该操作的权限！", ((ContentResult)open(AdminJobTests.Admin("MemberUsersList")).Result).Content);
            Assert.Equal(403, System.Web.HttpContext.Current.Response.StatusCode);
            // With the right menu the filter sets no result, so the page would run, and the
            // signed-in principal is the session admin.
            Assert.Null(open(AdminJobTests.Admin("UserNoticeList")).Result);
            Assert.Equal("admin", AuthorizeIHelper.GetPrincipal<PermissionsAdmin>().UserModel.UserName);
        }

        [Fact]
        public void ChangeWritesPermissionLogEntry()
        {
            Func<Member_ApiManagerController, ResultModel> add = c => c.MemberUserGroupAdd(1);
            var form = new Dictionary<string, string> { { "Title", "Gold" }, { "Level", "1" } };
            Assert.True(AdminJobTests.Api("MemberUserGroupAdd", add, form).success);
            // The second add with the same title fails, and that failure is logged too, with its
            // reason.
            Assert.False(AdminJobTests.Api("MemberUserGroupAdd", add, form).success);
            var logs = MySystemDataServiceBase<PermissionsLog>.GetAllList(0, null, m => m.ID);
            Assert.Equal(new[] { "成功添加会员等级[Gold]", "添加会员等级[Gold]失败:该名称已存在！" }, logs.Select(l => l.Message));
            // LogType is the list menu name. The admin fields come from the session admin built in
            // AdminJobTests.Admin: ID 7, admin and 管理员, added from 127.0.0.1.
            Assert.Equal("MemberUserGroupList", logs[0].LogType);
            Assert.Equal("会员等级管理", logs[0].LogTypeName);
            Assert.Equal(7, logs[0].AdminID);
            Assert.Equal("admin", logs[0].UserName);
            Assert.Equal("管理员", logs[0].Name);
            Assert.Equal("127.0.0.1", logs[0].AddIp);

            var types = new System.Enum[] { PermissionsLogType.MemberUserGroupLogType.MemberUserGroupList, PermissionsLogType.MemberUsersLogType.MemberUsersList,
                MemberUserLogType.MemberUserLogLogType.MemberUserLogList, PermissionsLogType.UserConfigLogType.UserConfig, UserFilesType.UserFilesLogType.UserFilesList,
                UserLoginDeviceType.UserLoginDeviceLogType.UserLoginDeviceList, UserNoticeType.UserNoticeLogType.UserNoticeList, PermissionsLogType.MemberUsersAccountLogType.MemberUsersAccount };
            // Every log type used by these admin pages must be stored with a display name that
            // differs from its raw type, so no type is left without a name.
            foreach (var type in types)
            {
                long id = PermissionsLogManager.Insert(type, 7, "admin", "管理员", "x");
                var log = MySystemDataServiceBase<PermissionsLog>.GetAllList(0, l => l.ID == id).Single();
                Assert.NotEqual(log.LogType, log.LogTypeName);
            }
        }

        /// <summary>
        /// 表格接口：没有请求体（GET 或空的 POST）时不加搜索条件列出
        /// </summary>
        [Fact]
        public void ListsAnswerRequestsWithNoBody()
        {
            // A null search model stands for a request with no body, and each list must still
            // succeed.
            var lists = new (string action, Func<Member_ApiManagerController, ResultModel> call)[]
            {
                ("MemberUserGroupList", c => c.MemberUserGroupList(1, null)),
                ("MemberUsersList", c => c.MemberUsersList(1, null)),
                ("MemberUserLogList", c => c.MemberUserLogList(1, null)),
                ("UserFilesList", c => c.UserFilesList(1, null)),
                ("UserLoginDeviceList", c => c.UserLoginDeviceList(1, null)),
                ("UserNoticeList", c => c.UserNoticeList(1, null))
            };
            foreach (var list in lists)
            {
                Assert.True(AdminJobTests.Member(list.action, list.call).success, list.action);
            }
            Assert.True(AdminJobTests.Api("MemberUsersAccountList", (MemberUsersAccount_ApiManagerController c) => c.MemberUsersAccountList(1, null)).success);
        }

        [Fact]
        public void GridSearchesBindToListFilters()
        {
            // The grids are built inside an admin page request.
            MemberJobTests.Request("/manager/1/Member_Manager/x", AdminJobTests.Admin());
            var grids = new Dictionary<UIContextBase.FlexiGrid, Type>
            {
                { MemberUserGroupManager.GetGrid(), typeof(Member_ApiManagerController.GetMemberUserGroupListModel) },
                { MemberUsersManager.GetGrid(), typeof(Member_ApiManagerController.GetMemberUsersListModel) },
                { MemberUserLogManager.GetGrid(), typeof(Member_ApiManagerController.GetMemberUserLogListModel) },
                { UserFilesManager.GetGrid(), typeof(Member_ApiManagerController.GetUserFilesListModel) },
                { UserLoginDeviceManager.GetGrid(), typeof(Member_ApiManagerController.GetUserLoginDeviceListModel) },
                { UserNoticeManager.GetGrid(), typeof(Member_ApiManagerController.GetUserNoticeListModel) },
                { MemberUsersAccountManager.GetGrid(1), typeof(MemberUsersAccount_ApiManagerController.GetMemberUsersAccountModel) }
            };
            foreach (var grid in grids)
            {
                // Every search field on a grid must name a public instance property of the
                // matching list model, ignoring case, so the search can bind to that model.
                Assert.All(grid.Key.Searches, s => Assert.NotNull(grid.Value.GetProperty(s.Field, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)));
            }
        }
    }
}
