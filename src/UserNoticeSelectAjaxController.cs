/*
 * Supplies the data for an AJAX select box that picks member users. It builds the API URL and
 * route, and serves a paged keyword search. It also checks that given IDs exist and returns labels
 * for IDs that are already chosen. The search and the selected list label each user the same way,
 * HTML-encoded, with newest users first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;
using Lanravia.Config;
using Lanravia.Models;
using System.ComponentModel;
using Lanravia.BLL;

namespace Lanravia
{
    /// <summary>
    /// 搜索用的
    /// </summary>
    public class UserNoticeSelectAjaxController : IChosenSelectAjaxHelper
    {
        /// <summary>
        /// 拼接一个api的url地址
        /// </summary>
        public override string GetApiUrl()
        {
            // Needs a current HTTP context; the site path comes from
            // HttpContext.Current.Items["WebInfoSysPath"], and ApiParams is appended as the query
            // string.
            return "/selectapi/" + HttpContext.Current.Items["WebInfoSysPath"] + "UserNoticeSelectAjax?" + ApiParams;
        }
        /// <summary>
        /// 注册路由
        /// </summary>
        public override KeyValuePair<string, string> GetRegUrl()
        {
            // The route template carries the {SysPath} segment that GetApiUrl fills in.
            return new KeyValuePair<string, string>("selectapi/{SysPath}UserNoticeSelectAjax", "UserNoticeSelectAjax");
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        [HttpGet, ApiAdminValidate, Description("获取用户列表")]
        public override ResultModel GetChosenSelectAjaxList(long webId, string keyWord = "", IList<ChosenSelectAjaxModel> selected = null, int page = 1, int limit = 10)
        {
            ResultModel m = new ResultModel("UserNoticeSelectAjax");

            if (page <= 0)
            {
                page = 1;
            }
            // An out-of-range page size falls back to 10 rather than being capped: a limit of 100
            // becomes 10, not 50.
            if (limit <= 0 || limit > 50)
            {
                limit = 10;
            }
            if (string.IsNullOrEmpty(keyWord))
            {
                keyWord = "";
            }
            if (selected == null)
            {
                selected = new List<ChosenSelectAjaxModel>();
            }

            long total = 0;

            // Only the first '&'-separated segment of the request parameters is kept, e.g.
            // "a=1&b=2" gives "a=1"; without a context an empty string is passed.
            SetApiParams((HttpContext.Current?.Request.Params.ToString() ?? "").Split('&').FirstOrDefault() ?? "");

            Expression<Func<MemberUsers, bool>> swhere = MyExtensions.True<MemberUsers>();


            //这里操作where
            if (!string.IsNullOrWhiteSpace(keyWord)) //查询
            {
                // The keyword matches user name, the ID as text, mobile, or email.
                swhere = swhere.And(li => li.UserName.Contains(keyWord) || (li.ID + "").Contains(keyWord) || li.Mobile.Contains(keyWord) || li.Email.Contains(keyWord));
            }

            // Newest users come first, ties go by descending ID, and the overall match count is
            // returned through total.
            var list = MemberUsersManager.GetAllList(limit, page, out total,
                new Dictionary<Expression<Func<MemberUsers, object>>, bool>
                    {
                        {model=>model.AddTime,false},
                        {model=>model.ID,false}
                    }, swhere);

            var data = new List<ChosenSelectAjaxModel>();

            if (list != null)
            {
                foreach (var li in list)
                {
                    data.Add(new ChosenSelectAjaxModel
                    {
                        value = li.ID.ToString(),
                        name = EncodingHelper.HtmlEncode((li.UserName) + " [" + li.Mobile + "][" + li.Email + "][ID:" + li.ID.ToString() + "]"),
                        selected = selected.FirstOrDefault(s => s.value == li.ID.ToString()) != null,
                        disabled = false
                    });
                }
            }

            return m.Set(true, 0, "加载成功！", new ChosenSelectAjaxResultModel
            {
                total = total,
                pageSize = total % limit == 0 ? total / limit : total / limit + 1,
                data = data
            });

        }

        /// <summary>
        /// 是否有这些项
        /// </summary>
        public override bool HasItems(string IdList)
        {
            // An empty ID list counts as all present.
            if (string.IsNullOrEmpty(IdList))
                return true;

            List<long> idlist = SetHelper.GetLongList(IdList);
            // The count must equal the number of parsed IDs, so each parsed ID has to match a row
            // of its own.
            return MemberUsersManager.GetCount(li => idlist.Contains(li.ID)) == idlist.Count;
        }

        /// <summary>
        /// 是否有此项
        /// </summary>
        public override bool HasItem(string Id)
        {
            if (string.IsNullOrEmpty(Id))
                return true;

            long ID = SetHelper.GetLong(Id);
            // True only when exactly one user has this ID; empty input counts as present.
            return MemberUsersManager.GetCount(li => li.ID == ID) == 1;
        }

        /// <summary>
        /// 获取已选项列表
        /// </summary>
        public override IList<ChosenSelectAjaxModel> GetTitleSelectedList(string IdList)
        {
            // Unlike HasItems, empty input returns null here rather than an empty result.
            if (string.IsNullOrEmpty(IdList))
                return null;


            List<long> idlist = SetHelper.GetLongList(IdList);
            // Passes 0 as the count argument and uses the same newest-first ordering as the
            // search.
            var list = MemberUsersManager.GetAllList(0, li => idlist.Contains(li.ID), new Dictionary<Expression<Func<MemberUsers, object>>, bool>
                    {
                        {model=>model.AddTime,false},
                        {model=>model.ID,false}
                    });

            var data = new List<ChosenSelectAjaxModel>();

            if (list != null)
            {
                foreach (var li in list)
                {
                    data.Add(new ChosenSelectAjaxModel
                    {
                        value = li.ID.ToString(),
                        name = EncodingHelper.HtmlEncode((li.UserName) + " [" + li.Mobile + "][" + li.Email + "][ID:" + li.ID.ToString() + "]"),
                        selected = true,
                        disabled = false
                    });
                }
            }

            return data;
        }



    }
}
