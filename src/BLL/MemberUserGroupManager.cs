/*
 * Back-office logic for member levels (MemberUserGroup): it builds the admin grid and form rules,
 * validates and saves create, edit and delete requests, and serves cached lookups of the groups.
 * The Command string is the prefix for grid names, permission menu keys and cache keys alike.
 * Insert and Update both run GetFormValidator("1").Check first. They then require a unique Title
 * and a unique Level through GetModelbyTitle and GetModelbyLevel before calling
 * MemberUserGroupServices. Each successful write ends with RemoveCache, which keeps
 * GetDictionaryTo, GetDictionary and GetChosenList in step with the table, and deletes are refused
 * while member accounts still point at a group.
 */
using Lanravia.DAL;
using static Lanravia.GridServiceFun;
using static Lanravia.UIContextBase;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Web;

namespace Lanravia.BLL
{
    /// <summary>
    /// 后台管理-会员等级 业务逻辑处理
    /// </summary>
    public class MemberUserGroupManager
    {
        /// <summary>
        /// 缓存的key名
        /// </summary>
        private static string Command = "MemberUserGroup";

        /// <summary>
        /// 获取管理显示列
        /// </summary>
        public static FlexiGrid GetGrid()
        {
            // Columns show ID, Title and Level, and paging is switched on for the list; each
            // Creat(m => m.X) lambda names the model property bound to its column.
            FlexiGrid fg = SimpleGrid("Member_ApiManager", (Command + "List"))
                .SetUsePager(true)
                .AddGridColumn(new GridColumn("ID", "ID", Creat<Models.MemberUserGroup>(m => m.ID), false, "left", 100, false, false, ""))
                .AddGridColumn(new GridColumn("名称", "Title", Creat<Models.MemberUserGroup>(m => m.Title), false, "left", 200, false, false, ""))
                .AddGridColumn(new GridColumn("级别", "Level", Creat<Models.MemberUserGroup>(m => m.Level), false, "left", 60, false, false, ""));

            //用户权限判断
            var p = AuthorizeIHelper.GetPrincipal<Models.PermissionsAdmin>();
            // Action buttons depend on the signed-in admin; with no principal or no UserModel the
            // grid still gets its columns and the Title search, but no edit, add or delete
            // controls.
            if (p != null && p.UserModel != null)
            {
                //修改
                if (AdminHelper.CheckMenus(p.UserModel, (Command + "Edit")).success)
                {
                    // Shown only when the admin holds the MemberUserGroupEdit menu right; the
                    // per-row button opens MemberUserGroupEdit?id={id} in a tab, with the row's ID
                    // binding passed alongside.
                    fg.AddGridColumnButton(new GridColumnButton("Member_Manager", Enum.GridColumnButtonType.打开_Tab选项卡, "修改", "Edit_ID", Creat<Models.MemberUserGroup>(m => m.ID), "edit", (Command + "Edit?id={id}"), "", false, "center", 60, false, false));
                }
                //添加
                if (AdminHelper.CheckMenus(p.UserModel, (Command + "Add")).success)
                {
                    // Add and delete are toolbar buttons rather than per-row ones; add opens
                    // MemberUserGroupAdd in a tab and needs the MemberUserGroupAdd right.
                    fg.AddGridButton(new GridButton("Member_Manager", Enum.GridButtonType.打开_Tab选项卡, "Add", "添加", (Command + "Add"), "add", " "));
                }
                //删除
                if (AdminHelper.CheckMenus(p.UserModel, (Command + "Delete")).success)
                {
                    // Delete is issued as a direct API request to MemberUserGroupDelete instead of
                    // opening a tab, and only for admins with that right.
                    fg.AddGridButton(new GridButton("Member_ApiManager", Enum.GridButtonType.接口请求, "Delete", "删除", (Command + "Delete"), "delete", " "));
                }
            }

            // The free-text Title search is added whatever the admin's permissions are.
            fg.AddGridSearch(new GridSearch(Enum.DoNetControl.文本框, false, "Title", "名称", "", 50, "", ""));
            return fg;
        }

