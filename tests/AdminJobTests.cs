/*
 * Drives the member admin API actions the way a browser post would. Each call sets up a request
 * with an admin session and form values, runs the action's ApiAdminValidateAttribute, and calls
 * the controller action only when the filter has set no response. The tests cover member levels,
 * members, activity logs, user-centre settings, uploaded files, login devices, notices, the user
 * picker and member form fields. They check both the stored rows and how many permission-log
 * entries each change writes, and the db collection keeps them from running alongside other
 * database tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.SessionState;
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
    /// 后台任务 12–20：按表格与表单提交的内容调用后台接口（先运行动作上的 ApiAdminValidate）
    /// </summary>
    [Collection("db")]
    public class AdminJobTests
    {
        public AdminJobTests()
        {
            // xUnit builds a new instance for every test, so each test starts with these tables
            // emptied.
            TestHelper.Clear("memberusergroup", "memberusers", "memberuserlog", "userconfig", "userfiles", "userlogindevice", "usernotice", "memberusersaccount", "permissionslog");
            // The manager caches are flushed as well; otherwise rows just deleted could still be
            // served from cache.
            MemberUserGroupManager.RemoveCache();
            MemberUsersManager.RemoveCache();
            MemberUsersAccountManager.RemoveCache(null);
        }

        /// <summary>
        /// 会话中放入登录的管理员（与登录替身相同）；不给菜单时拥有替身默认的全部菜单
        /// </summary>
        internal static HttpSessionStateContainer Admin(params string[] menus)
        {
            // Builds admin ID 7, user name admin, name 管理员, which AdminRuleTests later finds in
            // the log entries. With no menus passed, the menu list is the third colon-separated
            // field of the first semicolon-separated entry in AdminSignInHandler.DefaultAccounts,
            // split on commas.
            var session = TestHelper.NewSession();
            ((IHttpSessionState)session)[AdminHelper.SessionKey] = new PermissionsAdmin
            {
                ID = 7,
                UserName = "admin",
                Name = "管理员",
                Menus = menus.Length > 0 ? menus.ToList() : AdminSignInHandler.DefaultAccounts.Split(';')[0].Split(':')[2].Split(',').ToList()
            };
            return session;
        }

        /// <summary>
        /// 对 /manager/1/控制器/动作 的 POST：运行动作上的 ApiAdminValidate，拒绝时返回其结果，否则调用动作
        /// </summary>
        internal static ResultModel Api<T>(string action, Func<T, ResultModel> call, Dictionary<string, string> form = null, HttpSessionStateContainer session = null) where T : ApiController, new()
        {
            // The controller name loses its Controller suffix; for Member_ApiManagerController and
            // MemberUsersDelete the path is /manager/1/Member_ApiManager/MemberUsersDelete.
            string path = "/manager/1/" + typeof(T).Name.Replace("Controller", "") + "/" + action;
            // Sets up the request context that the filter and the action run in, with this path
            // and form; with no session given, the full admin from Admin() is used.
            MemberJobTests.Request(path, session ?? Admin(), form ?? new Dictionary<string, string>());
            var request = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1" + path);
            // The message gets a configuration because Web API needs one to build a response from
            // a request.
            request.SetConfiguration(new HttpConfiguration());
            var context = new HttpActionContext { ControllerContext = new HttpControllerContext { Request = request } };
            // GetMethod throws AmbiguousMatchException if the action is overloaded. If the action
            // has no ApiAdminValidateAttribute, this line throws NullReferenceException.
            typeof(T).GetMethod(action).GetCustomAttribute<ApiAdminValidateAttribute>().OnActionExecuting(context);
            // A rejecting filter leaves a response whose ObjectContent value is a ResultModel, and
            // that is returned as it is. With no response, the action runs on a newly created
            // controller.
            return (context.Response?.Content as ObjectContent)?.Value as ResultModel ?? call(new T());
        }

        /// <summary>
        /// Shortcut for the member API controller, always using the default full-admin session.
        /// </summary>
        internal static ResultModel Member(string action, Func<Member_ApiManagerController, ResultModel> call, Dictionary<string, string> form = null)
        {
            return Api(action, call, form);
        }

        /// <summary>
        /// 表格答复中各行的 id
        /// </summary>
        internal static string Ids(ResultModel r)
        {
            // Success is asserted first, so a refused list reports its own message instead of
            // failing on a cast.
            Assert.True(r.success, r.showMessage);
            // The content must be a dictionary whose rows entry holds row dictionaries. Their id
            // values are joined with commas in row order, for example "3,5".
            var rows = (IEnumerable<Dictionary<string, object>>)((Dictionary<string, object>)r.content)["rows"];
            return string.Join(",", rows.Select(row => row["id"]));
        }

        internal static long Logs()
        {
            // Counts PermissionsLog rows; the tests compare it with the number of admin actions
            // that should have logged, whether they succeeded or failed.
            return MySystemDataServiceBase<PermissionsLog>.GetCount();
        }

        internal static Dictionary<string, string> Form(params string[] kv)
        {
            // page=1 and rp=20 are always present. Pairs are applied in order, so a repeated key
            // keeps its last value, and an odd-length list throws on the missing value.
            var form = new Dictionary<string, string> { { "page", "1" }, { "rp", "20" } };
            for (int i = 0; i < kv.Length; i += 2)
            {
                form[kv[i]] = kv[i + 1];
            }
            return form;
        }

        static long AddMember(string name, long group = 0)
        {
            // Inserts straight through the service, so no permission log is written. Mobile is
            // 1380000 followed by the name's length: bob gives 13800003, carol gives 13800005.
            return MemberUsersServices.Insert(new MemberUsers { UserName = name, Email = name + "@example.com", Mobile = "1380000" + name.Length, MemberUserGroupId = group, Status = true });
        }

        [Fact]
        public void MemberLevels()
        {
            // A successful add answers with content "location".
            var r = Member("MemberUserGroupAdd", c => c.MemberUserGroupAdd(1), Form("Title", "Gold", "Level", "2"));
            Assert.True(r.success, r.showMessage);
            Assert.Equal("location", r.content);
            Member("MemberUserGroupAdd", c => c.MemberUserGroupAdd(1), Form("Title", "Silver", "Level", "1"));
            // Silver's add is not checked; only Gold is used afterwards, found by its title.
            long gold = MemberUserGroupManager.GetModelbyTitle("Gold").ID;

            // The edit form carries the row id plus the new values, and Level 3 is read back
            // through the manager.
            r = Member("MemberUserGroupEdit", c => c.MemberUserGroupEdit(1), Form("id", gold.ToString(), "Title", "Platinum", "Level", "3"));
            Assert.True(r.success, r.showMessage);
            Assert.Equal(3, MemberUserGroupManager.GetModelbyId(gold).Level);

            var model = new Member_ApiManagerController.GetMemberUserGroupListModel { Title = "Plat" };
            // The action receives the search model, while the same Title also goes in the form.
            // "Plat" matches only the renamed Platinum level, not Silver.
            Assert.Equal(gold.ToString(), Ids(Member("MemberUserGroupList", c => c.MemberUserGroupList(1, model), Form("Title", "Plat"))));

            r = Member("MemberUserGroupDelete", c => c.MemberUserGroupDelete(1), Form("id", gold.ToString()));
            Assert.True(r.success, r.showMessage);
            Assert.Null(MemberUserGroupManager.GetModelbyId(gold));
            // Four log entries: two adds, one edit and one delete.
            Assert.Equal(4, Logs());
        }

        [Fact]
        public void Members()
        {
            // The group is inserted directly so that its id can be put in the add form.
            var group = MemberUserGroupServices.Insert(new MemberUserGroup { Title = "Silver", Level = 1 });
            var add = Form("CountryCode", "86", "Mobile", "13800000001", "Email", "alice@example.com", "UserName", "alice", "NickName", "Alice",
                "UserPass", "Pass123", "EqPass", "Pass123", "Avatar", "/scripts/images/avatar.png", "Sex", "1", "MemberUserGroupId", group.ToString(), "Status", "True");
            var r = Member("MemberUsersAdd", c => c.MemberUsersAdd(1), add);
            Assert.True(r.success, r.showMessage);
            var alice = MemberUsersManager.GetModelbyUserName("alice");
            long bob = AddMember("bob");

            var search = new Member_ApiManagerController.GetMemberUsersListModel { Email = "alice@" };
            Assert.Equal(alice.ID.ToString(), Ids(Member("MemberUsersList", c => c.MemberUsersList(1, search), Form("Email", "alice@"))));
            search = new Member_ApiManagerController.GetMemberUsersListModel { Status = true, UserName = "bo" };
            Assert.Equal(bob.ToString(), Ids(Member("MemberUsersList", c => c.MemberUsersList(1, search), Form("UserName", "bo", "Status", "True"))));

            // Setting id turns the reused add form into an edit. Empty UserPass and EqPass leave
            // the stored password unchanged, as the last assertion checks.
            add["id"] = alice.ID.ToString();
            add["NickName"] = "Alicia";
            add["UserPass"] = add["EqPass"] = "";
            add["Status"] = "False";
            r = Member("MemberUsersEdit", c => c.MemberUsersEdit(1), add);
            Assert.True(r.success, r.showMessage);
            var edited = MemberUsersManager.GetModelbyId(alice.ID);
            Assert.Equal("Alicia", edited.NickName);
            Assert.False(edited.Status);
            Assert.Equal(alice.UserPass, edited.UserPass);

            // Delete takes comma-separated ids, so one call removes both members.
            r = Member("MemberUsersDelete", c => c.MemberUsersDelete(1), Form("id", alice.ID + "," + bob));
            Assert.True(r.success, r.showMessage);
            Assert.Equal(0, MySystemDataServiceBase<MemberUsers>.GetCount());
            // Three log entries: add, edit and delete. Bob was inserted through the service and
            // wrote none.
            Assert.Equal(3, Logs());
        }

        [Fact]
        public void MemberActivityLog()
        {
            // The activity rows are written through the manager, not an admin action, so only the
            // delete below adds to the permission log.
            MemberUserLogManager.Insert(MemberUsersLogType.登录, 1, "13800000001", "a@example.com", "alice", "登录成功！", "127.0.0.1");
            MemberUserLogManager.Insert(MemberUsersLogType.注册, 2, "13800000002", "b@example.com", "bob", "注册成功！", "127.0.0.1");
            // Ordered by ID, so logs[0] is alice's login and logs[1] is bob's registration.
            var logs = MySystemDataServiceBase<MemberUserLog>.GetAllList(0, null, m => m.ID);

            // Filtering on type 注册 with a latest time of tomorrow leaves only bob's row.
            var model = new Member_ApiManagerController.GetMemberUserLogListModel { memberUsersLogType = MemberUsersLogType.注册, MaxTime = DateTime.Now.AddDays(1) };
            Assert.Equal(logs[1].ID.ToString(), Ids(Member("MemberUserLogList", c => c.MemberUserLogList(1, model), Form())));
            model = new Member_ApiManagerController.GetMemberUserLogListModel { UserName = "ali" };
            // The partial user name "ali" matches alice's row alone.
            Assert.Equal(logs[0].ID.ToString(), Ids(Member("MemberUserLogList", c => c.MemberUserLogList(1, model), Form())));

            var r = Member("MemberUserLogDelete", c => c.MemberUserLogDelete(1), Form("id", logs[0].ID.ToString()));
            Assert.True(r.success, r.showMessage);
            Assert.Equal(1, MySystemDataServiceBase<MemberUserLog>.GetCount());
            Assert.Equal(1, Logs());
        }

        [Fact]
        public void UserCentreSettings()
        {
            // Saving twice leaves one settings row with the second LoginUrl, 38, so the second
            // save updates the row instead of adding one. Each save writes its own log entry.
            var r = Member("UserConfig", c => c.UserConfig(1), Form("RegisterUrl", "29", "LoginUrl", "30"));
            Assert.True(r.success, r.showMessage);
            r = Member("UserConfig", c => c.UserConfig(1), Form("RegisterUrl", "29", "LoginUrl", "38"));
            Assert.True(r.success, r.showMessage);
            var rows = MySystemDataServiceBase<UserConfig>.GetAllList();
            Assert.Single(rows);
            Assert.Equal(38, rows[0].LoginUrl);
            Assert.Equal(29, rows[0].RegisterUrl);
            Assert.Equal(2, Logs());
        }

        [Fact]
        public void UploadedFiles()
        {
            string url = "/upload/image/admintest/a.png";
            // The file is written where the delete is expected to remove it: the URL resolved
            // against the application base directory.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, url.TrimStart('/'));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Only the file's existence is checked later, so a few bytes are enough.
            File.WriteAllBytes(path, new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' });
            // Only a is marked IsCache with type 评论图片; b differs in both, so the filter below must
            // return a alone.
            long a = UserFilesServices.Insert(new UserFiles { UserID = 1, UserName = "alice", UploadMode = "local", FilePath = url, IsCache = true, UserFilesType = Enum.UserFilesType.评论图片 });
            long b = UserFilesServices.Insert(new UserFiles { UserID = 2, UserName = "bob", UploadMode = "local", FilePath = "/upload/image/admintest/b.png", UserFilesType = Enum.UserFilesType.头像 });

            var model = new Member_ApiManagerController.GetUserFilesListModel { IsCache = true, UserFilesType = Enum.UserFilesType.评论图片 };
            Assert.Equal(a.ToString(), Ids(Member("UserFilesList", c => c.UserFilesList(1, model), Form())));

            var r = Member("UserFilesDelete", c => c.UserFilesDelete(1), Form("id", a.ToString()));
            Assert.True(r.success, r.showMessage);
            Assert.Null(UserFilesServices.GetModelbyId(a));
            // Deleting the record also removes its file from disk, while b's record is left in
            // place.
            Assert.False(File.Exists(path));
            Assert.NotNull(UserFilesServices.GetModelbyId(b));
            Assert.Equal(1, Logs());
        }

        [Fact]
        public void LoginDevices()
        {
            long a = UserLoginDeviceServices.Insert(new UserLoginDevice { UserID = 1, AccessToken = "A", DeviceType = deviceType.Web }, false);
            long b = UserLoginDeviceServices.Insert(new UserLoginDevice { UserID = 2, AccessToken = "B", DeviceType = deviceType.Android }, false);

            // Filtering by user 2 finds b, and filtering by the Web device type finds a.
            var model = new Member_ApiManagerController.GetUserLoginDeviceListModel { UserID = 2 };
            Assert.Equal(b.ToString(), Ids(Member("UserLoginDeviceList", c => c.UserLoginDeviceList(1, model), Form())));
            model = new Member_ApiManagerController.GetUserLoginDeviceListModel { DeviceType = deviceType.Web };
            Assert.Equal(a.ToString(), Ids(Member("UserLoginDeviceList", c => c.UserLoginDeviceList(1, model), Form())));

            var r = Member("UserLoginDeviceDelete", c => c.UserLoginDeviceDelete(1), Form("id", b.ToString()));
            Assert.True(r.success, r.showMessage);
            Assert.Equal(1, MySystemDataServiceBase<UserLoginDevice>.GetCount());
            // Only the delete writes a log; the devices were inserted through the service.
            Assert.Equal(1, Logs());
        }

        [Fact]
        public void NoticesToChosenOrEveryMember()
        {
            // Three members are created; their ids serve as notice targets.
            long a = AddMember("alice"), b = AddMember("bob"), c3 = AddMember("carol");
            // NoticeName x is submitted, but every stored notice carries the admin's name, as the
            // assertion below shows.
            var r = Member("UserNoticeAdd", c => c.UserNoticeAdd(1), Form("NoticeUserId", a + "," + c3, "Title", "Two", "Message", "Hi two", "NoticeName", "x"));
            Assert.True(r.success, r.showMessage);
            // Ordered by UserID, so two[0] is alice's notice and two[1] is carol's.
            var two = MySystemDataServiceBase<UserNotice>.GetAllList(0, n => n.Title == "Two", n => n.UserID);
            Assert.Equal(new[] { a, c3 }, two.Select(n => n.UserID));
            Assert.All(two, n => Assert.Equal("管理员", n.NoticeName));

            // An empty target list sends the notice to every member: alice, bob and carol.
            r = Member("UserNoticeAdd", c => c.UserNoticeAdd(1), Form("NoticeUserId", "", "Title", "All", "Message", "Hi all"));
            Assert.True(r.success, r.showMessage);
            Assert.Equal(new[] { a, b, c3 }, MySystemDataServiceBase<UserNotice>.GetAllList(0, n => n.Title == "All", n => n.UserID).Select(n => n.UserID));

            // A target with no member behind it, 999, makes the whole add fail with 请选择通知目标.
            r = Member("UserNoticeAdd", c => c.UserNoticeAdd(1), Form("NoticeUserId", a + ",999", "Title", "Bad", "Message", "x"));
            Assert.Equal("请选择通知目标", r.showMessage);

            var model = new Member_ApiManagerController.GetUserNoticeListModel { Title = "Tw", UserID = c3 };
            string id = Ids(Member("UserNoticeList", c => c.UserNoticeList(1, model), Form()));
            // Title "Tw" plus carol's id selects two[1].
            Assert.Equal(two[1].ID.ToString(), id);

            r = Member("UserNoticeDelete", c => c.UserNoticeDelete(1), Form("id", id));
            Assert.True(r.success, r.showMessage);
            // Five notices (two plus three) minus the deleted one leaves four, which also shows
            // that the refused Bad notice stored nothing.
            Assert.Equal(4, MySystemDataServiceBase<UserNotice>.GetCount());
            // Four log entries: three adds, including the refused one, plus the delete.
            Assert.Equal(4, Logs());
        }

        [Fact]
        public void UserPicker()
        {
            long a = AddMember("alice"), b = AddMember("bob"), c3 = AddMember("carol");
            // Asks for the first page with no search text and no chosen users; the last argument,
            // 2, comes back as pageSize.
            Func<UserNoticeSelectAjaxController, ResultModel> search = c => c.GetChosenSelectAjaxList(1, "", null, 1, 2);
            var r = Api("GetChosenSelectAjaxList", search, null, TestHelper.NewSession());
            // A session without an admin is refused with 401 by the filter.
            Assert.Equal(401, r.code);

            // Holding only the MemberUsersList menu is enough to use the picker.
            r = Api("GetChosenSelectAjaxList", search, null, Admin("MemberUsersList"));
            var page = (ChosenSelectAjaxResultModel)r.content;
            Assert.Equal(3, page.total);
            Assert.Equal(2, page.pageSize);
            // The total counts all three members, and page one holds carol then bob, so results
            // run from the newest id down.
            Assert.Equal(new[] { c3.ToString(), b.ToString() }, page.data.Select(d => d.value));

            // Searching "ali" with alice already in the chosen list returns her alone, marked
            // selected.
            r = Api("GetChosenSelectAjaxList", (UserNoticeSelectAjaxController c) => c.GetChosenSelectAjaxList(1, "ali", new List<ChosenSelectAjaxModel> { new ChosenSelectAjaxModel { value = a.ToString() } }), null, Admin());
            page = (ChosenSelectAjaxResultModel)r.content;
            Assert.Equal(a.ToString(), page.data.Single().value);
            Assert.True(page.data.Single().selected);
        }

        [Fact]
        public void MemberFormFields()
        {
            Func<MemberUsersAccount_ApiManagerController, ResultModel> add = c => c.MemberUsersAccountAdd(1);
            var form = Form("ModelType", "修改密码", "Title", "新密码", "Name", "UserPass", "DoNetControl", "PasswordInput", "Pid", "1", "IsDisplay", "True",
                "IsRequired", "True", "FormValidType", "Must", "MinLength", "8", "MaxLength", "18", "LengthError", "新密码请输入8-18个字符", "ValidList", "无验证");
            // No session is given, so the full default admin makes the call.
            var r = Api("MemberUsersAccountAdd", add, form);
            Assert.True(r.success, r.showMessage);
            // A successful add answers with a query string naming the form type.
            Assert.Equal("?lid=修改密码", r.content);
            long id = MemberUsersAccountManager.GetModelbyName(MemberUsersAccountType.修改密码, "UserPass").ID;
            // The new rule applies at once: the three-character password Ab1 is below MinLength 8
            // and fails with the field's own length message.
            Assert.Equal("新密码请输入8-18个字符", MemberUsersAccountManager.GetUseFormValidator(MemberUsersAccountType.修改密码, false, "1").Check(new MemberUsers { UserPass = "Ab1" }, false).showMessage);

            // Copy adds a second row, found as the only row whose ID differs from the original.
            r = Api("MemberUsersAccountCopy", (MemberUsersAccount_ApiManagerController c) => c.MemberUsersAccountCopy(1), Form("id", id.ToString()));
            Assert.True(r.success, r.showMessage);
            long copy = MySystemDataServiceBase<MemberUsersAccount>.GetAllList(0, m => m.ID != id, m => m.ID).Single().ID;

            // The copy is edited to type 注册, which moves it to the registration form; the list
            // filtered on 注册 then returns only the copy.
            form["id"] = copy.ToString();
            form["ModelType"] = "注册";
            form["Title"] = "注册密码";
            r = Api("MemberUsersAccountEdit", (MemberUsersAccount_ApiManagerController c) => c.MemberUsersAccountEdit(1), form);
            Assert.True(r.success, r.showMessage);
            Assert.Equal(MemberUsersAccountType.注册, MemberUsersAccountManager.GetModelbyId(copy).ModelType);

            var model = new MemberUsersAccount_ApiManagerController.GetMemberUsersAccountModel { ModelType = MemberUsersAccountType.注册 };
            Assert.Equal(copy.ToString(), Ids(Api("MemberUsersAccountList", (MemberUsersAccount_ApiManagerController c) => c.MemberUsersAccountList(1, model), Form())));

            r = Api("MemberUsersAccountDelete", (MemberUsersAccount_ApiManagerController c) => c.MemberUsersAccountDelete(1), Form("id", id.ToString()));
            Assert.True(r.success, r.showMessage);
            Assert.Null(MemberUsersAccountManager.GetModelbyId(id));
            // After the original is deleted, the same short password passes, so the 修改密码 form no
            // longer carries the rule.
            Assert.True(MemberUsersAccountManager.GetUseFormValidator(MemberUsersAccountType.修改密码, false, "1").Check(new MemberUsers { UserPass = "Ab1" }, false).success);
            // Four log entries: add, copy, edit and delete.
            Assert.Equal(4, Logs());
        }
    }
}
