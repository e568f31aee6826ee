/*
 * Builds the result that API actions return: a command name, a language ID, a success flag, a
 * result code, a message, any content, and a re-login flag. Constructors fix the name and
 * optionally lang and reLogin. The Set overloads then fill in the outcome and return the same
 * instance, so calls chain, e.g. new ResultModel("x").Set(true, 0, "ok", data). Each wider Set
 * overload delegates to a narrower one, so success, code and showMessage are only ever assigned in
 * one place.
 */
namespace Lanravia
{
    /// <summary>
    /// 操作结果（接口返回值）
    /// </summary>
    public class ResultModel
    {
        /// <summary>
        /// 命令名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 语言ID
        /// </summary>
        public long lang { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool success { get; set; }

        /// <summary>
        /// 结果代码
        /// </summary>
        public int code { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string showMessage { get; set; }

        /// <summary>
        /// 返回内容
        /// </summary>
        public dynamic content { get; set; }

        /// <summary>
        /// 是否需要重新登录
        /// </summary>
        public bool reLogin { get; set; }

        /// <summary>
        /// 创建
        /// </summary>
        public ResultModel(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// 创建（指定语言）
        /// </summary>
        public ResultModel(string name, long lang)
        {
            this.name = name;
            this.lang = lang;
        }

        /// <summary>
        /// 创建（指定语言与是否需要重新登录）
        /// </summary>
        public ResultModel(string name, long lang, bool reLogin)
        {
            this.name = name;
            this.lang = lang;
            this.reLogin = reLogin;
        }

        /// <summary>
        /// 设置结果
        /// </summary>
        public ResultModel Set(bool success, int code, string message)
        {
            this.success = success;
            this.code = code;
            showMessage = message;
            return this;
        }

        /// <summary>
        /// 设置结果与返回内容
        /// </summary>
        public ResultModel Set(bool success, int code, string message, object content)
        {
            // Reuses the three-field overload for success, code and message. Content stays null
            // when only the three-argument overload is called.
            Set(success, code, message);
            this.content = content;
            return this;
        }

        /// <summary>
        /// 设置结果、返回内容与是否需要重新登录
        /// </summary>
        public ResultModel Set(bool success, int code, string message, object content, bool reLogin)
        {
            // Chains through both narrower overloads, then sets reLogin, overwriting whatever
            // value the constructor was given.
            Set(success, code, message, content);
            this.reLogin = reLogin;
            return this;
        }

        /// <summary>
        /// 设置语言（提示信息保持原文）
        /// </summary>
        public ResultModel Set(long lang)
        {
            this.lang = lang;
            return this;
        }

        /// <summary>
        /// 设置命令名
        /// </summary>
        public ResultModel Set(string name)
        {
            this.name = name;
            return this;
        }

        /// <summary>
        /// 设置为当前请求提交的语言（参数 lang）
        /// </summary>
        public ResultModel SetCurrentPostLang()
        {
            // Takes the request parameter lang through RequestHelper.GetInt with 0 passed as the
            // default, then widens it to long and stores it through Set(long). No other field
            // changes.
            return Set((long)RequestHelper.GetInt("lang", 0));
        }
    }
}
