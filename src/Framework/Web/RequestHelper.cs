/*
 * Reads an integer from the query string, falling back to the form of the current request.
 */
namespace Lanravia
{
    /// <summary>
    /// 地址参数或表单参数读取
    /// </summary>
    public static class RequestHelper
    {
        /// <summary>
        /// 取整数（先地址参数后表单），没有或不能转换时返回默认值
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0)
        {
            var request = System.Web.HttpContext.Current?.Request;
            int value;
            // The form is read only when the query key is absent, so a present but invalid query
            // value like "x" gives the default even when the form holds a number.
            return int.TryParse(request?.QueryString[key] ?? request?.Form[key], out value) ? value : defaultValue;
        }
    }
}
