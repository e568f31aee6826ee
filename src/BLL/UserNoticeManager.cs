/*
 * Builds the admin list grid and the insert form for user notices, and carries out the notice
 * operations behind them: validated insert, bulk delete, marking a single notice read, and paged
 * or counted queries. Insert checks the incoming model against the form from GetFormValidator
 * before writing anything. It then hands the one model to UserNoticeServices.InsertAllList when no
 * target users are given, or makes one copy per target user id. UpdateRead loads a notice through
 * GetModelbyId and checks that the caller owns it before updating. The query overloads pass
 * straight through to MySystemDataServiceBase<UserNotice>.
 */
namespace Lanravia.BLL
{
    using Lanravia;
    using Lanravia.ActiveHelper;
    using Lanravia.DAL;
    using Lanravia.Enum;
    using Lanravia.ExcelHelper;
    using Lanravia.IBLL;
    using Lanravia.ModelCountResult;
    using Lanravia.Models;
    using Lanravia.MySystemData;
    using Lanravia.QueryBuilder;
    using Lanravia.SMSDxjHelper;
    using static Lanravia.UIContextBase;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;

    public class UserNoticeManager
    {
        /// <summary>
        /// Command is joined into the grid's list name, the Add/Delete permission keys and button
        /// commands, and tags every ResultModel, so renaming it changes all of these together.
        /// </summary>
        private static string Command = "UserNotice";

