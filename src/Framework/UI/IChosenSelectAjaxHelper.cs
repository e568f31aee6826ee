using System.Collections.Generic;
using System.Web.Http;

namespace Lanravia
{
    /// <summary>
    /// 异步搜索选择的接口基类：子类是一个 Web API 控制器，由 GetRegUrl 注册路由，
    /// 表单用 GetApiUrl 取搜索地址、用 GetTitleSelectedList 显示已选项、用 HasItems 校验提交值
    /// </summary>
    [ChosenSelectAjaxConfiguration]
    public abstract class IChosenSelectAjaxHelper : ApiController
    {
        /// <summary>
        /// 拼接在接口地址后的参数，如 webId=1
        /// </summary>
        public string ApiParams { get; private set; } = "";

        /// <summary>
        /// 设置拼接在接口地址后的参数
        /// </summary>
        [NonAction]
        public void SetApiParams(string apiParams)
        {
            ApiParams = apiParams ?? "";
        }

        /// <summary>
        /// 搜索接口地址
        /// </summary>
        [NonAction]
        public abstract string GetApiUrl();

        /// <summary>
        /// 路由模板与控制器名
        /// </summary>
        [NonAction]
        public abstract KeyValuePair<string, string> GetRegUrl();

        /// <summary>
        /// 按关键词分页搜索
        /// </summary>
        public abstract ResultModel GetChosenSelectAjaxList(long webId, string keyWord = "", IList<ChosenSelectAjaxModel> selected = null, int page = 1, int limit = 10);

        /// <summary>
        /// 逗号分隔的各项是否都存在
        /// </summary>
        [NonAction]
        public abstract bool HasItems(string IdList);

        /// <summary>
        /// 该项是否存在
        /// </summary>
        [NonAction]
        public abstract bool HasItem(string Id);

        /// <summary>
        /// 逗号分隔的各项（已选）
        /// </summary>
        [NonAction]
        public abstract IList<ChosenSelectAjaxModel> GetTitleSelectedList(string IdList);
    }
}
