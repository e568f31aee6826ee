using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;
using MySqlConnector;
using Xunit;

namespace Lanravia.Member.Tests
{
    /// <summary>
    /// 数据层：DAL 服务与 MySystemDataServiceBase 的读写
    /// </summary>
    [Collection("db")]
    public class DataLayerTests
    {
        static long AddGroup(string title, int level)
        {
            return MemberUserGroupServices.Insert(new MemberUserGroup { Title = title, Level = level });
        }

        static string Titles(IEnumerable<MemberUserGroup> list)
        {
            return string.Join(",", list.Select(m => m.Title));
        }

        /// <summary>
        /// 插入后读回，更新，按ID删除，按列表删除
        /// </summary>
        [Fact]
        public void InsertReadUpdateDelete()
        {
            TestHelper.Clear("memberusergroup");
            long id = AddGroup("普通会员", 2);
            Assert.True(id > 0);
            var model = MemberUserGroupServices.GetModelbyId(id);
            Assert.Equal("普通会员", model.Title);
            Assert.Equal(2, model.Level);
            Assert.Null(MemberUserGroupServices.GetModelbyId(id + 1000));

            model.Title = "高级会员";
            Assert.True(MemberUserGroupServices.Update(model));
            Assert.Equal("高级会员", MemberUserGroupServices.GetModelbyId(id).Title);

            long id2 = AddGroup("B", 3), id3 = AddGroup("C", 4);
            Assert.True(MemberUserGroupServices.DeletebyId(id));
            Assert.Null(MemberUserGroupServices.GetModelbyId(id));
            Assert.True(MemberUserGroupServices.DeleteList(new List<long> { id2 }));
            Assert.Equal(new[] { id3 }, MySystemDataServiceBase<MemberUserGroup>.GetAllList().Select(m => m.ID));
        }

        /// <summary>
        /// 条件分页与总数、单字段与多字段排序（true 为倒序）、默认ID倒序、前N条、条数
        /// </summary>
        [Fact]
        public void ListsFilterPageOrderAndCount()
        {
            TestHelper.Clear("memberusergroup");
            // Level: A1 B2 C2 D3 E3 F9
            AddGroup("A", 1); AddGroup("B", 2); AddGroup("C", 2); AddGroup("D", 3); AddGroup("E", 3); AddGroup("F", 9);
            var where = MyExtensions.True<MemberUserGroup>();
            where = where.And(m => m.Level >= 2).And(m => m.Level < 9);

            long total;
            var page = MySystemDataServiceBase<MemberUserGroup>.GetAllList(pageSize: 3, pageIndex: 2, doCount: out total, linqOrder: m => m.Title, isDesc: false, linqWhere: where);
            Assert.Equal(4, total);
            Assert.Equal("E", Titles(page));
            page = MySystemDataServiceBase<MemberUserGroup>.GetAllList(0, 1, out total, m => m.Title, true, where);
            Assert.Equal(4, total);
            Assert.Equal("E,D,C,B", Titles(page));

            var order = new Dictionary<Expression<Func<MemberUserGroup, object>>, bool> { { m => m.Level, true }, { m => m.Title, false } };
            page = MySystemDataServiceBase<MemberUserGroup>.GetAllList(4, 1, out total, order);
            Assert.Equal(6, total);
            Assert.Equal("F,D,E,B", Titles(page));
            order = new Dictionary<Expression<Func<MemberUserGroup, object>>, bool> { { m => m.Level, false }, { m => m.Title, true } };
            Assert.Equal("A,C,B", Titles(MySystemDataServiceBase<MemberUserGroup>.GetAllList(3, null, order)));

            Assert.Equal("F,E", Titles(MySystemDataServiceBase<MemberUserGroup>.GetAllList(2)));
            Assert.Equal("B", Titles(MySystemDataServiceBase<MemberUserGroup>.GetAllList(1, where, m => m.Title)));
            Assert.Equal(6, MySystemDataServiceBase<MemberUserGroup>.GetCount());
            Assert.Equal(4, MySystemDataServiceBase<MemberUserGroup>.GetCount(where));
        }

