/*
 * Tests the member rules for verification codes, send limits, password lockout, login tokens and
 * request signatures against a real database. Each test creates rows through the services, shifts
 * their times with Update to move into or out of a window, and then asserts the result code a
 * manager returns. NewMember, Mobile, Email, Pass, Request, Session, Validate and Sign come in
 * through the static import of MemberJobTests. Tests share database state, which is why the class
 * sits in the "db" collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanravia.BLL;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Xunit;
using static Lanravia.Member.Tests.MemberJobTests;

namespace Lanravia.Member.Tests
{
    /// <summary>
    /// 会员任务依赖的规则：验证码、发送限制、密码错误锁定、登录口令、签名
    /// </summary>
    [Collection("db")]
    public class MemberRuleTests
    {
        public MemberRuleTests()
        {
            // Runs the MemberJobTests constructor and then calls Request before every test here,
            // so each test starts with the setup those members provide.
            new MemberJobTests();
            Request("/api/web/x", Session());
        }

        /// <summary>
        /// Inserts a registration email code row with AddTime shifted by addMinutes (for example -5
        /// * 1440 is five days ago). It expires five minutes from now, and ResultStatus records
        /// whether the send counts as succeeded. The ID from Insert is stored so the caller can
        /// change the row and Update it.
        /// </summary>
        static UserEmailValidate AddEmailCode(string email, string code, int addMinutes, bool sent = true)
        {
            var m = new UserEmailValidate
            {
                SendType = UserValidateType.注册, Email = email, VerifyCode = code, AddTime = DateTime.Now.AddMinutes(addMinutes),
                AddIp = "10.0.0.1", LastTime = DateTime.Now, LastIp = "", Result = "", UserName = "",
                ResultStatus = sent, ExpiredTime = DateTime.Now.AddMinutes(5)
            };
            m.ID = UserEmailValidateServices.Insert(m);
            return m;
        }

        /// <summary>
        /// 重发等待；验证码过期、用过一次即失效、错6次后正确的也拒绝（邮件与短信）
        /// </summary>
        [Fact]
        public void CodesWaitExpireAndWorkOnce()
        {
            // The first send is expected to give 5003 and an immediate resend 1500, which is the
            // resend wait.
            Assert.Equal(5003, UserEmailValidateManager.SendRegisteCode("a@example.com").code);
            Assert.Equal(1500, UserEmailValidateManager.SendRegisteCode("a@example.com").code);
            var sent = UserEmailValidateManager.GetModelbyId(UserValidateType.注册, "a@example.com");
            // Moving AddTime back by SpaceTime minutes plus one second puts the last send just
            // outside the wait, so a new send gives 5003 again.
            sent.AddTime = DateTime.Now.AddMinutes(-EmailHelper.Option.SpaceTime).AddSeconds(-1);
            UserEmailValidateServices.Update(sent);
            Assert.Equal(5003, UserEmailValidateManager.SendRegisteCode("a@example.com").code);

            var row = AddEmailCode("b@example.com", "1111", 0);
            // Six wrong codes each give 6005. After that, the correct code is refused with 6004.
            for (int i = 0; i < 6; i++)
            {
                Assert.Equal(6005, UserEmailValidateManager.CheckRegisteCode("b@example.com", "0000").code);
            }
            Assert.Equal(6004, UserEmailValidateManager.CheckRegisteCode("b@example.com", "1111").code);

            row = AddEmailCode("c@example.com", "2222", 0);
            // A code whose ExpiredTime is one second in the past is refused with 6003 even though
            // it matches.
            row.ExpiredTime = DateTime.Now.AddSeconds(-1);
            UserEmailValidateServices.Update(row);
            Assert.Equal(6003, UserEmailValidateManager.CheckRegisteCode("c@example.com", "2222").code);

            AddEmailCode("d@example.com", "3333", 0);
            // The first correct check gives 6007. Repeating it gives 6003 because the code has
            // been used, and CheckCode on the same code then gives 2003.
            Assert.Equal(6007, UserEmailValidateManager.CheckRegisteCode("d@example.com", "3333").code);
            Assert.Equal(6003, UserEmailValidateManager.CheckRegisteCode("d@example.com", "3333").code);
            Assert.Equal(2003, UserEmailValidateManager.CheckCode("d@example.com", "3333").code);

            NewMember();
            Assert.Equal(1006, UserMobileValidateManager.SendForgetCode("86", Mobile).code);
            Assert.Equal(1500, UserMobileValidateManager.SendForgetCode("86", Mobile).code);
            var sms = UserMobileValidateManager.GetModelbyId(UserValidateType.忘记密码, "86", Mobile);
            // Expiring the stored SMS code makes the forgot-password check give 2003 for the code
            // that was actually sent.
            sms.ExpiredTime = DateTime.Now.AddSeconds(-1);
            UserMobileValidateServices.Update(sms);
            Assert.Equal(2003, UserMobileValidateManager.CheckFogetCode("86", Mobile, sms.VerifyCode).code);
        }

        /// <summary>
        /// 每个地址每日（24小时）与30日的发送次数；发送失败的不计
        /// </summary>
        [Fact]
        public void DailyAndMonthlyLimits()
        {
            // Option is a shared object, so the limits are lowered here and restored in finally;
            // otherwise later tests would see them.
            var option = EmailHelper.Option;
            int day = option.LimitDayCount, month = option.LimitMonthCount;
            try
            {
                option.LimitDayCount = 1;
                option.LimitMonthCount = 3;
                // Two successful sends five days ago and one failed send four days ago. With a
                // 30-day limit of 3 the new send still succeeds with 5003, which shows the failed
                // row is not counted.
                AddEmailCode("l@example.com", "1", -5 * 1440);
                AddEmailCode("l@example.com", "2", -5 * 1440 + 1);
                AddEmailCode("l@example.com", "3", -4 * 1440, false);
                Assert.Equal(5003, UserEmailValidateManager.SendRegisteCode("l@example.com").code);

                var sent = UserEmailValidateManager.GetModelbyId(UserValidateType.注册, "l@example.com");
                // Ten minutes ago is inside 24 hours and the daily limit is 1, so the next send is
                // expected to give 1503.
                sent.AddTime = DateTime.Now.AddMinutes(-10);
                UserEmailValidateServices.Update(sent);
                Assert.Equal(1503, UserEmailValidateManager.SendRegisteCode("l@example.com").code);

                // At two days ago the daily count is zero, but three successful sends now fall
                // inside 30 days, which reaches the limit of 3 and gives 1504.
                sent.AddTime = DateTime.Now.AddDays(-2);
                UserEmailValidateServices.Update(sent);
                Assert.Equal(1504, UserEmailValidateManager.SendRegisteCode("l@example.com").code);
            }
            finally
            {
                option.LimitDayCount = day;
                option.LimitMonthCount = month;
            }

            NewMember();
            // Fills the daily SMS quota with registration-type rows sent two hours ago. The
            // forgot-password send is still expected to be refused with 1503, so these rows count
            // against it.
            var rows = Enumerable.Range(0, SmsHelper.LimitDayCount).Select(i => new UserMobileValidate
            {
                SendType = UserValidateType.注册, CountryCode = "86", Mobile = Mobile, VerifyCode = "1", AddTime = DateTime.Now.AddHours(-2),
                AddIp = "10.0.0.1", LastTime = DateTime.Now, LastIp = "", Result = "", UserName = "", ResultStatus = true, ExpiredTime = DateTime.Now
            }).ToList();
            rows.ForEach(m => m.ID = UserMobileValidateServices.Insert(m));
            Assert.Equal(1503, UserMobileValidateManager.SendForgetCode("86", Mobile).code);
            // Moving every row two days back empties the 24-hour window, and the send succeeds
            // with 1006.
            rows.ForEach(m => { m.AddTime = DateTime.Now.AddDays(-2); UserMobileValidateServices.Update(m); });
            Assert.Equal(1006, UserMobileValidateManager.SendForgetCode("86", Mobile).code);
        }

        /// <summary>
        /// 登录密码错5次当天锁定，次日解锁；修改密码24小时内只允许5次
        /// </summary>
        [Fact]
        public void WrongPasswordLocks()
        {
            var m = NewMember();
            Func<string, ResultModel> login = p => MemberUsersManager.Login(new Client_LoginMemberUsersDevice { Email = Email, UserPass = p });
            // Five wrong passwords each give 602. The correct password is then refused with 603
            // because the account is locked.
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(602, login("Wrong_1").code);
            }
            Assert.Equal(603, login(Pass).code);

            m = MemberUsersServices.GetModelbyId(m.ID);
            // Setting ErrLoginTime to one day earlier lifts the lock. The login succeeds and
            // ErrLoginCount is reset to 0.
            m.ErrLoginTime = DateTime.Now.AddDays(-1);
            MemberUsersServices.Update(m);
            Assert.True(login(Pass).success);
            Assert.Equal(0, MemberUsersServices.GetModelbyId(m.ID).ErrLoginCount);

            var device = new UserLoginDevice { UserID = m.ID };
            // Only UserID is set on the device. Five wrong old passwords each give 1004, and the
            // sixth attempt is refused with 1003 even with the correct old password.
            for (int i = 0; i < 5; i++)
            {
                Assert.Equal(1004, MemberUsersManager.EditPass(device, new MemberUsers { OldPass = "Wrong_1" }).code);
            }
            Assert.Equal(1003, MemberUsersManager.EditPass(device, new MemberUsers { OldPass = Pass, UserPass = "New_pass2" }).code);
        }

        /// <summary>
        /// 登录口令：正确、错误、过期；接口以 user_Id/access_Token 登录
        /// </summary>
        [Fact]
        public void TokenCheckAndExpiry()
        {
            var m = NewMember();
            // The access token is read from the login result content, which the test casts to
            // UserLoginModel.
            var token = ((UserLoginModel)MemberUsersManager.Login(new Client_LoginMemberUsersDevice { Email = Email, UserPass = Pass }).content).accessToken;
            // Expected codes: 2002 for a matching token, 2001 for an altered token, 2003 for user
            // ID 0.
            Assert.Equal(2002, UserLoginDeviceManager.CheckLogin(m.ID, token).code);
            Assert.Equal(2001, UserLoginDeviceManager.CheckLogin(m.ID, token + "x").code);
            Assert.Equal(2003, UserLoginDeviceManager.CheckLogin(0, token).code);

            var form = new Dictionary<string, string> { { "user_Id", m.ID.ToString() }, { "access_Token", token } };
            // A null result from Validate means the request passed. The principal it sets must
            // then carry this member's UserID.
            Assert.Null(Validate("EditPass", "/api/web/editpass", Session(), form));
            Assert.Equal(m.ID, AuthorizeIHelper.GetPrincipal<UserLoginDevice>().UserModel.UserID);

            var device = UserLoginDeviceManager.GetModelbyAccessToken(m.ID, token);
            // Once the device's ExpiredTime is in the past, CheckLogin gives 2004, and Validate
            // reports 2004700 for the same form.
            device.ExpiredTime = DateTime.Now.AddMinutes(-1);
            UserLoginDeviceServices.Update(device);
            Assert.Equal(2004, UserLoginDeviceManager.CheckLogin(m.ID, token).code);
            Assert.Equal(2004700, Validate("EditPass", "/api/web/editpass", Session(), form).code);
        }

        /// <summary>
        /// 签名：正确（名称按序号排序，地址参数不计）、值被改、地址不同、时间超出前后2分钟
        /// </summary>
        [Fact]
        public void SignCheck()
        {
            const string path = "/api/web/editpass";
            // Sets the request path and query, copies the form into a MyDictionary of dynamic
            // values and runs CheckSign on it.
            Func<Dictionary<string, string>, string, bool> check = (form, query) =>
            {
                Request(path, Session(), null, query);
                var d = new MyDictionary<string, dynamic>();
                foreach (var item in form)
                {
                    d[item.Key] = item.Value;
                }
                return ApiMemberUserValidateAttribute.CheckSign(d);
            };
            // The value "1 2" includes a space. The second check adds "t=1" to the query, and the
            // signature still holds because query parameters are not part of it.
            var good = Sign(path, new Dictionary<string, string> { { "UserPass", "x" }, { "a", "1 2" }, { "OldPass", "p" } });
            Assert.True(check(good, ""));
            Assert.True(check(good, "t=1"));
            // Changing one signed value, or checking a form signed for another path, must fail.
            Assert.False(check(new Dictionary<string, string>(good) { ["UserPass"] = "y" }, ""));
            Assert.False(check(Sign("/api/web/editinfo", new Dictionary<string, string>()), ""));
            // The third Sign argument moves the signing time back or forward, and both must be
            // rejected, matching the two-minute window in the test summary.
            Assert.False(check(Sign(path, new Dictionary<string, string>(), -150000), ""));
            Assert.False(check(Sign(path, new Dictionary<string, string>(), 150000), ""));
        }
    }
}
