/*
 * Serves captcha images for a fixed set of five form names. For each request it draws a
 * four-character code from a reduced alphabet using a cryptographic random generator and stores it
 * in session under the form name plus "code". It then renders the code as an uncached PNG with
 * pale noise lines and jittered glyphs. UserConfigHelper clears the userlogincode entry that this
 * handler writes for the login form.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.SessionState;

namespace Lanravia
{
    /// <summary>
    /// 图形验证码：yzcode.ashx?name=表单名，生成4位验证码图片（PNG），
    /// 验证码存入 Session[表单名 + "code"]
    /// </summary>
    public class YzCodeHandler : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// 可用的表单名
        /// </summary>
        static readonly string[] names = { "userlogin", "userreg", "userforget", "usereditinfo", "usereditemail" };

        /// <summary>
        /// 验证码字符（去掉易混淆的 0 O 1 I L）
        /// </summary>
        const string chars = "23456789ABCDEFGHJKMNPQRSTUVWXYZ";

        /// <summary>
        /// 可复用
        /// </summary>
        public bool IsReusable
        {
            // The handler keeps no per-request state in fields, only static read-only data, so
            // ASP.NET may reuse one instance across requests.
            get { return true; }
        }

        /// <summary>
        /// 输出验证码图片
        /// </summary>
        public void ProcessRequest(System.Web.HttpContext context)
        {
            string name = context.Request.QueryString["name"];
            // A missing name arrives as null, which Contains does not match, so it also gets a 404
            // with an empty body.
            if (!names.Contains(name))
            {
                context.Response.StatusCode = 404;
                return;
            }

            string code = NewCode(4);
            // Each request overwrites the previous code for that form, so only the image served
            // most recently matches.
            context.Session[name + "code"] = code;

            context.Response.ContentType = "image/png";
            // NoCache stops browsers and proxies from reusing an image whose code is no longer the
            // one held in session.
            context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            context.Response.BinaryWrite(Draw(code));
        }

        /// <summary>
        /// 生成随机验证码
        /// </summary>
        static string NewCode(int length)
        {
            byte[] bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            // Each random byte picks a character by b % 31. For example, byte 200 gives 200 % 31 =
            // 14, and index 14 of the alphabet is G.
            return new string(bytes.Select(b => chars[b % chars.Length]).ToArray());
        }

        /// <summary>
        /// 画验证码图片
        /// </summary>
        static byte[] Draw(string code)
        {
            // System.Random drives only the visual noise; the code itself comes from NewCode.
            var random = new Random();
            using (var bitmap = new Bitmap(120, 40))
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 24, FontStyle.Bold, GraphicsUnit.Pixel))
            using (var stream = new MemoryStream())
            {
                g.Clear(Color.White);
                // Six lines in pale colours (each channel 150–219) are drawn first, so the darker
                // text (each channel 0–119) drawn on top stays readable.
                for (int i = 0; i < 6; i++)
                {
                    using (var pen = new Pen(Color.FromArgb(random.Next(150, 220), random.Next(150, 220), random.Next(150, 220))))
                    {
                        g.DrawLine(pen, random.Next(120), random.Next(40), random.Next(120), random.Next(40));
                    }
                }
                for (int i = 0; i < code.Length; i++)
                {
                    using (var brush = new SolidBrush(Color.FromArgb(random.Next(0, 120), random.Next(0, 120), random.Next(0, 120))))
                    {
                        // Glyphs sit 27 pixels apart starting at x=8, so the fourth starts at 8 +
                        // 3 × 27 = 89, inside the 120-pixel-wide bitmap. The y offset varies from
                        // 2 to 9.
                        g.DrawString(code[i].ToString(), font, brush, 8 + i * 27, random.Next(2, 10));
                    }
                }
                bitmap.Save(stream, ImageFormat.Png);
                // ToArray copies the encoded PNG out before the using blocks dispose the stream
                // and the bitmap.
                return stream.ToArray();
            }
        }
    }
}