        /// <summary>
        /// InsertAllList：每个会员一条通知，UserID 取自会员
        /// </summary>
        [Fact]
        public void InsertAllListGivesEachMemberOneNotice()
        {
            TestHelper.Clear("usernotice", "memberusers");
            var ids = new[] { "u1", "u2", "u3" }.Select(n => MemberUsersServices.Insert(new MemberUsers { UserName = n })).ToList();
            Assert.True(UserNoticeServices.InsertAllList(new UserNotice { Title = "维护", Message = "今晚维护", AddIp = "127.0.0.1" }));

            var list = MySystemDataServiceBase<UserNotice>.GetAllList();
            Assert.Equal(ids.OrderBy(m => m), list.Select(m => m.UserID).OrderBy(m => m));
            Assert.All(list, m => Assert.Equal("维护|今晚维护|127.0.0.1|False", m.Title + "|" + m.Message + "|" + m.AddIp + "|" + m.IsRead));
        }

        /// <summary>
        /// Insert(model, true)：一个事务里删除该会员其它设备并插入，返回新ID；false 时保留其它设备
        /// </summary>
        [Fact]
        public void LoginDeviceInsertRemovesOtherDevices()
        {
            TestHelper.Clear("userlogindevice");
            Func<long, string, UserLoginDevice> device = (userId, token) => new UserLoginDevice { UserID = userId, AccessToken = token, DeviceType = deviceType.Android, Sdk_int = 28 };
            Assert.True(UserLoginDeviceServices.Insert(device(1, "a")) > 0);
            Assert.True(UserLoginDeviceServices.Insert(device(2, "other")) > 0);
            long kept = UserLoginDeviceServices.Insert(device(1, "b"), false);
            Assert.True(kept > 0);
            Assert.Equal(2, MySystemDataServiceBase<UserLoginDevice>.GetCount(m => m.UserID == 1));

            long id = UserLoginDeviceServices.Insert(device(1, "c"), true);
            Assert.True(id > kept);
            var rows = MySystemDataServiceBase<UserLoginDevice>.GetAllList(0, m => m.UserID == 1);
            Assert.Equal(id, Assert.Single(rows).ID);
            Assert.Equal("c|Android|28|帐号", rows[0].AccessToken + "|" + rows[0].DeviceType + "|" + rows[0].Sdk_int + "|" + rows[0].LoginType);
            Assert.Equal(1, MySystemDataServiceBase<UserLoginDevice>.GetCount(m => m.UserID == 2));
        }

        /// <summary>
        /// 建表结果：列类型、长度、可空、默认值、键与自增（LoginType 为文本）
        /// </summary>
        [Fact]
        public void TableHasColumnsOfModelCreating()
        {
            TestHelper.InitDatabase();
            var columns = new List<string>();
            using (var conn = new MySqlConnection(MySystemDataServiceInit.ConnectionString))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT CONCAT_WS(' ', COLUMN_NAME, COLUMN_TYPE, IS_NULLABLE, IFNULL(COLUMN_DEFAULT, '-'), COLUMN_KEY, EXTRA) FROM information_schema.COLUMNS"
                    + " WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = 'userlogindevice' ORDER BY ORDINAL_POSITION";
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        columns.Add(reader.GetString(0).Trim());
                    }
                }
            }
            Assert.Equal(new[]
            {
                "ID bigint(20) NO - PRI auto_increment", "UserID bigint(20) NO 0 MUL", "LoginType longtext NO '0'",
                "AccessToken varchar(100) NO ''", "DeviceType int(11) NO 0", "ClientId varchar(100) NO ''",
                "ClientName varchar(50) NO ''", "RegistrationID varchar(100) NO ''", "Sdk_int bigint(20) NO 0",
                "ExpiredTime datetime NO current_timestamp()", "AddTime datetime NO current_timestamp()", "AddIp varchar(50) NO ''"
            }, columns);
        }
    }
}
