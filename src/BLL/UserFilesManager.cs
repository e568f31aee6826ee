/*
 * Records, lists and deletes the files users have uploaded, and builds the admin grid that shows
 * them. UploadFile stores only a record. It keeps the uploader's key as UploadMode and the given
 * name as FilePath. DeleteById later passes the same UploadMode to UploadHelper.GetInstance to
 * find the storage, then hands FilePath to that storage's Delete. The grid's upload-mode column
 * looks up that key in UploadHelper.GetUploadList. So these keys must stay the same across
 * UploadFile, DeleteById and the grid. All reads go through MySystemDataServiceBase<UserFiles> or
 * UserFilesServices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using Lanravia.DAL;
using Lanravia.Models;
using Lanravia.Enum;
using Lanravia.UIBase;


namespace Lanravia.BLL
{
    public class UserFilesManager
    {


        /// <summary>
        /// Prefix for the grid's list action, the delete action and its permission name. It also
        /// names the ResultModel in the delete methods.
        /// </summary>
        private static string Command = "UserFiles";

        /// <summary>
        /// Builds the column list, a delete button and search fields for the current request. The
        /// delete button is added only when the signed-in admin passes CheckMenus for
        /// "UserFilesDelete", so who is asking changes the grid that comes back.
        /// </summary>
        public static UIContextBase.FlexiGrid GetGrid()
        {

            // Read once per call and captured by the upload-mode column lambda. A mode missing
            // from the list shows as an empty string.
            Dictionary<string, string> modeList = UploadHelper.GetUploadList();

            UIContextBase.FlexiGrid grid = UIContextBase.SimpleGrid("Member_ApiManager", Command + "List").SetUsePager(true).AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<UserFiles>(m => m.ID), false, "left", 50))
                                                                                  .AddGridColumn(new GridColumn("用户ID", "UserID", GridServiceFun.Creat<UserFiles>(m => m.UserID), false, "left", 100))
                                                                                  .AddGridColumn(new GridColumn("姓名", "UserName", GridServiceFun.Creat<UserFiles>(m => m.UserName), false, "left", 100))
                                                                                  .AddGridColumn(new GridColumn("操作类型", "UserFilesType", GridServiceFun.Creat<UserFiles>(m => m.UserFilesType.ToString()), false, "left", 100))
                                                                                  .AddGridColumn(new GridColumn("上传方式", "UploadMode", GridServiceFun.Creat<UserFiles>(m => modeList.GetStringValue(m.UploadMode, "")), false, "left", 100))
                                                                                  .AddGridColumn(new GridColumn("文件", "FilePath", GridServiceFun.Creat<UserFiles>(m =>
                                                                                  {
                                                                                      // Records of every type except 头像 are shown as a
                                                                                      // plain link to FilePath. 头像 records show the image
                                                                                      // itself, sized 56 by 16, inside a link to the same
                                                                                      // path.
                                                                                      if (m.UserFilesType != Enum.UserFilesType.头像)
                                                                                      {
                                                                                          return LinkHelper.GetLink(m.FilePath, m.FilePath);
                                                                                      }
                                                                                      else
                                                                                      {
                                                                                          return LinkHelper.GetLink(LinkHelper.GetImage("followtips", m.FilePath, m.FilePath, 56, 16), m.FilePath);
                                                                                      }

                                                                                  }), false, "center", 200))
                                                                                  .AddGridColumn(new GridColumn("文件类型", "IsCache", GridServiceFun.Creat<UserFiles>(m => m.IsCache ? "缓存" : ""), false, "center", 60))
                                                                                  .AddGridColumn(new GridColumn("操作时间", "AddTime", GridServiceFun.Creat<UserFiles>(m => m.AddTime.FormatTime()), false, "center", 120))
                                                                                  .AddGridColumn(new GridColumn("操作IP", "AddIp", GridServiceFun.Creat<UserFiles>(m => m.AddIp), false, "center", 100));
            // A missing principal or a missing UserModel counts the same as having no permission:
            // the grid is still returned, only without the delete button.
            var userData = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            if (userData != null && userData.UserModel != null && AdminHelper.CheckMenus(userData.UserModel, Command + "Delete").success)
            {
                grid.AddGridButton(new GridButton("Member_ApiManager", GridButtonType.接口请求, "Delete", "删除", Command + "Delete", "delete", " "));
            }

            // The two dropdowns get their options from the dictionary methods below. Their keys
            // are the values the search sends back for UserFilesType and IsCache.
            grid.AddGridSearch(new GridSearch(DoNetControl.单选下拉菜单_枚举, false, "UserFilesType", "操作类型", "", 0, GetUserFilesTypeDictionary()))
                .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "UserID", "用户ID", "", 100))
                .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "UserName", "姓名", "", 100))
                .AddGridSearch(new GridSearch(DoNetControl.单选下拉菜单_枚举, false, "IsCache", "文件类型", "", 0, GetIsCacheDictionary()))
                .AddGridSearch(new GridSearch(DoNetControl.Date, true, "MinTime", "开始时间", "", 120))
                .AddGridSearch(new GridSearch(DoNetControl.Date, true, "MaxTime", "结束时间", "", 120));

            return grid;
        }



        /// <summary>
        /// Keys come from bool.ToString, so they are "False" and "True". That is the text a search
        /// on IsCache receives.
        /// </summary>
        public static Dictionary<string, string> GetIsCacheDictionary()
        {
            var data = new MyDictionary<string, string>();

            data.Add(false.ToString(), "储存文件");
            data.Add(true.ToString(), "缓存文件");

            return data;
        }

        /// <summary>
        /// Any member of the enum serves as the receiver for GetValueNameList; 头像 is only used to
        /// reach the type. A null list gives an empty dictionary, and the dropdown then has no
        /// options.
        /// </summary>
        public static Dictionary<string, string> GetUserFilesTypeDictionary()
        {
            var data = Enum.UserFilesType.头像.GetValueNameList();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (data != null)
            {
                foreach (var pair in data)
                {
                    dic.Add(pair.Key.ToString(), pair.Value);
                }
            }

            return dic;
        }


       
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="user"></param>
        /// <param name="fileUpload"></param>
        /// <param name="userImagesType"></param>
        /// <param name="fileName"></param>
        /// <param name="isCache"></param>
        /// <returns></returns>
        public static ResultModel UploadFile(MemberUsers user, IFileUpload fileUpload, Enum.UserFilesType userImagesType, string fileName, bool isCache)
        {
            ResultModel result = new ResultModel("UploadUserImage", 0, false);
            // A user who is null or has Status false is rejected with code 1001 before anything is
            // built or saved.
            if (user == null || !user.Status)
            {
                result.Set(false, 1001, "未找到您的账户信息！", null, false);
                return result;
            }

            UserFiles data = new UserFiles();
            data.UserID = user.ID;
            data.UserFilesType = userImagesType;


            // A user with no email is stored with an empty UserName, not a null one.
            data.UserName= user.Email??"";

            // fileUpload must not be null because it is used without a check. Only the key of the
            // returned pair is kept.
            var kv = fileUpload.GetValueName();

          

            // This key must be one that UploadHelper.GetInstance accepts. If it is not, DeleteById
            // later fails with 4001 and the record cannot be removed.
            data.UploadMode = kv.Key??"";

            data.FilePath =fileName??"";

            data.IsCache = isCache;

            data.AddTime = TimeHelper.Now;
            // Time and IP come from the current request and its clock, not from the caller.
            data.AddIp = IPUrlHelper.GetIP();


          



            // Insert's return value decides the outcome. Any ID above zero means saved (1005), and
            // zero or a negative value means failed (1006).
            data.ID = UserFilesServices.Insert(data);
            if (data.ID > 0)
            {
                result.Set(true, 1005, "保存成功！", null, false);
            }
            else
            {
                result.Set(false, 1006, "保存失败！", null, false);
            }
            return result;



        }



        public static  ResultModel DeleteById(long id)
        {
            ResultModel result = new ResultModel(Command, 0, false);

            // A record that no longer exists is reported as success (4000). Deleting the same ID
            // twice is therefore not an error, and DeleteList counts it as a success.
            var data = GetModelbyId(id);

            if (data == null)
            {
                result.Set(true, 4000, "该信息已删除！", null, false);
                return result;
            }


         // If no storage matches the stored UploadMode, the method returns 4001 and leaves the
         // record in place.
         var uploadFile=   UploadHelper.GetInstance(data.UploadMode);

            if(uploadFile!=null)
            {
                // The file is removed from storage before the record, so a failed storage delete
                // leaves the record in place and the delete can be retried. The delete result
                // replaces the result, so its message and code are returned as they stand when it
                // fails.
                result= uploadFile.Delete(data.FilePath);
                if(result.success)
                {
                    // Puts back the UserFiles name on the result that Delete returned, before the
                    // record delete sets the final code.
                    result.Set(Command);
                    if (UserFilesServices.DeletebyId(id))
                    {
                        result.Set(true, 4002, "操作成功！", null, false);
                    }
                    else
                    {
                        result.Set(false, 4003, "记录更新失败！", null, false);
                    }

                }
            }
            else
            {
                result.Set(false, 4001, "文件删除失败！", null, false);
            }

            return result;
        }

        /// <summary>
        /// Calls DeleteById on each ID in order. Each delete stands alone: earlier ones are not
        /// undone when a later one fails. Per-ID messages are dropped and only the counts are kept.
        /// </summary>
        public static ResultModel DeleteList(IList<long> idlist)
        {
            ResultModel result = new ResultModel(Command, 0, false);
            // A null or empty list returns 5000 without touching storage.
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 5000, "请选择要删除的信息！", null, false);

                return result;
            }


            int successCount = 0;
            int errorCount = 0;

            foreach (var id in idlist)
            {

               

                if (DeleteById(id).success)
                {
                    successCount++;
                }
                else
                {
                    errorCount++;
                }

            }

            // A mixed outcome still reports success. For IDs 7, 8 and 9 where only 8 fails,
            // successCount is 2 and errorCount is 1, so the result is true with both counts in the
            // message. The code is 0 in every branch, so callers can tell outcomes apart only by
            // success and the message.
            if (successCount > 0 && errorCount > 0)
            {
                result.Set(true, 0, "成功删除" + successCount + "条信息，有" + errorCount + "条删除失败！", null, false);
            }
            else if (errorCount > 0)
            {
                result.Set(false, 0, "删除" + errorCount + "条信息失败！", null, false);
            }
            else if (successCount > 0)
            {
                result.Set(true, 0, "成功删除" + successCount + "条信息！", null, false);
            }
            else
            {
                result.Set(false, 0, "没有要删除的信息！", null, false);
            }




            return result;
        }
        public static UserFiles GetModelbyId(long ID)
        {
            return UserFilesServices.GetModelbyId(ID);
        }

        /// <summary>
        /// Asks for at most one record matching the exact path, ordered by ID ascending. If several
        /// records share a path, the one with the lowest ID is returned.
        /// </summary>
        public static UserFiles GetModelbyFilePath(string filePath)
        {
            var list = GetAllList(1, m => m.FilePath == filePath, m => m.ID);
            if (list != null && list.Count > 0)
            {
                return list.First();
            }

            return null;
        }
    
        /// <summary>
        /// Paged query with one order expression. doCount receives the total match count from the
        /// data service.
        /// </summary>
        public static IList<UserFiles> GetAllList(int pageSize, int pageIndex, out long doCount,
            Expression<Func<UserFiles, object>> linqOrder = null, bool isDesc = false,
            Expression<Func<UserFiles, bool>> linqWhere = null)
        {
            return Lanravia.MySystemData.MySystemDataServiceBase<UserFiles>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }
        /// <summary>
        /// Same as above, except each order expression carries its own bool in the dictionary.
        /// </summary>
        public static IList<UserFiles> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<UserFiles, object>>, bool> linqOrder, Expression<Func<UserFiles, bool>> linqWhere = null)
        {
            return Lanravia.MySystemData.MySystemDataServiceBase<UserFiles>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }
        /// <summary>
        /// Unpaged query. count is passed straight through, and GetModelbyFilePath uses 1 to take a
        /// single row.
        /// </summary>
        public static IList<UserFiles> GetAllList(int count=0, Expression<Func<UserFiles, bool>> linqWhere = null,
           Expression<Func<UserFiles, object>> linqOrder = null, bool isDesc = false)
        {

            return Lanravia.MySystemData.MySystemDataServiceBase<UserFiles>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        public static IList<UserFiles> GetAllList(int count, Expression<Func<UserFiles, bool>> linqWhere, Dictionary<Expression<Func<UserFiles, object>>, bool> linqOrder)
        {

            return Lanravia.MySystemData.MySystemDataServiceBase<UserFiles>.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// Counts the rows that match linqWhere, or all rows when it is null.
        /// </summary>
        public static long GetCount(Expression<Func<UserFiles, bool>> linqWhere = null)
        {

            return Lanravia.MySystemData.MySystemDataServiceBase<UserFiles>.GetCount(linqWhere);
        }


    }


}
