/*
 * Hashes the UTF-8 bytes of a string with MD5 and writes each of the 16 digest bytes as two
 * lowercase hex digits ("x2"), 32 characters in all; a null text throws from GetBytes.
 */
using System.Security.Cryptography;
using System.Text;

namespace Velleno.Base.Utils
{
    /// <summary>
    /// MD5 摘要
    /// </summary>
    public class Md5Utils
    {
        /// <summary>
        /// 文本 (UTF-8) 的 MD5, 32 位十六进制小写
        /// </summary>
        public static string GetMD5_32(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
