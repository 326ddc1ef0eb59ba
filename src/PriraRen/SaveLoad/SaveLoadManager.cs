using System.IO;
using UnityEngine;
using PriraRen.SaveLoad.Cryptography;

namespace PriraRen.SaveLoad
{
    /// <summary>
    /// Saves and loads text files under Application.persistentDataPath, encrypted on request.
    /// </summary>
    public static class SaveLoadManager
    {
        public static void SaveFile(string a_fileName, string a_text, bool a_encrypt)
        {
            File.WriteAllText(GetPath(a_fileName), a_encrypt ? Encryption.EncryptData(a_text) : a_text);
        }

        /// <summary>
        /// Returns null when the file is absent. a_encrypted must match the flag it was saved with.
        /// </summary>
        public static string LoadFile(string a_fileName, bool a_encrypted)
        {
            string t_path = GetPath(a_fileName);
            if (!File.Exists(t_path))
            {
                return null;
            }
            string t_text = File.ReadAllText(t_path);
            return a_encrypted ? Encryption.DecryptData(t_text) : t_text;
        }

        private static string GetPath(string a_fileName)
        {
            return Path.Combine(Application.persistentDataPath, a_fileName);
        }
    }
}
