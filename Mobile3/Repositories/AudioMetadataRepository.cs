/*
 * Stores audio metadata records in a local SQLite table through sqlite-net, with create, read-all,
 * read-by-id, update and delete. Each instance opens its own connection to the file from
 * Utility.GetDatabaseFilePath and ensures the AudioMetadata table exists before any call. Every
 * operation catches all exceptions, reports them to App Center with the cached email attached, and
 * returns a neutral value instead of throwing. Callers therefore get 0, null or an empty list both
 * when nothing matched and when the database failed.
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
    public class AudioMetadataRepository
    {
        private SQLiteConnection sQLiteConnection;
        private CachingService _cachingService;

        public AudioMetadataRepository()
        {
            _cachingService = DependencyService.Get<CachingService>();
            sQLiteConnection = new SQLiteConnection(Utility.GetDatabaseFilePath());
            // CreateTable creates the table when it is absent and adds any columns the model has
            // gained, so the constructor must finish before any method below touches the table.
            sQLiteConnection.CreateTable<AudioMetadata>();
        }

        public int Create(AudioMetadata audioMetadata)
        {
            try
            {
                return sQLiteConnection.Insert(audioMetadata);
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

        public List<AudioMetadata> GetAll()
        {
            try
            {
                return sQLiteConnection.Table<AudioMetadata>().ToList();
            }
            catch (Exception e)
            {
                Crashes.TrackError(e, new Dictionary<string, string>
                {
                    { "Email", _cachingService.Email }
                });
            }

            return new List<AudioMetadata>();
        }

        public AudioMetadata GetById(int id)
        {
            try
            {
                // FirstOrDefault gives null when no row has this id, which is the same value
                // returned after a caught failure.
                return sQLiteConnection.Table<AudioMetadata>().FirstOrDefault(x => x.Id == id);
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

        public int Update(AudioMetadata audioMetadata)
        {
            try
            {
                return sQLiteConnection.Update(audioMetadata);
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

        public int Delete(int id)
        {
            try
            {
                // Deletes by primary key and returns the number of rows removed, 0 both when no
                // row had that key and after a failure.
                return sQLiteConnection.Delete<AudioMetadata>(id);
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
