/*
 * Truncates text to a display width in which characters above code 127 count as two.
 */
namespace Lanravia
{
    /// <summary>
    /// 字符串处理
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// 截取到不超过 maxLength 的长度（非 ASCII 字符按 2 计）
        /// </summary>
        public static string GetLength2(string str, int maxLength)
        {
            if (str == null)
            {
                return null;
            }
            int length = 0;
            for (int i = 0; i < str.Length; i++)
            {
                // For "ab中c" with maxLength 3 the widths run 1, 2, 4, so the loop stops at index 2
                // and returns "ab"; a wide character is never cut in half.
                length += str[i] > 127 ? 2 : 1;
                if (length > maxLength)
                {
                    return str.Substring(0, i);
                }
            }
            return str;
        }
    }
}
