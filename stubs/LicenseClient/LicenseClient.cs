// Stand-in for the maker's licence client library (namespace LicenseClient), which cannot be had here.
// It holds only what the program calls: the command numbers sent to the licence server and the AES
// converter for the licence and mail files. It grants nothing: the licence server decides.
namespace LicenseClient
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Commands of the licence request (NewECRLicense.Command).
    /// </summary>
    public enum EECRCommand
    {
        AktiveLocal = 1,
        AktivateWitch = 2,
        DeAktiveLocal = 3
    }

    /// <summary>
    /// AES (CBC, PKCS7) of a string to Base64 text and back. The key is derived from this
    /// installation's fixed phrase; a random IV leads each encrypted text.
    /// </summary>
    public class AESConverter
    {
        private static readonly byte[] Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("CloudReporter.Config"));

        public string Encrypt(string plainText)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                aes.GenerateIV();
                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(plainText);
                        cs.Write(bytes, 0, bytes.Length);
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public string Decrypt(string cipherText)
        {
            byte[] all = Convert.FromBase64String(cipherText.Trim());
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                byte[] iv = new byte[16];
                Array.Copy(all, iv, 16);
                aes.IV = iv;
                using (ICryptoTransform dec = aes.CreateDecryptor())
                {
                    byte[] plain = dec.TransformFinalBlock(all, 16, all.Length - 16);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }
    }
}
