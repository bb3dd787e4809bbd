using System;
using System.Security.Cryptography;
using System.Text;

namespace TalreLia.IOUtility
{
    /// <summary>
    /// Keeps a bool in UnityEngine.PlayerPrefs as a SHA-256 hash of key and value, never as plain
    /// text. A missing or altered entry loads as the default.
    /// </summary>
    public static class PlayerPrefs
    {
        public static void SaveEncryptedBool(string key, bool value)
        {
            UnityEngine.PlayerPrefs.SetString(key, Hash(key, value));
        }

        public static bool LoadEncryptedBool(string key, bool defaultValue)
        {
            string saved = UnityEngine.PlayerPrefs.GetString(key, string.Empty);
            if (saved == Hash(key, true))
            {
                return true;
            }
            if (saved == Hash(key, false))
            {
                return false;
            }
            return defaultValue;
        }

        private static string Hash(string key, bool value)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(key + ":" + value));
            return Convert.ToHexString(hash);
        }
    }
}
