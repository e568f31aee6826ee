/*
 * Drives the member API controller Member_WebController action by action, combining filters,
 * session, picture codes and data services the way the running site does. Each test starts from
 * emptied member tables. Request builds an HttpContext with a session, a form and a client IP,
 * SignIn logs a member into that session, and Validate runs the action's ApiMemberUserValidate
 * filter on a signed form before the test calls the action directly. Verification codes are read
 * back from the validation tables or from the written SMS files. Results are checked through the
 * codes and content the controller returns and through the rows left in the database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Hosting;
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
    /// 会员接口（Member_WebController）：每个任务按程序的组合方式走一遍
    /// </summary>
    [Collection("db")]
    public class MemberJobTests
    {
        /// <summary>
        /// Defaults used by NewMember and the sign-in helpers; tests log in by this email or by
        /// this mobile, with this password.
        /// </summary>
        internal const string Email = "m@example.com", Mobile = "13800138000", Pass = "Secret_1";

        /// <summary>
        /// 手工构造的请求在 Mono 下按请求路径找 Web 配置而失败：缓存设置先在请求外读一次，
        /// ConfigurationManager（SmtpClient 用）改为读测试程序集的 .config（投递目录等见 App.config）
        /// </summary>
        static MemberJobTests()
        {
            TestHelper.InitDatabase();
            System.Web.HttpContext.Current = null;
            // Touching HttpRuntime.Cache here, outside any request, makes its settings load before
            // any hand-built request exists.
            HttpRuntime.Cache.Insert("MemberJobTests", 1);
            // Swaps ConfigurationManager's configuration system through its non-public API for a
            // client configuration system, so later reads come from the test assembly's config
            // file.
            var manager = typeof(System.Configuration.ConfigurationManager);
            var client = Activator.CreateInstance(manager.Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true);
            manager.GetMethod("ChangeConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { client });
        }

        public MemberJobTests()
        {
            // xUnit builds a new instance for each test, so every test starts with these tables
            // empty.
            TestHelper.Clear("memberusers", "userlogindevice", "memberuserlog", "useremailvalidate", "usermobilevalidate", "userfiles", "memberusersaccount");
            // Also drops the cached account field settings, which EditProfileChangesOnlyFormFields
            // changes by inserting a field.
            MemberUsersAccountManager.RemoveCache(null);
        }

        /// <summary>
        /// TestHelper.Request 的请求加上客户端 IP 127.0.0.1（各表的 IP 列不可为空）
        /// </summary>
        internal static System.Web.HttpContext Request(string path, HttpSessionStateContainer session, Dictionary<string, string> form = null, string query = "")
        {
            var context = TestHelper.Request(path, form, query, session);
            // Reading RawUrl and Form now makes the request evaluate them from the context
            // TestHelper built. The worker request is replaced afterwards, and only the client
            // address should come from the new one.
            context.Request.RawUrl.ToString();
            context.Request.Form.ToString();
            typeof(HttpRequest).GetField("worker_request", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(context.Request,
                new SimpleWorkerRequest("/", AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('/'), query, new StringWriter()));
            return context;
        }

        /// <summary>
        /// 写入一个会员（密码 Pass，手机 86 Mobile）
        /// </summary>
        internal static MemberUsers NewMember(string email = Email)
        {
            // The password is stored as EncodingUserPass output, the same form the assertions
            // compare against after a password change.
            var m = new MemberUsers { Email = email, CountryCode = "86", Mobile = Mobile, UserPass = MemberUsersManager.EncodingUserPass(Pass) };
            // The new ID is written back so that tests can reload the row.
            m.ID = MemberUsersServices.Insert(m);
            return m;
        }

        /// <summary>
        /// 会话，可带图形验证码（表单名 + "code"）
        /// </summary>
        internal static HttpSessionStateContainer Session(string form = null, string code = "AB12")
        {
            var session = TestHelper.NewSession();
            if (form != null)
            {
                ((IHttpSessionState)session)[form + "code"] = code;
            }
            return session;
        }

        /// <summary>
        /// 在该会话中登录（测试中只写 Session，见 App.config）
        /// </summary>
        internal static HttpSessionStateContainer SignIn(HttpSessionStateContainer session)
        {
            Request("/api/web/usersign", session);
            // Calls the manager directly, so no picture code is needed in the session.
            Assert.True(MemberUsersManager.Login(new Client_LoginMemberUsersDevice { Email = Email, UserPass = Pass }).success);
            return session;
        }

        static string Md5(string s)
        {
            using (var md5 = MD5.Create())
            {
                // Produces the lower-case hex of the MD5 of the string's UTF-8 bytes.
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// 按 README 的说明签名：post_time 与 post_sign 加入表单
        /// </summary>
        internal static Dictionary<string, string> Sign(string path, Dictionary<string, string> form, long offsetMs = 0)
        {
            // offsetMs shifts the signing time away from the current time.
            long t = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + offsetMs;
            form["post_time"] = t.ToString();
            // Takes every field except post_sign, including post_time, sorts them by ordinal key
            // and joins them as key=value pairs; a form {b:2, a:1} signed at t gives
            // "a=1&b=2&post_time=t".
            string query = string.Join("&", form.Keys.Where(k => k != "post_sign").OrderBy(k => k, StringComparer.Ordinal).Select(k => k + "=" + form[k]));
            // The same instant expressed as local time, with milliseconds after a colon.
            string time = DateTimeOffset.FromUnixTimeMilliseconds(t).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss:fff");
            // Hashes the query, appends "&", the time and the lower-cased path plus a fixed key,
            // then hashes again. post_sign is written last so that the signature covers post_time.
            form["post_sign"] = Md5(Md5(query) + "&" + time + path.ToLower() + "YOUR_SIGN_SECRET");
            return form;
        }

        /// <summary>
        /// 签名的 POST 请求，运行动作上的 ApiMemberUserValidate；通过为 null，拒绝为其结果
        /// </summary>
        internal static ResultModel Validate(string action, string path, HttpSessionStateContainer session, Dictionary<string, string> form = null)
        {
            // Request installs the signed form and the session as the current context, which the
            // filter reads.
            Request(path, session, Sign(path, form ?? new Dictionary<string, string>()));
            var request = new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1" + path);
            // Web API needs a configuration on the message before it can create a response from
            // it.
            request.SetConfiguration(new HttpConfiguration());
            var context = new HttpActionContext { ControllerContext = new HttpControllerContext { Request = request } };
            // Runs only the filter attribute declared on the named action, not the action itself.
            typeof(Member_WebController).GetMethod(action).GetCustomAttribute<ApiMemberUserValidateAttribute>().OnActionExecuting(context);
            // No response means the filter let the call through; otherwise the ResultModel inside
            // the ObjectContent is returned.
            return (context.Response?.Content as ObjectContent)?.Value as ResultModel;
        }

        internal static object Prop(object o, string name)
        {
            // Reads properties such as url from the anonymous objects returned as content.
            return o.GetType().GetProperty(name).GetValue(o);
        }

        static long Count<T>() where T : class, IModels
        {
            return MySystemDataServiceBase<T>.GetCount();
        }

        static string EmailCode(UserValidateType type, string email)
        {
            // Returns the VerifyCode of the last row the query returns for that validation type
            // and address.
            return MySystemDataServiceBase<UserEmailValidate>.GetAllList(0, m => m.SendType == type && m.Email == email).Last().VerifyCode;
        }

        static void AddFile(string name, byte[] data)
        {
            // HttpPostedFile has no public constructor. The arguments are the name, the content
            // type, the stream, offset 0 and the length.
            var file = (HttpPostedFile)Activator.CreateInstance(typeof(HttpPostedFile), BindingFlags.NonPublic | BindingFlags.Instance, null,
                new object[] { name, "application/octet-stream", new MemoryStream(data), 0L, (long)data.Length }, null);
            var files = System.Web.HttpContext.Current.Request.Files;
            // Adds the file under "FileData" to the current request's file collection through the
            // collection's non-public AddFile. The request must therefore already exist, which is
            // why Validate runs first.
            files.GetType().GetMethod("AddFile", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(files, new object[] { "FileData", file });
        }

        [Fact]
        public void SignInWritesDeviceLogAndSession()
        {
            var m = NewMember();
            var session = Session("userlogin");
            Request("/api/web/usersign", session);
            // The lower-case picture code is accepted against the stored "AB12", so only the wrong
            // password fails, giving 602.
            var r = new Member_WebController().UserSign(new Client_LoginMemberUsersDevice { Email = Email, UserPass = "Wrong_1", yzCode = "ab12" });
            Assert.Equal(602, r.code);
            // The stored picture code is removed even though the sign-in failed, and the failed
            // attempt raises ErrLoginCount to 1.
            Assert.Null(SessionHelper.Get("userlogincode"));
            Assert.Equal(1, MemberUsersServices.GetModelbyId(m.ID).ErrLoginCount);

            SessionHelper.Set("userlogincode", "CD34");
            // The mobile number is accepted in the Email field.
            r = new Member_WebController().UserSign(new Client_LoginMemberUsersDevice { Email = Mobile, UserPass = Pass, yzCode = "CD34" });
            Assert.True(r.success, r.showMessage);
            Assert.Equal("/member/account", Prop(r.content, "url"));
            // A successful sign-in writes one device row, one login log entry and the authorize
            // session. It also clears the picture code and resets ErrLoginCount.
            Assert.Equal(1, Count<UserLoginDevice>());
            Assert.Equal(1, MySystemDataServiceBase<MemberUserLog>.GetCount(l => l.UserID == m.ID && l.MemberUsersLogType == MemberUsersLogType.登录));
            Assert.NotNull(AuthorizeIHelper.GetAuthorizeSession("UserLoginDevice"));
            Assert.Null(SessionHelper.Get("userlogincode"));
            Assert.Equal(0, MemberUsersServices.GetModelbyId(m.ID).ErrLoginCount);
        }

        [Fact]
        public void SignOut()
        {
            NewMember();
            var session = SignIn(Session());
            // The session is signed in, so the filter passes.
            Assert.Null(Validate("LoginOut", "/api/web/loginout", session));
            var r = new Member_WebController().LoginOut();
            Assert.Equal(3002, r.code);
            Assert.Equal("/member/login", Prop(r.content, "url"));
            Assert.Equal(0, Count<UserLoginDevice>());
            // After logging out, the filter refuses the same session with 2004700.
            Assert.Equal(2004700, Validate("LoginOut", "/api/web/loginout", session).code);
        }

        [Fact]
        public void UploadReviewPicture()
        {
            var m = NewMember();
            var session = SignIn(Session());
            // Validate is repeated before each upload because it builds a fresh request, and the
            // file is attached to that request afterwards.
            Assert.Null(Validate("UploadRateImg", "/api/web/uploadrateimg", session));
            AddFile("a.txt", Encoding.UTF8.GetBytes("not an image"));
            // Content that is not an image is refused with 1003.
            Assert.Equal(1003, new Member_WebController().UploadRateImg().code);

            Assert.Null(Validate("UploadRateImg", "/api/web/uploadrateimg", session));
            AddFile("a.png", new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0 });
            var r = new Member_WebController().UploadRateImg();
            Assert.True(r.success, r.showMessage);
            // There is exactly one file row, so the rejected upload stored nothing.
            var file = MySystemDataServiceBase<UserFiles>.GetAllList().Single();
            Assert.Equal(m.ID, file.UserID);
            Assert.Equal(Lanravia.Enum.UserFilesType.评论图片, file.UserFilesType);
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file.FilePath.TrimStart('/'))));

            // 每天的数量为 0 时不限
            var config = UploadConfigManager.GetConfigByCache();
            config.UserEvaluateImageDayLimit = 0;
            try
            {
                Assert.Null(Validate("UploadRateImg", "/api/web/uploadrateimg", session));
                AddFile("b.png", new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0 });
                r = new Member_WebController().UploadRateImg();
                Assert.True(r.success, r.showMessage);
            }
            finally
            {
                config.UserEvaluateImageDayLimit = 30;
            }
        }

        [Fact]
        public void ChangePassword()
        {
            var m = NewMember();
            var session = SignIn(Session());
            Assert.Null(Validate("EditPass", "/api/web/editpass", session));
            var r = new Member_WebController().EditPass(new MemberUsers { OldPass = Pass, UserPass = "New_pass2", EqPass = "New_pass2" });
            Assert.Equal(1011, r.code);
            // The new password is stored encoded, and every login device row is removed.
            Assert.Equal(MemberUsersManager.EncodingUserPass("New_pass2"), MemberUsersServices.GetModelbyId(m.ID).UserPass);
            Assert.Equal(0, Count<UserLoginDevice>());
        }

        [Fact]
        public void EditProfileChangesOnlyFormFields()
        {
            var m = NewMember();
            var session = SignIn(Session("usereditinfo"));
            // Configures NickName as the only editable field for this account form type; the
            // constructor cleared the cache, so this configuration takes effect.
            var field = new MemberUsersAccount { ModelType = MemberUsersAccountType.修改资料, Title = "昵称", Name = "NickName", Pid = 1, IsDisplay = true };
            Assert.True(MemberUsersAccountManager.Insert(field, 1).success);
            Assert.Null(Validate("EditInfo", "/api/web/editinfo", session));
            var r = new Member_WebController().EditInfo(new MemberUsers { NickName = "Ally", FirstName = "Other", yzCode = "ab12" });
            Assert.Equal(1011, r.code);
            Assert.Null(r.content);
            var saved = MemberUsersServices.GetModelbyId(m.ID);
            Assert.Equal("Ally", saved.NickName);
            // FirstName was sent, but it is not a configured field, so the saved value is an empty
            // string rather than the value sent.
            Assert.Equal("", saved.FirstName);
        }

        [Fact]
        public void ChangeEmail()
        {
            var m = NewMember();
            var session = SignIn(Session("usereditemail"));
            var c = new Member_WebController();
            Assert.Null(Validate("SendEmailEdit", "/api/web/sendemailedit", session));
            // Step 1 mails a code to the current address and step 2 mails a code to the new one;
            // EmailEdit needs both codes.
            Assert.Equal(9003, c.SendEmailEdit(new MemberUsers { Email = Email, yzCode = "AB12" }).code);
            Assert.Null(Validate("SendNewEmailEdit", "/api/web/sendnewemailedit", session));
            Assert.Equal(9105, c.SendNewEmailEdit(new MemberUsers { Email = Email, newEmail = "n@example.com", yzCode = "AB12" }).code);

            Assert.Null(Validate("EmailEdit", "/api/web/useremailedit", session));
            var r = c.EmailEdit(new MemberUsers
            {
                Email = Email, verifyCode = EmailCode(UserValidateType.修改邮箱Step1, Email), yzCode = "AB12",
                newEmail = "n@example.com", newVerifyCode = EmailCode(UserValidateType.修改邮箱Step2, "n@example.com")
            });
            Assert.Equal(1011, r.code);
            Assert.Equal("n@example.com", MemberUsersServices.GetModelbyId(m.ID).Email);
        }

        [Fact]
        public void RegisterThenSignedIn()
        {
            var session = Session("userreg");
            Request("/api/web/sendemailreg", session);
            var c = new Member_WebController();
            var r = c.SendEmailReg(new MemberUsers { Email = "new@example.com", yzCode = "ab12" });
            Assert.Equal(5003, r.code);
            // The content equals SmsHelper.SpaceTime multiplied by 60.
            Assert.Equal(SmsHelper.SpaceTime * 60, (int)r.content);

            r = c.UserRegister(new MemberUsers { Email = "new@example.com", UserPass = Pass, EqPass = Pass, yzCode = "ab12", verifyCode = EmailCode(UserValidateType.注册, "new@example.com") });
            Assert.Equal(1011, r.code);
            var m = MemberUsersManager.GetModelbyEmail("new@example.com");
            Assert.Equal(MemberUsersManager.EncodingUserPass(Pass), m.UserPass);
            // Registration also signs the new member in, leaving one device row and the authorize
            // session.
            Assert.Equal(1, MySystemDataServiceBase<UserLoginDevice>.GetCount(d => d.UserID == m.ID));
            Assert.NotNull(AuthorizeIHelper.GetAuthorizeSession("UserLoginDevice"));
        }

        [Fact]
        public void ResetPasswordBySms()
        {
            var m = NewMember();
            var session = Session("userforget");
            Request("/api/web/sendmobileforget", session);
            var c = new Member_WebController();
            Assert.Equal(1006, c.SendMobileForget(new MemberUsers { CountryCode = "86", Mobile = Mobile, yzCode = "AB12" }).code);
            // The code read from the validation table must appear in the newest SMS file for this
            // number, taken as the largest file name.
            string code = UserMobileValidateManager.GetModelbyId(UserValidateType.忘记密码, "86", Mobile).VerifyCode;
            Assert.Contains("Code: " + code, File.ReadAllText(Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "sms"), Mobile + "_*").Max()));

            var r = c.MobileForgetPass(new MemberUsers { CountryCode = "86", Mobile = Mobile, verifyCode = code, UserPass = "Sms_pass3", yzCode = "AB12" });
            Assert.Equal(1011, r.code);
            Assert.Equal(MemberUsersManager.EncodingUserPass("Sms_pass3"), MemberUsersServices.GetModelbyId(m.ID).UserPass);
        }

        [Fact]
        public void ResetPasswordByEmail()
        {
            var m = NewMember();
            var session = Session("userforget");
            Request("/api/web/sendemailforget", session);
            var c = new Member_WebController();
            Assert.Equal(7004, c.SendEmailForget(new MemberUsers { Email = Email, yzCode = "AB12" }).code);
            var r = c.EmailForgetPass(new MemberUsers { Email = Email, verifyCode = EmailCode(UserValidateType.忘记密码, Email), UserPass = "Mail_pass4", yzCode = "AB12" });
            Assert.Equal(1011, r.code);
            Assert.Equal(MemberUsersManager.EncodingUserPass("Mail_pass4"), MemberUsersServices.GetModelbyId(m.ID).UserPass);
        }

        [Fact]
        public void PictureCodeKeptInSession()
        {
            var session = Session();
            var context = Request("/yzcode.ashx", session, null, "name=userreg");
            new YzCodeHandler().ProcessRequest(context);
            Assert.Equal("image/png", context.Response.ContentType);
            // The handler stores four characters from 2–9 and A–Z under the form name plus "code".
            Assert.Matches("^[2-9A-Z]{4}$", (string)SessionHelper.Get("userregcode"));

            context = Request("/yzcode.ashx", session, null, "name=other");
            new YzCodeHandler().ProcessRequest(context);
            // A name that is not one of the known forms gets a 404.
            Assert.Equal(404, context.Response.StatusCode);
        }

        [Fact]
        public void MemberPageGetsSignedInMember()
        {
            var m = NewMember();
            foreach (bool signedIn in new[] { true, false })
            {
                var session = signedIn ? SignIn(Session()) : Session();
                var context = Request("/member/account", session);
                var filter = new System.Web.Mvc.ActionExecutingContext { HttpContext = new HttpContextWrapper(context) };
                // The page filter sets no Result in either case. It only loads the principal,
                // which holds the member when signed in and no user otherwise.
                new PageMemberUserValidateAttribute().OnActionExecuting(filter);
                Assert.Null(filter.Result);
                var user = AuthorizeIHelper.GetPrincipal<UserLoginDevice>().UserModel;
                Assert.Equal(signedIn ? m.ID : (long?)null, user?.UserID);
            }
        }

        /// <summary>
        /// 每个表单：图形验证码为空、会话中没有、输入错误，各返回代码自己的提示
        /// </summary>
        [Fact]
        public void FormsAnswerPictureCodeMistakes()
        {
            NewMember();
            var c = new Member_WebController();
            // Each entry pairs a form name, whose session key holds the picture code, with a call
            // to one controller action that checks that code.
            var forms = new (string name, Func<string, ResultModel> run)[]
            {
                ("userlogin", y => c.UserSign(new Client_LoginMemberUsersDevice { Email = Email, UserPass = Pass, yzCode = y })),
                ("usereditinfo", y => c.EditInfo(new MemberUsers { yzCode = y })),
                ("usereditemail", y => c.SendEmailEdit(new MemberUsers { Email = Email, yzCode = y })),
                ("usereditemail", y => c.SendNewEmailEdit(new MemberUsers { newEmail = "n@example.com", yzCode = y })),
                ("usereditemail", y => c.EmailEdit(new MemberUsers { Email = Email, yzCode = y })),
                ("userreg", y => c.SendEmailReg(new MemberUsers { Email = "x@example.com", yzCode = y })),
                ("userreg", y => c.UserRegister(new MemberUsers { Email = "x@example.com", yzCode = y })),
                ("userforget", y => c.SendMobileForget(new MemberUsers { CountryCode = "86", Mobile = Mobile, yzCode = y })),
                ("userforget", y => c.MobileForgetPass(new MemberUsers { CountryCode = "86", Mobile = Mobile, yzCode = y })),
                ("userforget", y => c.SendEmailForget(new MemberUsers { Email = Email, yzCode = y })),
                ("userforget", y => c.EmailForgetPass(new MemberUsers { Email = Email, yzCode = y })),
            };
            foreach (var form in forms)
            {
                // Uses a session that holds "AB12" under this form's key.
                Request("/api/web/x", Session(form.name));
                // An empty code returns 1000 with a message starting "请输入".
                var r = form.run("");
                Assert.Equal(1000, r.code);
                Assert.StartsWith("请输入", r.showMessage);
                // A wrong code returns 1002.
                r = form.run("ZZZZ");
                Assert.Equal(1002, r.code);
                Assert.EndsWith("验证码输入错误！", r.showMessage);
                // A session with no stored code returns 1001 even for the correct value.
                Request("/api/web/x", Session());
                Assert.Equal(1001, form.run("AB12").code);
            }
            // No attempt got past the picture check, so none of them wrote a device or validation
            // row.
            Assert.Equal(0, Count<UserLoginDevice>() + Count<UserEmailValidate>() + Count<UserMobileValidate>());
        }

        /// <summary>
        /// 表单的其他检查：邮箱与手机为空或格式错误、验证码错误
        /// </summary>
        [Fact]
        public void FormsAnswerFieldMistakes()
        {
            NewMember();
            var c = new Member_WebController();
            // One session serves all the forget-password calls. None of them returns 1001, so the
            // picture code stays in the session after these failures.
            Request("/api/web/x", Session("userforget"));
            Assert.Equal(1003, c.SendEmailForget(new MemberUsers { yzCode = "AB12" }).code);
            Assert.Equal(1004, c.SendEmailForget(new MemberUsers { Email = "bad@", yzCode = "AB12" }).code);
            Assert.Equal(1003, c.SendMobileForget(new MemberUsers { CountryCode = "86", yzCode = "AB12" }).code);
            // The mobile sent with country code "1" is refused with 1004.
            Assert.Equal(1004, c.MobileForgetPass(new MemberUsers { CountryCode = "1", Mobile = Mobile, yzCode = "AB12" }).code);
            // A wrong SMS code returns 2002 and a wrong email code returns 8002; no code was sent
            // for either.
            Assert.Equal(2002, c.MobileForgetPass(new MemberUsers { CountryCode = "86", Mobile = Mobile, verifyCode = "1234", yzCode = "AB12" }).code);
            Assert.Equal(8002, c.EmailForgetPass(new MemberUsers { Email = Email, verifyCode = "1234", yzCode = "AB12" }).code);

            Request("/api/web/x", Session("userlogin"));
            // An empty login returns 2000.
            Assert.Equal(2000, c.UserSign(new Client_LoginMemberUsersDevice { yzCode = "AB12" }).code);
            Request("/api/web/x", Session("userreg"));
            // A wrong registration code returns 6002 and a malformed email returns 5001.
            Assert.Equal(6002, c.UserRegister(new MemberUsers { Email = "x@example.com", verifyCode = "1234", yzCode = "AB12" }).code);
            Assert.Equal(5001, c.SendEmailReg(new MemberUsers { Email = "bad", yzCode = "AB12" }).code);
        }
    }
}
