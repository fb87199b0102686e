/*
 * Opens the app's SQLite database and encrypts, in place, each stored UserMetadata password that
 * UserMetadataRepository does not already report as encrypted.
 */
using Mobile3.Models;
using Mobile3.Repositories;
using SQLite;

namespace Mobile3.Droid.Library
{
    public class DatabaseManager
    {
        public static DatabaseManager Instance { get; } = new DatabaseManager();

        /// <summary>
        /// Encrypts the stored password of the saved login, which earlier versions kept as plain text.
        /// </summary>
        public void EncryptAccounts()
        {
            var connection = new SQLiteConnection(Utility.GetDatabaseFilePath());
            // Creates the table if it is missing, so the query below also works on a database that
            // never held a login.
            connection.CreateTable<UserMetadata>();
            foreach (var userMetadata in connection.Table<UserMetadata>().ToList())
            {
                // Skipping values that are already encrypted keeps a second run from encrypting a
                // password twice.
                if (!UserMetadataRepository.IsEncrypted(userMetadata.Password))
                {
                    userMetadata.Password = UserMetadataRepository.EncryptPassword(userMetadata.Password);
                    connection.Update(userMetadata);
                }
            }
            connection.Close();
        }
    }
}
