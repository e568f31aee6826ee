/*
 * Maps each RegexEnum value to a fixed pattern and tests input against it. FormValidator.CheckItem
 * calls Validate once for each rule in a RegexValidator until one matches.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// 常用正则验证
    /// </summary>
    public static class RegexHelper
    {
        /// <summary>
        /// 每种正则验证类型的规则
        /// </summary>
        static readonly Dictionary<RegexEnum, string> patterns = new Dictionary<RegexEnum, string>
        {
            { RegexEnum.无验证, "" },
            { RegexEnum.邮箱地址, @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$" },
            { RegexEnum.LoginName, @"^[A-Za-z_][A-Za-z0-9_]{2,17}$" },
            { RegexEnum.UserName, @"^[\u4e00-\u9fa5A-Za-z0-9_]{3,15}$" },
            { RegexEnum.PassWord, @"^[A-Za-z_][A-Za-z0-9_]{0,17}$" },
            { RegexEnum.MobilePhone, @"^1[3-9]\d{9}$" }
        };

        /// <summary>
        /// 输入是否符合该类型的规则；null 不符合，“无验证”总是符合
        /// </summary>
        public static bool Validate(string input, RegexEnum regex, RegexOptions options)
        {
            if (input == null)
            {
                return false;
            }
            // The patterns are anchored with ^ and $, so the whole input must match. LoginName
            // allows 3 to 18 characters, starting with a letter or underscore. PassWord allows 1
            // to 18 characters with the same first character. MobilePhone needs 11 digits starting
            // with 1. A RegexEnum value that has no dictionary entry throws KeyNotFoundException.
            return Regex.IsMatch(input, patterns[regex], options);
        }
    }
}
