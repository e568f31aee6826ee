/*
 * Exercises the generic data service MySystemDataServiceBase and two DAL services against the real
 * database used by the "db" test collection, so these tests do not run in parallel with the others
 * in that collection. Each test first empties its table through TestHelper.Clear and seeds rows
 * through a DAL Insert method. It then reads the rows back through the list and count overloads
 * and compares titles or fields as joined strings, which checks both which rows came back and
 * their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;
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
            // Returns the new row's ID. Callers here ignore it and rely on insertion order, which
            // the default newest-ID-first listing exposes.
            return MemberUserGroupServices.Insert(new MemberUserGroup { Title = title, Level = level });
        }

        /// <summary>
        /// Joins the titles in the order the query returned them, so each assertion checks
        /// membership and ordering together.
        /// </summary>
        static string Titles(IEnumerable<MemberUserGroup> list)
        {
            return string.Join(",", list.Select(m => m.Title));
        }

        /// <summary>
        /// 条件分页与总数、单字段排序（isDesc 为 true 倒序）与多字段排序（true 为正序）、默认ID倒序、前N条、条数
        /// </summary>
        [Fact]
        public void ListsFilterPageOrderAndCount()
        {
            TestHelper.Clear("memberusergroup");
            // Level: A1 B2 C2 D3 E3 F9
            AddGroup("A", 1); AddGroup("B", 2); AddGroup("C", 2); AddGroup("D", 3); AddGroup("E", 3); AddGroup("F", 9);
            // Starts from an always-true predicate so conditions can be chained with And. The
            // combined filter keeps levels 2 through 8, which are B, C, D and E.
            var where = MyExtensions.True<MemberUserGroup>();
            where = where.And(m => m.Level >= 2).And(m => m.Level < 9);

            long total;
            // The total counts every filtered row regardless of paging, which is four. Sorted by
            // title ascending, pages of three hold B,C,D and then E, so page 2 holds only E.
            var page = MySystemDataServiceBase<MemberUserGroup>.GetAllList(pageSize: 3, pageIndex: 2, doCount: out total, linqOrder: m => m.Title, isDesc: false, linqWhere: where);
            Assert.Equal(4, total);
            Assert.Equal("E", Titles(page));
            // A page size of 0 returns every filtered row, here in descending title order.
            page = MySystemDataServiceBase<MemberUserGroup>.GetAllList(0, 1, out total, m => m.Title, true, where);
            Assert.Equal(4, total);
            Assert.Equal("E,D,C,B", Titles(page));

            // In the dictionary form true means ascending, the opposite of isDesc. Level ascending
            // and then title descending gives A, C, B, E, D, F, so the first page of four is
            // A,C,B,E. With no filter the total is all six rows.
            var order = new Dictionary<Expression<Func<MemberUserGroup, object>>, bool> { { m => m.Level, true }, { m => m.Title, false } };
            page = MySystemDataServiceBase<MemberUserGroup>.GetAllList(4, 1, out total, order);
            Assert.Equal(6, total);
            Assert.Equal("A,C,B,E", Titles(page));
            order = new Dictionary<Expression<Func<MemberUserGroup, object>>, bool> { { m => m.Level, false }, { m => m.Title, true } };
            // Level descending and then title ascending gives F (level 9) followed by D and E
            // (level 3). There is no filter and only the first three rows are taken.
            Assert.Equal("F,D,E", Titles(MySystemDataServiceBase<MemberUserGroup>.GetAllList(3, null, order)));

            // With no order given, rows come newest ID first, so the result is the last two
            // inserted, F and then E.
            Assert.Equal("F,E", Titles(MySystemDataServiceBase<MemberUserGroup>.GetAllList(2)));
            // This single-field overload sorts ascending, so the first filtered title is B.
            Assert.Equal("B", Titles(MySystemDataServiceBase<MemberUserGroup>.GetAllList(1, where, m => m.Title)));
            Assert.Equal(6, MySystemDataServiceBase<MemberUserGroup>.GetCount());
            Assert.Equal(4, MySystemDataServiceBase<MemberUserGroup>.GetCount(where));
        }

        /// <summary>
        /// Insert(model, true)：一个事务里删除该会员其它设备并插入，返回新ID；false 时保留其它设备
        /// </summary>
        [Fact]
        public void LoginDeviceInsertRemovesOtherDevices()
        {
            TestHelper.Clear("userlogindevice");
            // Builds a device for a given member and token. The other fields are fixed so that
            // only UserID and the token vary between rows.
            Func<long, string, UserLoginDevice> device = (userId, token) => new UserLoginDevice { UserID = userId, AccessToken = token, DeviceType = deviceType.Android, Sdk_int = 28 };
            Assert.True(UserLoginDeviceServices.Insert(device(1, "a")) > 0);
            Assert.True(UserLoginDeviceServices.Insert(device(2, "other")) > 0);
            // Passing false leaves member 1's earlier device in place, so member 1 then has two
            // rows.
            long kept = UserLoginDeviceServices.Insert(device(1, "b"), false);
            Assert.True(kept > 0);
            Assert.Equal(2, MySystemDataServiceBase<UserLoginDevice>.GetCount(m => m.UserID == 1));

            // Passing true deletes member 1's other devices before inserting. Member 2's row must
            // survive this.
            long id = UserLoginDeviceServices.Insert(device(1, "c"), true);
            Assert.True(id > kept);
            var rows = MySystemDataServiceBase<UserLoginDevice>.GetAllList(0, m => m.UserID == 1);
            Assert.Equal(id, Assert.Single(rows).ID);
            // LoginType is never set, so this also checks the value the stored row gets by
            // default, alongside the fields that were set.
            Assert.Equal("c|Android|28|帐号", rows[0].AccessToken + "|" + rows[0].DeviceType + "|" + rows[0].Sdk_int + "|" + rows[0].LoginType);
            Assert.Equal(1, MySystemDataServiceBase<UserLoginDevice>.GetCount(m => m.UserID == 2));
        }
    }
}
