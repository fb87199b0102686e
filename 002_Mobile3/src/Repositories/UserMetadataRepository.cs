using Mobile3.Models;
using Mobile3.Services;
using SQLite;
using System;
using System.Collections.Generic;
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
                return sQLiteConnection.Table<UserMetadata>().FirstOrDefault();
            }
            catch(Exception ex)
            {
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "Email", _cachingService.Email } });
            }
            return default;
        }

        public int InsertOrUpdate(UserMetadata metadata)
        {
            try
            {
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
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "Email", _cachingService.Email } });
            }
            return default;
        }
    }
}
