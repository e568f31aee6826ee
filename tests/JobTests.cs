using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Web.Hosting;
using Lanravia.BLL;
using Lanravia.DAL;
using Lanravia.Models;
using Xunit;

namespace Lanravia.Member.Tests
{
    /// <summary>
    /// 定时任务与没有接口入口的公开调用（任务 21–26）
    /// </summary>
    [Collection("db")]
    public class JobTests
    {
        /// <summary>
        /// Used as the upload and avatar content and compared back byte for byte; the tests only
        /// need these bytes to round-trip unchanged.
        /// </summary>
        static readonly byte[] Png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 0 };

        static string MapPath(string url)
        {
            // Maps a site-relative URL onto the base directory by dropping its leading slashes;
            // "/upload/x.png" becomes upload/x.png under BaseDirectory.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, url.TrimStart('/'));
        }

        /// <summary>
        /// 定时任务没有请求
        /// </summary>
        static void NoRequest()
        {
            TestHelper.InitDatabase();
            // Also clears any context left behind by an earlier test, so the code under test sees
            // no request at all.
            System.Web.HttpContext.Current = null;
        }

        /// <summary>
        /// 带客户端 IP 的请求（调用方都在请求中）；短信设置在请求之外先读一次
        /// </summary>
        static void Request()
        {
            NoRequest();
            // Triggers SmsHelper's static constructor now, while HttpContext.Current is still
            // null, so its settings are not first read inside the hand-built request.
            RuntimeHelpers.RunClassConstructor(typeof(SmsHelper).TypeHandle);
            System.Web.HttpContext.Current = new System.Web.HttpContext(
                new SimpleWorkerRequest("/", AppDomain.CurrentDomain.BaseDirectory, "api/web/x", "", new StringWriter()));
        }

        static long AddFile(string name, double minutesAgo, bool isCache = true)
        {
            // All test files share one folder under the image upload path, so MapPath and the
            // stored FilePath resolve to the same file.
            string url = "/upload/image/jobtest/" + name;
            Directory.CreateDirectory(Path.GetDirectoryName(MapPath(url)));
            File.WriteAllBytes(MapPath(url), Png);
            // AddTime is shifted back by minutesAgo, and isCache decides whether the clean-up task
            // may touch the row at all.
            return UserFilesServices.Insert(new UserFiles { UserID = 1, UploadMode = "local", FilePath = url, IsCache = isCache, AddTime = DateTime.Now.AddMinutes(-minutesAgo) });
        }

        static bool FileKept(long id)
        {
            var m = UserFilesServices.GetModelbyId(id);
            // A file counts as kept only when both its database row and its file on disk still
            // exist.
            return m != null && File.Exists(MapPath(m.FilePath));
        }

        /// <summary>
        /// 21：按任务参数 {"exeTime":-60}，一小时前的缓存上传连记录带文件删除，较新的与非缓存的保留
        /// </summary>
        [Fact]
        public void ClearUserFilesTaskRemovesOldCachedUploads()
        {
            NoRequest();
            TestHelper.Clear("userfiles");
            // With exeTime -60 the cut-off is one hour ago. The old file (120 minutes, cached)
            // goes, the fresh one (10 minutes) is too new, and the kept one is old but not cached.
            long old = AddFile("old.png", 120), fresh = AddFile("fresh.png", 10), kept = AddFile("kept.png", 120, false);
            // The path is captured before the run because the row it comes from is deleted by the
            // run.
            string path = MapPath(UserFilesServices.GetModelbyId(old).FilePath);

            var res = new ClearUserFilesTask().Execute("{\"exeTime\":-60}");

            // The message in Value becomes the assertion's failure text.
            Assert.True(res.Key, res.Value);
            Assert.Null(UserFilesServices.GetModelbyId(old));
            Assert.False(File.Exists(path));
            Assert.True(FileKept(fresh));
            Assert.True(FileKept(kept));
        }

        /// <summary>
        /// 没有参数或参数不能解析时截止时间为一天前
        /// </summary>
        [Fact]
        public void ClearUserFilesTaskFallsBackToOneDay()
        {
            NoRequest();
            TestHelper.Clear("userfiles");
            // At two hours old this file is past a one-hour cut-off but newer than the one-day
            // fallback, so it must survive both runs.
            long hours = AddFile("hours.png", 120);
            foreach (string json in new[] { null, "not json" })
            {
                // Added again on each pass and two days old (2 × 1440 minutes), so each parameter
                // value has a stale file to remove.
                long days = AddFile("days.png", 2 * 1440);
                Assert.True(new ClearUserFilesTask().Execute(json).Key);
                Assert.Null(UserFilesServices.GetModelbyId(days));
                Assert.True(FileKept(hours));
            }
        }

