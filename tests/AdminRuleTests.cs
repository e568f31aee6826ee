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
    /// 后台任务依赖的规则：表单验证、表单字段复制、等级删除、菜单权限、操作日志、表格搜索项与表单输出
    /// </summary>
    [Collection("db")]
    public class AdminRuleTests
    {
        public AdminRuleTests()
        {
            TestHelper.Clear("memberusergroup", "memberusers", "usernotice", "permissionslog");
            MemberUserGroupManager.RemoveCache();
            MemberUsersManager.RemoveCache();
        }

        /// <summary>
        /// 验证用的模型：各项默认都能通过
        /// </summary>
        class FormModel
        {
            public string Name { get; set; } = "ab";
            public string Level { get; set; } = "5";
            public string Email { get; set; } = "";
            public string Pass { get; set; } = "x";
            public string Eq { get; set; } = "x";
            public string Users { get; set; } = "";
            public string Off { get; set; } = "";
        }

        [Fact]
        public void CheckGivesEachValidatorsOwnMessage()
        {
            long a = MemberUsersServices.Insert(new MemberUsers { UserName = "alice" });
            MemberJobTests.Request("/manager/1/Member_ApiManager/x", AdminJobTests.Admin());
            var fv = UIContextBase.SimpleFormValidator("基本信息", "Test")
                .AddFormValidatorItem(op => op.Creat("名称", "Name").SetOnShow("", "", "请输入名称").SetInputValidator(new InputValidator(FormValidType.Length, "2", "4", "名称请输入2-4字符")))
                .AddFormValidatorItem(op => op.Creat("级别", "Level").SetInputValidator(new InputValidator(FormValidType.Double, "0", "10", "级别请输入0-10")))
                .AddFormValidatorItem(op => op.Creat("邮箱", "Email").SetRegexValidator(new RegexValidator(RegexEnum.Email, "邮箱不正确", RegexValidatorCompareType.Mutual, RegexValidatorParam.Server)))
                .AddFormValidatorItem(op => op.Creat("重复", "Eq").SetCompareValidator(new CompareValidator("pass", "两次输入不一致", Operateor.Equal, DataType.String)))
                .AddFormValidatorItem(op => op.Creat("会员", "Users", DoNetControl.selectajax).SetParam(typeof(UserNoticeSelectAjaxController).FullName)
                    .SetInputValidator(new InputValidator(FormValidType.Str, "0", "100", "请选择会员")))
                .AddFormValidatorItem(op => op.Creat("禁用", "Off").SetDisable(true).SetOnShow("", "", "禁用项必填"));
            Func<FormModel, string> check = m => fv.Check(m, false).success ? "ok" : fv.Check(m, false).showMessage;

            Assert.Equal("ok", check(new FormModel { Name = "一二三四", Level = "10", Email = "a.b@example.com", Users = a.ToString() }));
            Assert.Equal("请输入名称", check(new FormModel { Name = " " }));
            Assert.Equal("名称请输入2-4字符", check(new FormModel { Name = "abcde" }));
            Assert.Equal("名称请输入2-4字符", check(new FormModel { Name = "a" }));
            Assert.Equal("级别请输入0-10", check(new FormModel { Level = "10.5" }));
            Assert.Equal("级别请输入0-10", check(new FormModel { Level = "-1" }));
            Assert.Equal("级别请输入0-10", check(new FormModel { Level = "x" }));
            Assert.Equal("邮箱不正确", check(new FormModel { Email = "a@b" }));
            Assert.Equal("两次输入不一致", check(new FormModel { Eq = "y" }));
            Assert.Equal("请选择会员", check(new FormModel { Users = a + ",999" }));
            Assert.Equal("禁用项必填", fv.Check(new FormModel()).showMessage);
        }

        [Fact]
        public void PostedFormFieldsAloneAreCopied()
        {
            MemberJobTests.Request("/manager/1/Member_ApiManager/MemberUsersEdit", AdminJobTests.Admin(),
                new Dictionary<string, string> { { "NickName", "Alicia" }, { "Status", "False" }, { "UserPass", "" }, { "AddIp", "9.9.9.9" }, { "MemberUserGroupId", "x" } });
            var posted = new MemberUsers { MemberUserGroupId = 4 };
            UI.GetPostValue(posted, MemberUsersManager.GetFormValidator("1").formValidatorArray);
            Assert.Equal("Alicia", posted.NickName);
            Assert.False(posted.Status);
            Assert.Equal("", posted.AddIp);
            Assert.Equal(4, posted.MemberUserGroupId);

            var stored = new MemberUsers { ID = 3, UserName = "alice", NickName = "Alice", UserPass = "hash", AddIp = "1.1.1.1", Status = true };
            posted.ID = 8;
            posted.UserName = "alice2";
            UI.SetChangeValue(stored, posted, MemberUsersManager.GetFormValidator("1").GetFormValidatorItemArray(), new List<string> { "userPass" });
            Assert.Equal(3, stored.ID);
            Assert.Equal("alice2", stored.UserName);
            Assert.Equal("Alicia", stored.NickName);
            Assert.False(stored.Status);
            Assert.Equal("hash", stored.UserPass);
            Assert.Equal("1.1.1.1", stored.AddIp);

            var item = new FormValidatorItem().Creat("名称", "Title").SetDisable(true);
            var group = new MemberUserGroup { Title = "Old" };
            UI.SetChangeValue(group, new MemberUserGroup { Title = "New" }, new[] { item });
            Assert.Equal("Old", group.Title);
        }

        [Fact]
        public void LevelDeleteRefusedWhileMembersHoldIt()
        {
            MemberJobTests.Request("/manager/1/Member_ApiManager/MemberUserGroupDelete", AdminJobTests.Admin());
            long held = MemberUserGroupServices.Insert(new MemberUserGroup { Title = "Silver", Level = 1 });
            long free = MemberUserGroupServices.Insert(new MemberUserGroup { Title = "Gold", Level = 2 });
            long member = MemberUsersServices.Insert(new MemberUsers { UserName = "alice", MemberUserGroupId = held });

            var r = MemberUserGroupManager.DeleteList(new List<long> { held, free });
            Assert.Equal(4002, r.code);
            Assert.NotNull(MemberUserGroupManager.GetModelbyId(free));

            MemberUsersServices.DeletebyId(member);
            Assert.True(MemberUserGroupManager.DeleteList(new List<long> { held, free }).success);
            Assert.Equal(0, MySystemDataServiceBase<MemberUserGroup>.GetCount());
        }

        [Fact]
        public void ActionsNeedSignInAndTheirMenu()
        {
            var viewer = new PermissionsAdmin { Menus = { "MemberUsersList" } };
            Assert.True(AdminHelper.CheckMenus(viewer, "MemberUsersList").success);
            Assert.False(AdminHelper.CheckMenus(viewer, "MemberUsersDelete").success);
            Assert.False(AdminHelper.CheckMenus(null, "MemberUsersList").success);

            long id = MemberUsersServices.Insert(new MemberUsers { UserName = "alice" });
            var form = new Dictionary<string, string> { { "id", id.ToString() } };
            Func<Member_ApiManagerController, ResultModel> delete = c => c.MemberUsersDelete(1);
            var r = AdminJobTests.Api("MemberUsersDelete", delete, form, AdminJobTests.Admin("MemberUsersList"));
            Assert.Equal(403, r.code);
            r = AdminJobTests.Api("MemberUsersDelete", delete, form, TestHelper.NewSession());
            Assert.Equal(401, r.code);
            Assert.True(r.reLogin);
            Assert.NotNull(MemberUsersServices.GetModelbyId(id));
            Assert.Equal(0, AdminJobTests.Logs());

            var page = typeof(Member_ManagerController).GetMethod("UserNoticeList").GetCustomAttribute<PageAdminValidateAttribute>();
            Func<System.Web.SessionState.HttpSessionStateContainer, ActionExecutingContext> open = session =>
            {
                var filter = new ActionExecutingContext { HttpContext = new HttpContextWrapper(MemberJobTests.Request("/manager/1/Member_Manager/UserNoticeList", session)) };
                page.OnActionExecuting(filter);
                return filter;
            };
            Assert.Equal("/admin/login?ReturnUrl=%2fmanager%2f1%2fMember_Manager%2fUserNoticeList", ((RedirectResult)open(TestHelper.NewSession()).Result).Url);
            Assert.Equal("您没有该操作的权限！", ((ContentResult)open(AdminJobTests.Admin("MemberUsersList")).Result).Content);
            Assert.Equal(403, System.Web.HttpContext.Current.Response.StatusCode);
            Assert.Null(open(AdminJobTests.Admin("UserNoticeList")).Result);
            Assert.Equal("admin", AuthorizeIHelper.GetPrincipal<PermissionsAdmin>().UserModel.UserName);
        }

        [Fact]
        public void ChangeWritesPermissionLogEntry()
        {
            Func<Member_ApiManagerController, ResultModel> add = c => c.MemberUserGroupAdd(1);
            var form = new Dictionary<string, string> { { "Title", "Gold" }, { "Level", "1" } };
            Assert.True(AdminJobTests.Api("MemberUserGroupAdd", add, form).success);
            Assert.False(AdminJobTests.Api("MemberUserGroupAdd", add, form).success);
            var logs = MySystemDataServiceBase<PermissionsLog>.GetAllList(0, null, m => m.ID);
            Assert.Equal(new[] { "成功添加会员等级[Gold]", "添加会员等级[Gold]失败:该名称已存在！" }, logs.Select(l => l.Message));
            Assert.Equal("MemberUserGroupList", logs[0].LogType);
            Assert.Equal("会员等级管理", logs[0].LogTypeName);
            Assert.Equal(7, logs[0].AdminID);
            Assert.Equal("admin", logs[0].UserName);
            Assert.Equal("管理员", logs[0].Name);
            Assert.Equal("127.0.0.1", logs[0].AddIp);

            var types = new System.Enum[] { PermissionsLogType.MemberUserGroupLogType.MemberUserGroupList, PermissionsLogType.MemberUsersLogType.MemberUsersList,
                MemberUserLogType.MemberUserLogLogType.MemberUserLogList, PermissionsLogType.UserConfigLogType.UserConfig, UserFilesType.UserFilesLogType.UserFilesList,
                UserLoginDeviceType.UserLoginDeviceLogType.UserLoginDeviceList, UserNoticeType.UserNoticeLogType.UserNoticeList, PermissionsLogType.MemberUsersAccountLogType.MemberUsersAccount };
            foreach (var type in types)
            {
                long id = PermissionsLogManager.Insert(type, 7, "admin", "管理员", "x");
                var log = MySystemDataServiceBase<PermissionsLog>.GetAllList(0, l => l.ID == id).Single();
                Assert.NotEqual(log.LogType, log.LogTypeName);
            }
        }

        [Fact]
        public void GridSearchesBindToListFilters()
        {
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
                Assert.All(grid.Key.Searches, s => Assert.NotNull(grid.Value.GetProperty(s.Field, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)));
            }
        }

        [Fact]
        public void FormHtmlIsFilledFromModel()
        {
            long a = MemberUsersServices.Insert(new MemberUsers { UserName = "alice", Mobile = "13800000001" });
            var context = MemberJobTests.Request("/manager/1/Member_Manager/UserNoticeAdd", AdminJobTests.Admin(), null, "webId=1");
            context.Items["WebInfoSysPath"] = WebInfoManager.GetModelbyCacheId(1).SysPath;
            string html = UserNoticeManager.GetFormValidator("1", true).SetPostFormValidator("Member_ApiManager", "UserNoticeAdd", "", "", "", false, "", "", true, true)
                .ToSetHtml(new UserNotice { NoticeUserId = a.ToString(), Title = "Hi <b>" }).Value;
            Assert.Contains("action=\"../Member_ApiManager/UserNoticeAdd\"", html);
            Assert.Contains("data-url=\"/selectapi/" + WebInfoManager.GetModelbyCacheId(1).SysPath + "UserNoticeSelectAjax?webId=1\"", html);
            Assert.Contains("<li data-value=\"" + a + "\">alice [13800000001]", html);
            Assert.Contains("name=\"Title\" value=\"Hi &lt;b>\"", html);

            html = MemberUsersManager.GetFormValidator("1").ToSetHtml(new MemberUsers { Status = false }).Value;
            Assert.Contains("<option value=\"False\" selected=\"selected\">", html);
        }
    }
}
