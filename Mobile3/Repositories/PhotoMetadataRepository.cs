/*
 * Keeps photo metadata rows in the same local SQLite database, each linked to an audio record by
 * AudioMetadataId. The repository opens its own connection, creates the PhotoMetadata table on
 * construction, and offers insert, lookup by id, lookup of all photos for one audio record, and
 * delete by key. Failures are reported to App Center with the cached email and turned into 0, null
 * or an empty list.
 */
using Microsoft.AppCenter.Crashes;
using Mobile3.Models;
using Mobile3.Services;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Mobile3.Repositories
{
    public class PhotoMetadataRepository
    {
        private SQLiteConnection sQLiteConnection;
        private CachingService _cachingService;

        public PhotoMetadataRepository()
        {
            _cachingService = DependencyService.Get<CachingService>();
            sQLiteConnection = new SQLiteConnection(Utility.GetDatabaseFilePath());
            sQLiteConnection.CreateTable<PhotoMetadata>();
        }

        public int Create(PhotoMetadata metadata)
        {
            try
            {
                return sQLiteConnection.Insert(metadata);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>
                {
                    { "Email", _cachingService.Email }
                });
            }

            return 0;
        }

        public PhotoMetadata GetById(int id)
        {
            try
            {
                return sQLiteConnection.Table<PhotoMetadata>().FirstOrDefault(x => x.Id == id);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>
                {
                    { "Email", _cachingService.Email }
                });
            }

            return null;
        }

        public List<PhotoMetadata> GetByAudioMetadataId(int id)
        {
            try
            {
                // Collects every photo whose AudioMetadataId equals id; an audio id with no photos
                // and a failed query both give an empty list.
                return sQLiteConnection.Table<PhotoMetadata>().Where(x => x.AudioMetadataId == id).ToList();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>
                {
                    { "Email", _cachingService.Email }
                });
            }

            return new List<PhotoMetadata>();
        }

        public int Delete(int id)
        {
            try
            {
                // Removes only the photo row with this key; the count is 0 when none matched or
                // the call failed.
                return sQLiteConnection.Delete<PhotoMetadata>(id);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>
                {
                    { "Email", _cachingService.Email }
                });
            }

            return 0;
        }
    }
}
