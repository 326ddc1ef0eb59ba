using UnityEngine;
using System.Text;
using System.Security.Cryptography;

namespace PriraRen.SaveLoad.Cryptography {
    public class Encryption {
        // Private key for added security 
        const string privateKey = "PRIVATE_KEY_PLACEHOLDER_0123456789";

        public Encryption() {
        }

        /// <summary>
        /// Encrypt data using private key
        /// </summary>
        /// <param name="toEncrypt">Data to encrypt</param>
        public static string EncryptData(string toEncrypt)
        {
            /* I use Rijndael because it does well at protecting from Known Plaintext, Distinguishing Plaintext, and Ciphertext Only attacks, has a simple key scheme, and has good speed. */
            RijndaelManaged rijndaelCipher = CreateRijndaelManaged();
            // Null input throws here.
            byte[] toEncryptBytes = Encoding.UTF8.GetBytes(toEncrypt);

            ICryptoTransform transform = rijndaelCipher.CreateEncryptor();

            // PKCS7 always pads to the next whole 16-byte block. For example, 5 bytes become 16
            // and 16 bytes become 32, and 16 bytes encode to 24 Base64 characters.
            byte[] encryptedData = transform.TransformFinalBlock(toEncryptBytes, 0, toEncryptBytes.Length);

            return System.Convert.ToBase64String(encryptedData, 0, encryptedData.Length);
        }

        /// <summary>
        /// Decrypt save data using private key
        /// </summary>
        /// <param name="toDecrypt">Data to decrypt</param>
        /// <returns></returns>
        public static string DecryptData(string toDecrypt)
        {
            RijndaelManaged rijndaelCipher = CreateRijndaelManaged();

            // Throws FormatException on text that is not Base64. Data that is corrupt or was
            // encrypted differently can fail the padding check below.
            byte[] encryptedData = System.Convert.FromBase64String(toDecrypt);

            ICryptoTransform transform = rijndaelCipher.CreateDecryptor();

            byte[] decryptedData = transform.TransformFinalBlock(encryptedData, 0, encryptedData.Length);

            return Encoding.UTF8.GetString(decryptedData);
        }

        static RijndaelManaged CreateRijndaelManaged()
        {
            byte[] keyArray = Encoding.UTF8.GetBytes(privateKey);

            RijndaelManaged rijndaelCipher = new RijndaelManaged();
            byte[] key = new byte[16];
            // Only the first 16 UTF-8 bytes of privateKey are used, which gives a 128-bit key. A
            // shorter key makes Array.Copy throw.
            System.Array.Copy(keyArray, 0, key, 0, 16);
            rijndaelCipher.Key = key;
            // Changing the key bytes, IV, mode or padding makes strings saved earlier
            // undecryptable.
            rijndaelCipher.IV = key;
            rijndaelCipher.Mode = CipherMode.CBC;
            rijndaelCipher.Padding = PaddingMode.PKCS7;

            return rijndaelCipher;
        }
    }
}
