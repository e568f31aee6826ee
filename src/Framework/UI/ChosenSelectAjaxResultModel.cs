using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 异步搜索选择的一页结果
    /// </summary>
    public class ChosenSelectAjaxResultModel
    {
        /// <summary>
        /// 总条数
        /// </summary>
        public long total { get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        public long pageSize { get; set; }

        /// <summary>
        /// 本页各项
        /// </summary>
        public List<ChosenSelectAjaxModel> data { get; set; }
    }
}
