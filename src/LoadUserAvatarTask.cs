/*
 * Copies member avatars that still point at remote http or https addresses into local storage. It
 * then rewrites the Avatar field to the stored filename. Users whose copy succeeds are collected
 * and written back in one MemberUsersServices.Update call. The counts of saved and failed images
 * become the result message.
 */
using Lanravia.BLL;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Web;
using System.Web.Security;

namespace Lanravia
{
    /// <summary>
    /// 补齐信息的定时任务
    /// </summary>
    public class LoadUserAvatarTask : IMySubmitJob
    {
        /// <summary>
        /// 执行
        /// </summary>
        public KeyValuePair<bool, string> Execute(string json = null)
        {
            KeyValuePair<bool, string> res = new KeyValuePair<bool, string>(false, "初始化操作");

            // Selection is by URL prefix, so a converted avatar no longer matches and later runs
            // move on to the remaining ones.
            var list = MemberUsersManager.GetAllList(10, li => li.Avatar.StartsWith("https:") || li.Avatar.StartsWith("http:"), li => li.ID);
            if (list != null && list.Count > 0)
            {
                int success = 0, failure = 0;
                List<MemberUsers> updatedUsers = new List<MemberUsers>();
                foreach (var user in list)
                {
                    ResultModel m = UploadHelper.JqueryUploaderRemote(user.Avatar, UploadType.image);
                    if (m.success)
                    {
                        // A successful upload with an empty "filename" leaves the user unchanged
                        // and counts neither as a success nor as a failure.
                        string newurl = (m.content as MyDictionary<string, object>).GetStringValue("filename", "");
                        if (!string.IsNullOrWhiteSpace(newurl))
                        {
                            user.Avatar = newurl;
                            updatedUsers.Add(user);
                            success++;
                        }
                    }
                    else
                    {
                        // The remote URL is logged so the failed image can be traced.
                        LogHelper.DeBug(user.Avatar);
                        failure++;
                    }
                }
                if (updatedUsers.Count > 0)
                {
                    // All changed users are saved in one call; if it fails, the message drops the
                    // per-image counts.
                    if (MemberUsersServices.Update(updatedUsers))
                    {
                        // With 3 saved and 1 failed, the message reads "3张图片保存成功,1张图片保存失败"; with
                        // no failures, the second part is omitted.
                        res = new KeyValuePair<bool, string>(true, success + "张图片保存成功" + (failure > 0 ? "," + failure + "张图片保存失败" : ""));
                    }
                    else
                    {
                        res = new KeyValuePair<bool, string>(false, "信息更新失败");
                    }
                }
                else
                {
                    // Reached when no user got a new filename; the run still reports true, e.g.
                    // "2张图片保存失败".
                    res = new KeyValuePair<bool, string>(true, failure + "张图片保存失败");
                }
            }
            else
            {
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
