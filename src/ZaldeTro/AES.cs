using System.Security.Cryptography;
using System.Text;

namespace ZaldeTro
{
    /// <summary>
    /// AES-128 in ECB mode with PKCS7 padding. The key is the ASCII bytes of a 16-character string.
    /// </summary>
    public static class AES
    {
        public static byte[] Encrypt(byte[] data, string key)
        {
            using (Aes aes = Create(key))
                return aes.EncryptEcb(data, PaddingMode.PKCS7);
        }

        public static byte[] Decrypt(byte[] data, string key)
        {
            using (Aes aes = Create(key))
                return aes.DecryptEcb(data, PaddingMode.PKCS7);
        }

        static Aes Create(string key)
        {
            Aes aes = Aes.Create();
            aes.Key = Encoding.ASCII.GetBytes(key);
            return aes;
        }
    }
}
