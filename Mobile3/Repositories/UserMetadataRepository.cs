using Microsoft.AppCenter.Crashes;
using Mobile3.Models;
using Mobile3.Services;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;

namespace Mobile3.Repositories
{
    public class UserMetadataRepository
    {
        private SQLiteConnection sQLiteConnection;
        private CachingService _cachingService = DependencyService.Get<CachingService>();

        public UserMetadataRepository()
        {
            sQLiteConnection = new SQLiteConnection(Utility.GetDatabaseFilePath());
#if DEBUG
            sQLiteConnection.DropTable<UserMetadata>();
#endif
            sQLiteConnection.CreateTable<UserMetadata>();
        }

        public UserMetadata Get()
        {
            try
            {
                var userMetadata = sQLiteConnection.Table<UserMetadata>().FirstOrDefault();
                if (userMetadata != null)
                {
                    userMetadata.Password = DecryptPassword(userMetadata.Password);
                }
                return userMetadata;
            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Email", _cachingService.Email } });
            }
            return default;
        }

        public int InsertOrUpdate(UserMetadata metadata)
        {
            var password = metadata.Password;
            try
            {
                // The password is stored encrypted; the caller's object keeps the plain text.
                metadata.Password = EncryptPassword(password);
                if (sQLiteConnection.Table<UserMetadata>().FirstOrDefault() == null)
                {
                    return sQLiteConnection.Insert(metadata);
                }
                else
                {
                    return sQLiteConnection.Update(metadata);
                }
            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex, new Dictionary<string, string> { { "Email", _cachingService.Email } });
            }
            finally
            {
                metadata.Password = password;
            }
            return default;
        }

        const string EncryptedPrefix = "enc:";

        public static bool IsEncrypted(string password)
        {
            return password != null && password.StartsWith(EncryptedPrefix);
        }

        /// <summary>
        /// AES with this device's key, kept in the app's own folder; the result is "enc:" and the
        /// base64 of the IV and cipher text.
        /// </summary>
        public static string EncryptPassword(string password)
        {
            if (password == null || IsEncrypted(password))
            {
                return password;
            }

            using (var aes = Aes.Create())
            {
                aes.Key = GetDeviceKey();
                aes.GenerateIV();
                var plain = Encoding.UTF8.GetBytes(password);
                var cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                var ivAndCipher = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(ivAndCipher, 0);
                cipher.CopyTo(ivAndCipher, aes.IV.Length);
                return EncryptedPrefix + Convert.ToBase64String(ivAndCipher);
            }
        }

        /// <summary>
        /// Plain text passwords, stored before the accounts were encrypted, are returned as they are.
        /// </summary>
        public static string DecryptPassword(string password)
        {
            if (!IsEncrypted(password))
            {
                return password;
            }

            var ivAndCipher = Convert.FromBase64String(password.Substring(EncryptedPrefix.Length));
            using (var aes = Aes.Create())
            {
                aes.Key = GetDeviceKey();
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(ivAndCipher, iv, iv.Length);
                aes.IV = iv;
                var plain = aes.CreateDecryptor().TransformFinalBlock(ivAndCipher, iv.Length, ivAndCipher.Length - iv.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }

        static byte[] GetDeviceKey()
        {
            var keyPath = Path.Combine(Path.GetDirectoryName(Utility.GetDatabaseFilePath()), "account.key");
            if (!File.Exists(keyPath))
            {
                var key = new byte[32];
                using (var random = RandomNumberGenerator.Create())
                {
                    random.GetBytes(key);
                }
                File.WriteAllBytes(keyPath, key);
            }
            return File.ReadAllBytes(keyPath);
        }
    }
}