        /// <summary>
        /// 获取验证处理
        /// </summary>
        /// <param name="groupName">组名</param>
        public static FormValidator GetFormValidator(string groupName)
        {
            // One rule set does two jobs: it describes the form fields, and through Check it
            // validates models in Insert and Update.
            FormValidator fv = SimpleFormValidator("基本信息", (Command + "GetFormValidator"));
            fv.SetGroup(groupName)
                .AddFormValidatorItem(delegate (FormValidatorItem op)
                {
                    // Title must be a string of 1 to 50 characters, so an empty title fails here
                    // before any uniqueness lookup runs.
                    op.Creat("名称", "Title", Enum.DoNetControl.文本框)
                    .SetDefaultValue("")
                    .SetOnShow("请输入名称", "请输入名称", "请输入名称")
                    .SetInputValidator(new InputValidator(Enum.FormValidType.字符串, "1", "50", "名称请输入50字符以内"));
                })
                .AddFormValidatorItem(delegate (FormValidatorItem op)
                {
                    // Level must be a number from 0 to 99999999; its uniqueness is checked
                    // separately in Insert and Update, not by this rule.
                    op.Creat("级别", "Level", Enum.DoNetControl.文本框)
                    .SetDefaultValue("")
                    .SetOnShow("请输入级别", "请输入级别", "请输入级别")
                    .SetInputValidator(new InputValidator(Enum.FormValidType.数字, "0", "99999999", "级别请输入[0,99999999]之间的数字"));
                });
            return fv;
        }