        static long AddMember(string avatar)
        {
            // A random eight-character suffix keeps the two members' user names distinct.
            return MemberUsersServices.Insert(new MemberUsers { UserName = "avatar" + Guid.NewGuid().ToString("N").Substring(0, 8), Avatar = avatar });
        }

        /// <summary>
        /// 22：远程头像复制到本地并改指本地文件；下载失败的保持远程地址
        /// </summary>
        [Fact]
        public void LoadUserAvatarTaskCopiesRemoteAvatar()
        {
            NoRequest();
            TestHelper.Clear("memberusers");
            // Binding to port 0 lets the system pick a free port. The listener is stopped right
            // away so that HttpListener can claim the same port.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            string root = "http://127.0.0.1:" + ((IPEndPoint)tcp.LocalEndpoint).Port + "/";
            tcp.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(root);
                listener.Start();
                // Serves requests on a background task until the listener is disposed; GetContext
                // then throws and the empty catch ends the loop.
                Task.Run(() =>
                {
                    try
                    {
                        while (true)
                        {
                            var c = listener.GetContext();
                            // Only /a.png returns content and every other path gets a 404, which
                            // makes the second avatar's download fail.
                            if (c.Request.Url.AbsolutePath == "/a.png")
                                c.Response.OutputStream.Write(Png, 0, Png.Length);
                            else
                                c.Response.StatusCode = 404;
                            c.Response.Close();
                        }
                    }
                    catch (Exception)
                    {
                    }
                });
                long ok = AddMember(root + "a.png"), bad = AddMember(root + "missing.png");

                // The member table was cleared above, so only these two members' avatars are
                // processed: one is saved and one fails.
                var res = new LoadUserAvatarTask().Execute();

                Assert.Equal(new KeyValuePair<bool, string>(true, "1张图片保存成功,1张图片保存失败"), res);
                string avatar = MemberUsersServices.GetModelbyId(ok).Avatar;
                Assert.StartsWith("/upload/image/", avatar);
                // The avatar now points at a local file whose bytes match what the server sent.
                Assert.Equal(Png, File.ReadAllBytes(MapPath(avatar)));
                Assert.Equal(root + "missing.png", MemberUsersServices.GetModelbyId(bad).Avatar);
            }
        }

        static long AddNotice(long userId)
        {
            return UserNoticeServices.Insert(new UserNotice { UserID = userId, NoticeName = "n", Title = "t", Message = "m" });
        }

        /// <summary>
        /// 23：标记已读，再次标记保留第一次的读取时间
        /// </summary>
        [Fact]
        public void UpdateReadKeepsFirstReadTime()
        {
            Request();
            long id = AddNotice(1);

            var res = UserNoticeManager.UpdateRead(1, id);

            // The first call marks the notice read and stores the client IP supplied by Request.
            Assert.Equal(5003, res.code);
            var model = UserNoticeServices.GetModelbyId(id);
            Assert.True(model.IsRead);
            Assert.Equal("127.0.0.1", model.ReadIp);
            // Back-dating ReadTime makes any overwrite by the second call detectable.
            model.ReadTime = new DateTime(2020, 1, 1);
            UserNoticeServices.Update(model);
            res = UserNoticeManager.UpdateRead(1, id);
            Assert.True(res.success);
            // A notice that is already read still succeeds, but with a different code, and its
            // ReadTime is left unchanged.
            Assert.Equal(5002, res.code);
            Assert.Equal(new DateTime(2020, 1, 1), UserNoticeServices.GetModelbyId(id).ReadTime);
        }

        /// <summary>
        /// 别的会员的消息与不存在的消息都被拒绝
        /// </summary>
        [Fact]
        public void UpdateReadRefusesOtherMembersNotice()
        {
            Request();
            long id = AddNotice(1);

            // Member 2 tries to mark member 1's notice; this is refused with 5001 and the notice
            // stays unread.
            var res = UserNoticeManager.UpdateRead(2, id);

            Assert.False(res.success);
            Assert.Equal(5001, res.code);
            Assert.False(UserNoticeServices.GetModelbyId(id).IsRead);
            // An ID well beyond the inserted one matches no notice and yields 5000.
            Assert.Equal(5000, UserNoticeManager.UpdateRead(1, id + 1000).code);
        }

        /// <summary>
        /// 短信替身写下的最新验证码
        /// </summary>
        static string SmsCode(string mobile)
        {
            // SMS files are named after the mobile number plus a suffix, and the last one in
            // ordinal name order is the one read.
            string file = Directory.GetFiles(MapPath("App_Data/sms"), mobile + "_*").OrderBy(f => f).Last();
            // Takes the text after the six-character "Code: " prefix on the first matching line.
            return File.ReadAllLines(file).First(l => l.StartsWith("Code: ")).Substring(6);
        }

        /// <summary>
        /// 24：注册验证码经短信替身发出，正确的验证码通过
        /// </summary>
        [Fact]
        public void SendRegisteCodeSendsSmsAndCodeIsAccepted()
        {
            Request();
            TestHelper.Clear("usermobilevalidate");

            var res = UserMobileValidateManager.SendRegisteCode("86", "13912340001");

            Assert.True(res.success, res.showMessage);
            // The returned record carries an empty VerifyCode, so the code can only be read from
            // the written SMS file.
            Assert.Equal("", ((UserMobileValidate)res.content).VerifyCode);
            res = UserMobileValidateManager.CheckRegisteCode("86", "13912340001", SmsCode("13912340001"));
            Assert.True(res.success, res.showMessage);
            // After a successful check, checking the same code again through CheckCode gives 2003.
            Assert.Equal(2003, UserMobileValidateManager.CheckCode("86", "13912340001", SmsCode("13912340001")).code);
        }

        /// <summary>
        /// 错误的注册验证码被拒绝
        /// </summary>
        [Fact]
        public void CheckRegisteCodeRefusesWrongCode()
        {
            Request();
            TestHelper.Clear("usermobilevalidate");
            Assert.True(UserMobileValidateManager.SendRegisteCode("86", "13912340002").success);
            // Picks a value guaranteed to differ from the real code: 1001 if the code happens to
            // be 1000, otherwise 1000.
            string wrong = SmsCode("13912340002") == "1000" ? "1001" : "1000";

            var res = UserMobileValidateManager.CheckRegisteCode("86", "13912340002", wrong);

            Assert.False(res.success);
            Assert.Equal(2005, res.code);
        }

        /// <summary>
        /// 25：切换单设备登录清除全部登录钥，之前的口令失效
        /// </summary>
        [Fact]
        public void ClearUserRemovesLoginKeys()
        {
            NoRequest();
            TestHelper.Clear("userlogindevice");
            foreach (long user in new long[] { 1, 2 })
            {
                // Two members each get a token valid until tomorrow, so CheckLogin would succeed
                // for both before the clear.
                UserLoginDeviceServices.Insert(new UserLoginDevice { UserID = user, AccessToken = "token" + user, ClientId = "c" + user, ExpiredTime = DateTime.Now.AddDays(1) });
            }
            Assert.True(UserLoginDeviceManager.CheckLogin(1, "token1").success);

            // ClearUser removes every login device row, not just one member's rows.
            new UserAuthorizeSigle().ClearUser();

            Assert.Equal(0, UserLoginDeviceManager.GetCount());
            Assert.False(UserLoginDeviceManager.CheckLogin(1, "token1").success);
        }

        /// <summary>
        /// 26：省份、城市、区域选项（未选择在前）
        /// </summary>
        [Fact]
        public void RegionChoices()
        {
#pragma warning disable 612
            Assert.Equal("0,11,31,44", string.Join(",", MemberUsersManager.GetProvinceChosenList().Select(m => m.Value)));
            Assert.Equal("4401,4403", string.Join(",", MemberUsersManager.GetCityChosenList(44).Select(m => m.Value)));
            Assert.Equal("440304,440305", string.Join(",", MemberUsersManager.GetAreaChosenList(4403).Select(m => m.Value)));
            // With no parent given, the area list holds only the not-selected entry.
            Assert.Equal("未选择", MemberUsersManager.GetAreaChosenList().Single().Title);
#pragma warning restore 612
        }
    }
}
