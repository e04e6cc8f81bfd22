/*
 * Hashes a string's Encoding.Default bytes with MD5 and returns 32 uppercase hex digits, so
 * results can differ where the default encoding differs.
 */
using System.Security.Cryptography;
using System.Text;

namespace AlleTec.src
{
    class Crypto
    {
        public static string MD5ToHex(string input)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] bytes = Encoding.Default.GetBytes(input);
            byte[] hash = md5.ComputeHash(bytes);
            md5.Dispose();

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
