/*
 * Deletes cached user-file records that are older than a cutoff time and reports the outcome as a
 * success flag with a message. The cutoff defaults to 1440 minutes before now. An optional JSON
 * argument can replace it with its own minute offset. Matching record IDs are passed to
 * UserFilesManager.DeleteList in a single call.
 */
using Lanravia.BLL;
using Lanravia.Enum;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Security;

namespace Lanravia
{
    /// <summary>
    /// 清除用户数据的定时任务
    /// </summary>
    public class ClearUserFilesTask : IMySubmitJob
    {
        /// <summary>
        /// 默认保存时间
        /// </summary>
        public const int DefaultTime = -1440;

        /// <summary>
        /// 执行
        /// </summary>
        public KeyValuePair<bool, string> Execute(string json = null)
        {
            // With DefaultTime at -1440, the cutoff is 24 hours before now.
            DateTime overTime = TimeHelper.Now.AddMinutes(DefaultTime);
            if (!string.IsNullOrWhiteSpace(json))
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(json))
                    {
                        var m = JsonHelper.StringToJson<ExecuteData>(json);
                        // exeTime is added to now, so it must be negative to reach back in time:
                        // -60 selects records added more than an hour ago.
                        overTime = TimeHelper.Now.AddMinutes(m.exeTime);
                    }
                }
                catch
                {
                    // JSON that fails to parse falls back to the same 24-hour cutoff instead of
                    // failing the run.
                    overTime = TimeHelper.Now.AddMinutes(DefaultTime);
                }
            }

            KeyValuePair<bool, string> res = new KeyValuePair<bool, string>(false, "初始化操作");

            // Only records flagged IsCache and added before the cutoff are selected, ordered by
            // ID, with a count argument of 10.
            var list = UserFilesManager.GetAllList(10, li => li.IsCache && li.AddTime < overTime, li => li.ID);
            //删除
            if (list != null && list.Count > 0)
            {
                ResultModel m = UserFilesManager.DeleteList(list.Select(li => li.ID).ToList());
                if (m.success)
                {
                    res = new KeyValuePair<bool, string>(true, m.showMessage);
                }
                else
                {
                    res = new KeyValuePair<bool, string>(false, m.showMessage);
                }
            }
            else
            {
                // Having nothing to delete still counts as a successful run.
                res = new KeyValuePair<bool, string>(true, "无可执行内容");
            }

            return res;
        }

        /// <summary>
        /// 保存的数据
        /// </summary>
        public class ExecuteData
        {
            /// <summary>
            /// 执行间隔（分钟）
            /// </summary>
            public int exeTime { get; set; }

        }
    }
}
