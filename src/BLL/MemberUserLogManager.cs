/*
 * Back-office logic for member activity logs: it builds the admin grid for browsing entries,
 * writes new entries and deletes selected ones. Insert stamps the time and IP itself. This class
 * has no update method and keeps no cache. The grid's operation-type search is filled from
 * GetMemberUserLogTypeDictionary, and the delete button appears only for admins holding the
 * MemberUserLogDelete right. Listing and counting go through the MySystemDataServiceBase wrappers,
 * while inserts, deletes and ID lookups use MemberUserLogServices.
 */
using Lanravia.DAL;
using Lanravia.Enum;
using static Lanravia.GridServiceFun;
using Lanravia.Models;
using static Lanravia.UIContextBase;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Lanravia.BLL
{
    /// <summary>
    /// 后台管理-会员日志 业务逻辑处理
    /// </summary>
    public class MemberUserLogManager
    {
        #region 管理相关

        /// <summary>
        /// 缓存的key名
        /// </summary>
        private static string Command = "MemberUserLog";

        /// <summary>
        /// 获取管理显示列
        /// </summary>  
        public static FlexiGrid GetGrid()
        {
            GetMemberUserLogTypeDictionary();
            // Columns show the acting user's ID, mobile, email and user name, the operation type
            // as its enum name via ToString, the message, and the add time formatted by
            // FormatTime.
            FlexiGrid fg = SimpleGrid("Member_ApiManager", (Command + "List"))
                .SetUsePager(true)
                .AddGridColumn(new GridColumn("ID", "ID", Creat<MemberUserLog>(m => m.ID), false, "left", 50, false, false, ""))
                .AddGridColumn(new GridColumn("用户ID", "UserID", Creat<MemberUserLog>(m => m.UserID), false, "left", 100, false, false, ""))
                .AddGridColumn(new GridColumn("手机号码", "Mobile", Creat<MemberUserLog>(m => m.Mobile), false, "left", 100, false, false, ""))
                .AddGridColumn(new GridColumn("邮箱地址", "Email", Creat<MemberUserLog>(m => m.Email), false, "left", 100, false, false, ""))
                .AddGridColumn(new GridColumn("用户名", "UserName", Creat<MemberUserLog>(m => m.UserName), false, "left", 80, false, false, ""))
                .AddGridColumn(new GridColumn("操作类型", "MemberUsersLogType", Creat<MemberUserLog>(m => m.MemberUsersLogType.ToString()), false, "left", 100, false, false, ""))
                .AddGridColumn(new GridColumn("操作", "Message", Creat<MemberUserLog>(m => m.Message), false, "left", 300, false, false, ""))
                .AddGridColumn(new GridColumn("操作时间", "AddTime", Creat<MemberUserLog>(m => m.AddTime.FormatTime()), false, "center", 120, false, false, ""));


            //用户权限判断
            var p = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // Without a signed-in admin the grid has no delete button but keeps its columns and
            // all of its search fields.
            if (p != null && p.UserModel != null)
            {
                //删除
                if (AdminHelper.CheckMenus(p.UserModel, (Command + "Delete")).success) { fg.AddGridButton(new GridButton("Member_ApiManager", Enum.GridButtonType.接口请求, "Delete", "删除", (Command + "Delete"), "delete", " ")); }
            }

            // The first search is a single-choice dropdown filled from
            // GetMemberUserLogTypeDictionary; the others are text boxes for the user fields plus a
            // MinTime and MaxTime date pair.
            fg.AddGridSearch(new GridSearch(Enum.DoNetControl.单选下拉菜单_枚举, false, "MemberUsersLogType", "操作类型", "", 0, GetMemberUserLogTypeDictionary(), ""))
                .AddGridSearch(new GridSearch(Enum.DoNetControl.文本框, true, "UserID", "用户ID", "", 100, "", ""))
                .AddGridSearch(new GridSearch(Enum.DoNetControl.文本框, true, "Mobile", "手机号码", "", 100, "", ""))
                .AddGridSearch(new GridSearch(Enum.DoNetControl.文本框, true, "Email", "邮箱地址", "", 100, "", ""))
                .AddGridSearch(new GridSearch(Enum.DoNetControl.文本框, true, "UserName", "用户名", "", 100, "", ""))
                .AddGridSearch(new GridSearch(Enum.DoNetControl.Date, true, "MinTime", "开始时间", "", 120, "", ""))
                .AddGridSearch(new GridSearch(Enum.DoNetControl.Date, true, "MaxTime", "结束时间", "", 120, "", ""));

            return fg;
        }

        /// <summary>
        /// 类型处理
        /// </summary>
        public static MyDictionary<string, string> GetMemberUserLogTypeDictionary()
        {
            // The list is obtained by calling GetValueNameList on the 登录失败 member, and each entry
            // is added with its Value as both key and display text, so the dropdown submits
            // exactly what it shows.
            MyDictionary<string, string> dic = new MyDictionary<string, string>();
            foreach (var n in MemberUsersLogType.登录失败.GetValueNameList())
            {
                dic.Add(n.Value, n.Value);
            }
            return dic;
        }

        #endregion

        #region 添加处理

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="memberUsersLogType">操作类型</param>
        /// <param name="userId">用户ID</param>
        /// <param name="mobile">手机号码</param>
        /// <param name="email">邮箱地址</param>
        /// <param name="userName">用户名</param>
        /// <param name="description">操作描述</param>
        /// <param name="ip">IP地址，为空则取当前请求IP</param>
        public static ResultModel Insert(MemberUsersLogType memberUsersLogType, long userId, string mobile, string email, string userName, string description, string ip = null)
        {
            // The log row is built from the arguments as given, with no checks on them; only
            // AddTime and AddIp are filled in by this method.
            ResultModel rs = new ResultModel(Command);

            //创建
            var model = new MemberUserLog { UserID = userId, MemberUsersLogType = memberUsersLogType, Mobile = mobile, Email = email, UserName = userName, Message = description, AddTime = TimeHelper.Now, AddIp = (ip ?? IPUrlHelper.GetIP()) ?? "" };
            // A returned ID above 0 means the row was written, and the saved model comes back with
            // code 1000; otherwise the result is code 1001.
            model.ID = MemberUserLogServices.Insert(model);
            if (model.ID > 0)
            {
                rs.Set(true, 1000, "日志记录成功！", model);
            }
            else { rs.Set(false, 1001, "日志记录失败！"); }
            return rs;
        }

        #endregion

        #region 删除处理

        /// <summary>
        /// 删除对象列表
        /// </summary>
        /// <param name="idlist">Id列表</param>
        public static ResultModel DeleteList(IList<long> idlist)
        {
            ResultModel rs = new ResultModel(Command);
            // A null or empty list returns 4000. No lookup or reference check runs before
            // deleting; the list goes straight to the service.
            if (idlist == null || idlist.Count == 0) { rs.Set(false, 4000, "请选择要删除的信息！"); return rs; }

            //保存数据
            bool isok = MemberUserLogServices.DeleteList(idlist);
            if (isok)
            {
                // Success returns code 4002 with no data payload.
                rs.Set(true, 4002, "操作成功！");
            }
            else { rs.Set(false, 4003, "操作失败！"); }
            return rs;
        }

        #endregion

        #region 调用基类方法

        /// <summary>
        /// 根据Id获取对象
        /// </summary>
        /// <param name="ID">ID</param>
        public static MemberUserLog GetModelbyId(Int64 ID)
        {
            // Reads from the service on each call, without caching.
            return MemberUserLogServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 简单分页查询列表
        /// </summary>
        /// <param name="pageSize">每页显示的记录数 推荐传0则显示所有记录</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="doCount">返回结果总条数</param>
        /// <param name="linqOrder">排序表达式，推荐写法先随意写一个如model.ID，然后右键重构把ID改为你需要排序的参数，如果为空则时间倒序</param>
        /// <param name="isDesc">是否倒序</param>
        /// <param name="linqWhere">修改查询条件表达式,如model.ID==1，如果为空则全查</param>
        public static IList<MemberUserLog> GetAllList(Int32 pageSize, Int32 pageIndex, out Int64 doCount, Expression<Func<MemberUserLog, dynamic>> linqOrder = null, Boolean isDesc = false, Expression<Func<MemberUserLog, Boolean>> linqWhere = null) { return MySystemData.MySystemDataServiceBase<Models.MemberUserLog>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere); }

        /// <summary>
        /// 复杂分页查询列表 可传多个order调价进行排序
        /// </summary>
        /// <param name="pageSize">每页显示的记录数 推荐传0则显示所有记录</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="doCount">返回结果总条数</param>
        /// <param name="linqOrder">排序表达式，推荐写法先随意写一个如model.ID，然后右键重构把ID改为你需要排序的参数，如果为空则时间倒序</param>
        /// <param name="linqWhere">修改查询条件表达式,如model.ID==1，如果为空则全查</param>
        public static IList<MemberUserLog> GetAllList(Int32 pageSize, Int32 pageIndex, out Int64 doCount, Dictionary<Expression<Func<MemberUserLog, dynamic>>, Boolean> linqOrder, Expression<Func<MemberUserLog, Boolean>> linqWhere = null) { return MySystemData.MySystemDataServiceBase<Models.MemberUserLog>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere); }

        /// <summary>
        /// 简单列表查询列表
        /// </summary>
        /// <param name="count">查询条数 推荐传0则显示所有条数</param>
        /// <param name="linqWhere">修改查询条件表达式,如model.ID==1，如果为空则全查</param>
        /// <param name="linqOrder">排序表达式，推荐写法先随意写一个如model.ID，然后右键重构把ID改为你需要排序的参数，如果为空则时间倒序</param>
        /// <param name="isDesc">是否倒序</param>
        public static IList<MemberUserLog> GetAllList(Int32 count = 0, Expression<Func<MemberUserLog, Boolean>> linqWhere = null, Expression<Func<MemberUserLog, dynamic>> linqOrder = null, Boolean isDesc = false) { return MySystemData.MySystemDataServiceBase<Models.MemberUserLog>.GetAllList(count, linqWhere, linqOrder, isDesc); }

        /// <summary>
        /// 复杂列表查询列表 可传多个order条件进行排序
        /// </summary>
        /// <param name="count">查询条数 推荐传0则显示所有条数</param>
        /// <param name="linqWhere">修改查询条件表达式,如model.ID==1，如果为空则全查</param>
        /// <param name="linqOrder">排序表达式，推荐写法先随意写一个如model.ID，然后右键重构把ID改为你需要排序的参数，如果为空则时间倒序</param>
        public static IList<MemberUserLog> GetAllList(Int32 count, Expression<Func<MemberUserLog, Boolean>> linqWhere, Dictionary<Expression<Func<MemberUserLog, dynamic>>, Boolean> linqOrder) { return MySystemData.MySystemDataServiceBase<Models.MemberUserLog>.GetAllList(count, linqWhere, linqOrder); }

        /// <summary>
        /// 简单统计条数
        /// </summary>
        /// <param name="linqWhere">修改查询条件表达式,如model.ID==1，如果为空则全查</param>
        public static Int64 GetCount(Expression<Func<MemberUserLog, Boolean>> linqWhere = null) { return MySystemData.MySystemDataServiceBase<Models.MemberUserLog>.GetCount(linqWhere); }

        #endregion
    }
}