        /// <summary>
        /// Builds the list grid with eight columns, adds Add and Delete buttons only for
        /// permissions the current admin passes, and adds six search fields.
        /// </summary>
        public static FlexiGrid GetGrid()
        {
            FlexiGrid flexi = Lanravia.UIContextBase.SimpleGrid("Member_ApiManager", Command + "List").SetUsePager(true).AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<UserNotice>(delegate (UserNotice m)
            {
                return m.ID;
            })
            , false, "left", 50, false, false, "")).AddGridColumn(new GridColumn("用户ID", "UserID", GridServiceFun.Creat<UserNotice>(delegate (UserNotice m)
            {
                return m.UserID;
            })
            , false, "left", 100, false, false, ""))
            .AddGridColumn(new GridColumn("来源", "NoticeName", GridServiceFun.Creat<UserNotice>(delegate (UserNotice m)
            {
                return m.NoticeName;
            })
            , false, "left", 100, false, false, ""))
            .AddGridColumn(new GridColumn("标题", "Title", GridServiceFun.Creat<UserNotice>(delegate (UserNotice m)
            {
                return m.Title;
            })
            , false, "left", 80, false, false, ""))
            .AddGridColumn(new GridColumn("内容", "Message", GridServiceFun.Creat<UserNotice>(delegate (UserNotice m)
            {
                return m.Message;
            })
            , false, "left", 300, false, false, ""))
            .AddGridColumn(new GridColumn("状态", "IsRead", GridServiceFun.Creat<UserNotice>(delegate (UserNotice m)
            {
                // The bool is shown as text; the two labels match the values in
                // GetIsReadDictionary, so the column and the status filter read the same.
                return m.IsRead?"已读":"未读";
            })
            , false, "left", 50, false, false, ""))
            .AddGridColumn(new GridColumn("通知时间", "AddTime", GridServiceFun.Creat<UserNotice>(delegate (UserNotice m)
            {
                return m.AddTime.FormatTime();
            })
            , false, "center", 120, false, false, ""))
            .AddGridColumn(new GridColumn("读取时间", "ReadTime", GridServiceFun.Creat<UserNotice>(delegate (UserNotice m)
            {
                return m.ReadTime.FormatTime();
            })
            , false, "center", 120, false, false, ""));
            // When there is no principal or its UserModel is null, no buttons are added but the
            // grid is still returned, so the list stays viewable with no actions.
            AuthorizeIdentity<PermissionsAdmin> principal = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            if (principal != null && principal.UserModel != null)
            {
                if (AdminHelper.CheckMenus(principal.UserModel, Command + "Add").success)
                {
                    // Add opens a tab with the add form, while Delete below is sent as an API
                    // request; each button is checked against its own permission key.
                    flexi.AddGridButton(new GridButton("Member_Manager", GridButtonType.打开_Tab选项卡, "Add", "添加", Command + "Add", "add", " "));
                }
                if (AdminHelper.CheckMenus(principal.UserModel, Command + "Delete").success)
                {
                    flexi.AddGridButton(new GridButton("Member_ApiManager", GridButtonType.接口请求, "Delete", "删除", Command + "Delete", "delete", " "));
                }
            }
            // The status filter is a single-choice dropdown fed by GetIsReadDictionary; MinTime
            // and MaxTime are date search fields that do not match any grid column.
            flexi.AddGridSearch(new GridSearch(DoNetControl.单选下拉菜单_枚举, false, "IsRead", "状态", "", 0, GetIsReadDictionary(), ""))
                .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "UserID", "用户ID", "", 100, "", ""))
                .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "NoticeName", "来源", "", 100, "", ""))
                .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "Title", "标题", "", 100, "", ""))
                .AddGridSearch(new GridSearch(DoNetControl.Date, true, "MinTime", "开始时间", "", 120, "", ""))
                .AddGridSearch(new GridSearch(DoNetControl.Date, true, "MaxTime", "结束时间", "", 120, "", ""));
            return flexi;
        }

        /// <summary>
        /// Keys come from bool.ToString(), so "True" maps to read and "False" to unread, and
        /// whatever reads the selected filter value must accept exactly those strings.
        /// </summary>
        public static MyDictionary<string, string> GetIsReadDictionary()
        {
            MyDictionary<string, string> dictionary = new MyDictionary<string, string>();
            dictionary.Add(true.ToString(), "已读");
            dictionary.Add(false.ToString(), "未读");
            return dictionary;
        }

        public static FormValidator GetFormValidator(string groupName, bool isInsert = false)
        {
            // The form defines four fields (target users, title, summary and detail), and SetGroup
            // tags the form with the caller's group name; Insert uses group "1".
            FormValidator formValidator = Lanravia.UIContextBase.SimpleFormValidator("基本信息", "PermissionsAdminGetFormValidator").SetGroup(groupName);

            formValidator.AddFormValidatorItem(delegate (FormValidatorItem op)
            {
                // Targets are picked through an ajax select whose parameter is the controller
                // type's full name; the minimum length of 0 allows it to be empty, which Insert
                // treats as notifying all users.
                op.Creat<UserNotice>("通知目标", m => m.NoticeUserId, DoNetControl.selectajax)
                .SetDefaultValue("")
                .SetParam(typeof(Lanravia.UserNoticeSelectAjaxController).FullName)
                .SetOnShow("请选择通知目标，不选择则通知全部", "请选择通知目标，不选择则通知全部", "")
                .SetInputValidator(new InputValidator(FormValidType.字符串, "0", long.MaxValue.ToString(), "请选择通知目标", true, true));
            });
            formValidator.AddFormValidatorItem(delegate (FormValidatorItem op)
            {
                // Title must be 1 to 20 characters, Message 1 to 500, and Comment 0 to 99999999,
                // so only Comment may be left blank.
                op.Creat<UserNotice>("标题", m => m.Title, DoNetControl.文本框).SetDefaultValue("")
                .SetOnShow("请输入标题", "请输入标题", "请输入标题")
                .SetInputValidator(new InputValidator(FormValidType.字符串, "1", "20", "标题请输入1-20字符", true, true));
            })
            .AddFormValidatorItem(delegate (FormValidatorItem op)
            {
                op.Creat<UserNotice>("简介", m => m.Message, DoNetControl.textarea).SetDefaultValue("")
                .SetOnShow("请输入简介", "请输入简介", "请输入简介")
                .SetInputValidator(new InputValidator(FormValidType.字符串, "1", "500", "简介请输入500字符以内", true, true));
            })
            .AddFormValidatorItem(delegate (FormValidatorItem op)
            {
                op.Creat<UserNotice>("详细内容", m => m.Comment, DoNetControl.editor).SetDefaultValue("")
                .SetOnShow("请输入详细内容", "请输入详细内容", "")
                .SetInputValidator(new InputValidator(FormValidType.字符串, "0", "99999999", "详细内容请输入99999999字符以内", true, true));
            });
            return formValidator;
        }

        /// <summary>
        /// 增
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ResultModel Insert(UserNotice model)
        {
            // The result starts tagged with Command and code 0, and every branch below overwrites
            // it.
            ResultModel _result = new ResultModel(Command, 0);
            if (model == null)
            {
                _result.Set(false, 1000, "获取信息失败！");
            }
            else
            {
                // Check replaces _result with the validator's own result, so on failure that
                // result is returned unchanged and nothing is written.
                _result = GetFormValidator("1").Check(model);
                if (_result.success)
                {
                    // Re-tags the result with Command, because the validator's result replaced the
                    // one created above.
                    _result.Set(Command);
                    // These fields are set on the server and overwrite anything the client sent;
                    // ReadTime also gets the current time and ReadIp is empty, so an unread row
                    // still carries read fields until UpdateRead replaces them.
                    model.IsRead = false;
                    model.AddTime = TimeHelper.Now;
                    model.AddIp = IPUrlHelper.GetIP();
                    model.ReadTime = TimeHelper.Now;
                    model.ReadIp = "";
                    // NoticeUserId is split on commas into ids; for example "12,15" gives [12, 15]
                    // and creates two rows, while a null or empty list sends the single model to
                    // InsertAllList.
                    List<long> userIdList = model.NoticeUserId.GetLongList(',');
                    if (userIdList == null || userIdList.Count == 0)
                    {
                        // The model goes to the service with its UserID left as is; which users
                        // receive it is decided inside InsertAllList.
                        if (UserNoticeServices.InsertAllList(model))
                        {
                            _result.Set(true, 1000, "操作成功！");
                        }
                        else
                        {
                            _result.Set(false, 1001, "操作失败！");
                        }
                    }
                    else
                    {
                        List<UserNotice> noticeList = new List<UserNotice>();
                        foreach (var userId in userIdList)
                        {
                            // Each copy gets ID 0 and one target UserID, and its other fields are
                            // copied from the validated model; repeated ids in the list are not
                            // merged, so "12,12" creates two rows for user 12.
                            noticeList.Add(new UserNotice
                            {
                                ID = 0,
                                UserID = userId,
                                NoticeName = model.NoticeName,
                                Title = model.Title,
                                Message = model.Message,
                                Comment = model.Comment,
                                AddTime = model.AddTime,
                                AddIp = model.AddIp,
                                IsRead = model.IsRead,
                                ReadTime = model.ReadTime,
                                ReadIp = model.ReadIp,
                            });
                        }
                        // All copies are written in one InsertList call, and its single bool
                        // decides the result for the whole batch.
                        if (UserNoticeServices.InsertList(noticeList))
                        {
                            _result.Set(true, 1000, "操作成功！");
                        }
                        else
                        {
                            _result.Set(false, 1001, "操作失败！");
                        }
                    }
                }
            }
            return _result;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel DeleteList(IList<long> idlist)
        {
            ResultModel _result = new ResultModel(Command, 0);
            // A null or empty list is rejected with code 4000 before the service is called.
            if (idlist == null || idlist.Count == 0)
            {
                _result.Set(false, 4000, "请选择要删除的信息！");
            }
            else
            {
                if (UserNoticeServices.DeleteList(idlist))
                {
                    _result.Set(true, 4002, "操作成功！");
                }
                else
                {
                    _result.Set(false, 4003, "操作失败！");
                }
            }
            return _result;
        }

        /// <summary>
        /// 标记已读
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResultModel UpdateRead(long userId, long id)
        {
            // Marks one notice read for its owner: it loads the notice by id, rejects a missing
            // notice or one owned by another user, returns an already read notice unchanged, and
            // otherwise stamps the read fields and saves.
            ResultModel _result = new ResultModel(Command, 0);
            UserNotice model = GetModelbyId(id);
            if (model == null)
            {
                _result.Set(false, 5000, "未找到该消息！");
            }
            else
            {
                // A notice owned by someone else gets the same message as a missing one, differing
                // only in code (5001 against 5000).
                if (model.UserID != userId)
                {
                    _result.Set(false, 5001, "未找到该消息！");
                }
                else
                {
                    // An already read notice returns success with code 5002 and is not written
                    // again, so repeat calls keep the first ReadTime and ReadIp.
                    if (model.IsRead)
                    {
                        _result.Set(true, 5002, "该消息已读", model);
                    }
                    else
                    {
                        // The read state, time and caller IP are set on the loaded model before
                        // the update; on success the updated model is returned with code 5003.
                        model.IsRead = true;
                        model.ReadTime = TimeHelper.Now;
                        model.ReadIp = IPUrlHelper.GetIP();
                        if (UserNoticeServices.Update(model))
                        {
                            _result.Set(true, 5003, "操作成功！", model);
                        }
                        else
                        {
                            _result.Set(false, 5004, "操作失败！");
                        }
                    }
                }
            }
            return _result;
        }

        /// <summary>
        /// 根据ID获取对象
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static UserNotice GetModelbyId(long ID)
        {
            // Returns whatever the service returns; UpdateRead treats a null result as not found.
            return UserNoticeServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 查询扩展
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="doCount">总数</param>
        /// <param name="linqOrder">排序</param>
        /// <param name="isDesc">是否降序</param>
        /// <param name="linqWhere">查询</param>
        /// <returns></returns>
        public static IList<UserNotice> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<UserNotice, object>> linqOrder = null, bool isDesc = false, Expression<Func<UserNotice, bool>> linqWhere = null)
        {
            // Paged query with one order expression and a direction flag; doCount receives the
            // total from the base service.
            return MySystemDataServiceBase<UserNotice>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        public static IList<UserNotice> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<UserNotice, object>>, bool> linqOrder, Expression<Func<UserNotice, bool>> linqWhere = null)
        {
            // Paged query where each dictionary key is an order expression and its value says
            // whether that key sorts descending.
            return MySystemDataServiceBase<UserNotice>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 查询扩展
        /// </summary>
        /// <param name="count">查询数量</param>
        /// <param name="linqWhere">查询</param>
        /// <param name="linqOrder">排序</param>
        /// <param name="isDesc">是否降序</param>
        /// <returns></returns>
        public static IList<UserNotice> GetAllList(int count = 0, Expression<Func<UserNotice, bool>> linqWhere = null, Expression<Func<UserNotice, object>> linqOrder = null, bool isDesc = false)
        {
            // Unpaged query with no total count; count, filter and order are passed unchanged to
            // the base service.
            return MySystemDataServiceBase<UserNotice>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        public static IList<UserNotice> GetAllList(int count, Expression<Func<UserNotice, bool>> linqWhere, Dictionary<Expression<Func<UserNotice, object>>, bool> linqOrder)
        {
            // Same as the unpaged query above, but ordered by a dictionary of expressions, each
            // with its own descending flag.
            return MySystemDataServiceBase<UserNotice>.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 查询个数
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static long GetCount(Expression<Func<UserNotice, bool>> linqWhere = null)
        {
            // Counts notices matching the filter; a null filter is passed through to the base
            // service unchanged.
            return MySystemDataServiceBase<UserNotice>.GetCount(linqWhere);
        }
    }
}