        /// <summary>
        /// 清除缓存
        /// </summary>
        public static void RemoveCache()
        {
            // Removes the ID-to-Title dictionary cached by GetDictionaryTo.
            CacheHelper.Remove(Command + "_ls_");
            // Removes the Title-to-ID dictionary cached by GetDictionary.
            CacheHelper.Remove(Command + "_sl_");
            // Also clears any other cache entry whose key starts with MemberUserGroup_, so cached
            // views of the groups are rebuilt on the next read.
            CacheHelper.RemoveStart(Command + "_");
        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="model">对象</param>
        public static ResultModel Insert(Models.MemberUserGroup model)
        {
            ResultModel rs = new ResultModel(Command);
            // A null model is rejected with code 1000 before validation.
            if (model == null) { rs.Set(false, 1000, "获取信息失败！"); return rs; }
            // rs is replaced by the ResultModel that Check returns; on failure that result, with
            // its own code and message, goes straight back to the caller.
            rs = GetFormValidator("1").Check(model);
            if (!rs.success) { return rs; }
            // Re-applies Command to the result returned by Check before it is reused for the
            // remaining outcomes.
            rs.Set(Command);
            //判断是否存在
            if (GetModelbyTitle(model.Title) != null) { rs.Set(false, 1001, "该名称已存在！"); return rs; };
            if (GetModelbyLevel(model.Level) != null) { rs.Set(false, 1004, "该级别已存在！"); return rs; };
            //新建
            model.AddTime = model.LastTime = TimeHelper.Now;
            model.AddIp = model.LastIp = IPUrlHelper.GetIP();
            // The service returns the new ID, and a value of 0 or less counts as a failed insert
            // (code 1003) that leaves the cache as it is.
            model.ID = MemberUserGroupServices.Insert(model);
            if (model.ID > 0)
            {
                // Clearing the cache makes the next GetDictionaryTo or GetChosenList call reload
                // the table and include the new group.
                RemoveCache();
                rs.Set(true, 1002, "操作成功！", model);
            }
            else { rs.Set(false, 1003, "操作失败！"); }
            return rs;
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model">对象</param>
        public static ResultModel Update(Models.MemberUserGroup model)
        {
            ResultModel rs = new ResultModel(Command);
            // The guards run in the same order as in Insert: null check (2000), then form
            // validation, then uniqueness, each returning early.
            if (model == null) { rs.Set(false, 2000, "获取信息失败！"); return rs; }
            rs = GetFormValidator("1").Check(model);
            if (!rs.success) { return rs; }
            rs.Set(Command);
            //验证名称是否存在
            var existing = GetModelbyTitle(model.Title);
            // A match is a conflict only when it belongs to another record; e.g. saving group 3
            // with its unchanged Title finds ID 3 and passes, while a Title held by group 5
            // returns 2001.
            if (existing != null && existing.ID != model.ID) { rs.Set(false, 2001, "该名称已存在！"); return rs; }
            existing = GetModelbyLevel(model.Level);
            // Level follows the same rule and returns 2005. These checks run before the existence
            // lookup, so an unknown ID whose Title clashes reports 2001 rather than 2002.
            if (existing != null && existing.ID != model.ID) { rs.Set(false, 2005, "该级别已存在！"); return rs; }
            //重新获取对象
            var oldmodel = GetModelbyId(model.ID);
            if (oldmodel == null) { rs.Set(false, 2002, "未找到该信息！"); return rs; }
            //设置对象值
            UI.SetChangeValue(oldmodel, model, GetFormValidator("1").GetFormValidatorItemArray());
            // Only the last-change stamps are set here; this method does not touch the creation
            // stamps.
            oldmodel.LastTime = TimeHelper.Now;
            oldmodel.LastIp = IPUrlHelper.GetIP();
            //更新
            if (MemberUserGroupServices.Update(oldmodel))
            {
                // The cache is cleared only when the service reports success; a failed update
                // returns 2004 and leaves the cached dictionaries as they were.
                RemoveCache();
                rs.Set(true, 2003, "操作成功！", oldmodel);
            }
            else { rs.Set(false, 2004, "操作失败！"); }
            return rs;
        }
        
        /// <summary>
        /// 删除对象
        /// </summary>
        /// <param name="id">id</param>
        public static ResultModel DeletebyId(long id)
        {
            ResultModel rs = new ResultModel(Command);
            // Deleting an ID that does not exist counts as success (code 3000), so a repeated
            // delete request does not fail.
            if (GetModelbyId(id) == null) { rs.Set(true, 3000, "操作成功！", 0); return rs; }
            // A group still referenced by any member account is not deleted (code 3001); those
            // accounts must be moved to another level first.
            if (MemberUsersManager.GetCount(m => m.MemberUserGroupId == id) > 0)
            {
                rs.Set(false, 3001, "该会员等级下分配的有帐号信息，请先转移到其他会员等级再进行操作！", 0);
                return rs;
            }
            // Only a successful service delete clears the cache; otherwise the result is code
            // 3003.
            if (MemberUserGroupServices.DeletebyId(id))
            {
                RemoveCache();
                rs.Set(true, 3002, "操作成功！");
            }
            else { rs.Set(false, 3003, "操作失败！"); }
            return rs;
        }

        /// <summary>
        /// 删除对象列表
        /// </summary>
        /// <param name="idlist">Id列表</param>
        public static ResultModel DeleteList(IList<long> idlist)
        {
            ResultModel rs = new ResultModel(Command);
            // A null or empty selection is rejected with 4000 before any query runs.
            if (idlist == null || idlist.Count == 0) { rs.Set(false, 4000, "请选择要删除的信息！"); return rs; }
            // A count of 0 loads every matching group; the result only serves to check whether any
            // selected ID exists.
            var models = GetAllList(0, li => idlist.Contains(li.ID));
            // When none of the selected IDs exist, code 4001 is returned and nothing is deleted.
            if (models == null || models.Count == 0) { rs.Set(false, 4001, "操作成功！"); return rs; };

            //获取会员等级集合
            if (MemberUsersManager.GetCount(m => idlist.Contains(m.MemberUserGroupId)) > 0)
            {
                // If any selected group has member accounts, the whole batch is refused; e.g. IDs
                // [2, 7] with members only in group 7 deletes neither.
                rs.Set(false, 4002, "该会员等级下分配的有帐号信息，请先转移到其他会员等级再进行操作！", 0);
                return rs;
            };
            //保存数据
            bool isok = MemberUserGroupServices.DeleteList(idlist);
            // The service receives the full idlist as given, including any IDs the lookup above
            // did not find.
            if (isok)
            {
                RemoveCache();
                rs.Set(true, 4004, "操作成功！", isok);
            }
            else { rs.Set(false, 4005, "操作失败！"); }
            return rs;
        }

        /// <summary>
        /// 根据Id获取对象
        /// </summary>
        /// <param name="ID">ID</param>
        public static Models.MemberUserGroup GetModelbyId(Int64 ID)
        {
            // Reads from the service on each call; unlike the dictionaries below, this lookup is
            // not cached.
            return MemberUserGroupServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 根据名称获取对象
        /// </summary>
        /// <param name="title">名称</param>
        public static Models.MemberUserGroup GetModelbyTitle(string title)
        {
            // Asks for at most one row with exactly this Title, ordered by ascending ID, so the
            // lowest ID wins if several rows share the Title.
            var models = GetAllList(1, (model => (model.Title == title)), (model => model.ID), false);
            // A null return means no match, which Insert and Update treat as no clash.
            if (models != null && models.Count > 0) { return models[0]; }
            return null;
        }
        /// <summary>
        /// 根据级别获取对象
        /// </summary>
        /// <param name="level">级别</param>
        public static Models.MemberUserGroup GetModelbyLevel(int level)
        {
            // The same single-row lookup, matched on Level instead of Title.
            var models = GetAllList(1, (model => (model.Level == level)), (model => model.ID), false);
            if (models != null && models.Count > 0) { return models[0]; }
            return null;
        }

        /// <summary>
        /// 获取默认的会员等级Id
        /// </summary>
        public static long GetGroupIdbyDefault()
        {
            // With no filter, ascending Level order and a limit of one, this picks the
            // lowest-level group; e.g. levels 10, 0 and 5 yield the group with level 0.
            var models = GetAllList(1, null, model => model.Level);
            if (models != null && models.Count > 0)
            {
                return models[0]?.ID ?? 0;
            }
            // 0 signals that no group exists.
            return 0;
        }
        #region 调用基类方法

        /// <summary>
        /// 简单分页查询列表
        /// </summary>
        /// <param name="pageSize">每页显示的记录数 推荐传0则显示所有记录</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="doCount">返回结果总条数</param>
        /// <param name="linqOrder">排序表达式，推荐写法先随意写一个如model.ID，然后右键重构把ID改为你需要排序的参数，如果为空则时间倒序</param>
        /// <param name="isDesc">是否倒序</param>
        /// <param name="linqWhere">修改查询条件表达式,如model.ID==1，如果为空则全查</param>
        public static IList<Models.MemberUserGroup> GetAllList(Int32 pageSize, Int32 pageIndex, out Int64 doCount, Expression<Func<Models.MemberUserGroup, dynamic>> linqOrder = null, Boolean isDesc = false, Expression<Func<Models.MemberUserGroup, Boolean>> linqWhere = null) { return MySystemData.MySystemDataServiceBase<Models.MemberUserGroup>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere); }

        /// <summary>
        /// 复杂分页查询列表 可传多个order调价进行排序
        /// </summary>
        /// <param name="pageSize">每页显示的记录数 推荐传0则显示所有记录</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="doCount">返回结果总条数</param>
        /// <param name="linqOrder">排序表达式，推荐写法先随意写一个如model.ID，然后右键重构把ID改为你需要排序的参数，如果为空则时间倒序</param>
        /// <param name="linqWhere">修改查询条件表达式,如model.ID==1，如果为空则全查</param>
        public static IList<Models.MemberUserGroup> GetAllList(Int32 pageSize, Int32 pageIndex, out Int64 doCount, Dictionary<Expression<Func<Models.MemberUserGroup, dynamic>>, Boolean> linqOrder, Expression<Func<Models.MemberUserGroup, Boolean>> linqWhere = null) { return MySystemData.MySystemDataServiceBase<Models.MemberUserGroup>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere); }

        /// <summary>
        /// 简单列表查询列表
        /// </summary>
        /// <param name="count">查询条数 推荐传0则显示所有条数</param>
        /// <param name="linqWhere">修改查询条件表达式,如model.ID==1，如果为空则全查</param>
        /// <param name="linqOrder">排序表达式，推荐写法先随意写一个如model.ID，然后右键重构把ID改为你需要排序的参数，如果为空则时间倒序</param>
        /// <param name="isDesc">是否倒序</param>
        public static IList<Models.MemberUserGroup> GetAllList(Int32 count = 0, Expression<Func<Models.MemberUserGroup, Boolean>> linqWhere = null, Expression<Func<Models.MemberUserGroup, dynamic>> linqOrder = null, Boolean isDesc = false) { return MySystemData.MySystemDataServiceBase<Models.MemberUserGroup>.GetAllList(count, linqWhere, linqOrder, isDesc); }

        /// <summary>
        /// 复杂列表查询列表 可传多个order条件进行排序
        /// </summary>
        /// <param name="count">查询条数 推荐传0则显示所有条数</param>
        /// <param name="linqWhere">修改查询条件表达式,如model.ID==1，如果为空则全查</param>
        /// <param name="linqOrder">排序表达式，推荐写法先随意写一个如model.ID，然后右键重构把ID改为你需要排序的参数，如果为空则时间倒序</param>
        public static IList<Models.MemberUserGroup> GetAllList(Int32 count, Expression<Func<Models.MemberUserGroup, Boolean>> linqWhere, Dictionary<Expression<Func<Models.MemberUserGroup, dynamic>>, Boolean> linqOrder) { return MySystemData.MySystemDataServiceBase<Models.MemberUserGroup>.GetAllList(count, linqWhere, linqOrder); }

        /// <summary>
        /// 简单统计条数
        /// </summary>
        /// <param name="linqWhere">修改查询条件表达式,如model.ID==1，如果为空则全查</param>
        public static Int64 GetCount(Expression<Func<Models.MemberUserGroup, Boolean>> linqWhere = null) { return MySystemData.MySystemDataServiceBase<Models.MemberUserGroup>.GetCount(linqWhere); }

        #endregion

        #region DAL调用

        /// <summary>
        /// 获取（Dictionary[ID]=Title）
        /// </summary>
        public static Dictionary<Int64, String> GetDictionaryTo()
        {
            // Cached under MemberUserGroup_ls_; the cast expects that key to hold this dictionary
            // type.
            Dictionary<Int64, String> list = (Dictionary<Int64, String>)CacheHelper.Get(Command + "_ls_");
            if (list == null)
            {
                // On a cache miss, all groups are loaded in Title order and mapped from ID to
                // Title.
                var models = GetAllList(0, null, m => m.Title);
                list = new Dictionary<long, string>();
                if (models != null)
                {
                    foreach (var m in models)
                    {
                        list.Add(m.ID, m.Title);
                    }
                    // The dictionary is cached only when the query returned a list; a null result
                    // gives an empty dictionary that is not stored, so the next call queries
                    // again.
                    CacheHelper.Set(Command + "_ls_", list);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取（Dictionary[Title]=ID）
        /// </summary>
        public static Dictionary<String, Int64> GetDictionary()
        {
            // Cached separately under MemberUserGroup_sl_, which is why RemoveCache clears both
            // keys.
            Dictionary<String, Int64> list = (Dictionary<String, Int64>)CacheHelper.Get(Command + "_sl_");
            if (list == null)
            {
                var models = GetAllList(0, null, m => m.Title);
                list = new Dictionary<string, long>();
                if (models != null)
                {
                    foreach (var m in models)
                    {
                        // Titles are the keys, so when two groups share a Title the first in Title
                        // order keeps its ID and later ones are skipped, since Add would throw on
                        // a duplicate key.
                        if (!list.ContainsKey(m.Title))
                        {
                            list.Add(m.Title, m.ID);
                        }
                    }
                    CacheHelper.Set(Command + "_sl_", list);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取Chosen列表
        /// </summary>
        public static IList<ChosenDisableModel> GetChosenList()
        {
            IList<ChosenDisableModel> li = new List<ChosenDisableModel>();
            // Built from the cached ID-to-Title dictionary, so the options change only after
            // RemoveCache has run.
            var dic = GetDictionaryTo();
            if (dic != null && dic.Count > 0)
            {
                foreach (var d in dic)
                {
                    // Each option's value is the group ID as text and its label is the Title; no
                    // option is disabled.
                    li.Add(new ChosenDisableModel { Value = d.Key.ToString(), Title = d.Value, Disabled = false });
                }
            }
            // With no groups, an empty list comes back rather than null.
            return li;
        }

        #endregion
    }
}
