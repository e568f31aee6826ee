/*
 * Produces lowercase hex MD5 digests and HMAC-SHA1 signatures of UTF-8 text, plus HTML encoding.
 * Both hash methods share ToHex, and both map null input to an empty string before hashing.
 */
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 编码与签名
    /// </summary>
    public static class EncodingHelper
    {
        /// <summary>
        /// MD5（UTF-8，32 位小写十六进制）
        /// </summary>
        public static string GetMd5(string str)
        {
            using (var md5 = MD5.Create())
            {
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? "")));
            }
        }

        /// <summary>
        /// HMAC-SHA1 签名（UTF-8，小写十六进制）
        /// </summary>
        public static string HmacSha1Sign(string data, string key)
        {
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key ?? "")))
            {
                return ToHex(hmac.ComputeHash(Encoding.UTF8.GetBytes(data ?? "")));
            }
        }

        /// <summary>
        /// HTML 编码
        /// </summary>
        public static string HtmlEncode(string str)
        {
            return HttpUtility.HtmlEncode(str);
        }

        /// <summary>
        /// 字节转小写十六进制
        /// </summary>
        static string ToHex(byte[] bytes)
        {
            var sb = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes)
            {
                // "x2" pads each byte to two lowercase digits, so byte 10 becomes "0a" and an MD5
                // result is always 32 characters long.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
