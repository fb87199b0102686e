/*
 * Builds an upload wrapper for an Android content URI. It asks the content resolver for the item's
 * display name and size, then opens an input stream on the same URI. The filename given to the
 * constructor is passed to the base class, while the wrapper's name comes from the query or the
 * URI.
 */
using Android.Content;
using Android.Database;
using Android.Net;
using Android.Provider;
using Mobile3.Upload.Model;
namespace Mobile3.Droid.ContentResolvers
{
    public class ContentUriWrapperFactory : AbsFileInfoWrapperFactory
    {
        Android.Net.Uri uri;
        ContentResolver contentResolver;

        public ContentUriWrapperFactory(string filename, Android.Net.Uri uri, ContentResolver contentResolver) : base(filename)
        {
            this.uri = uri;
            this.contentResolver = contentResolver;
        }

        public override IFileInfoWrapper createFileInfoWrapper()
        {
            string displayName;
            long size;
            string[] projection =
                          {
                             MediaStore.MediaColumns.DisplayName,
                             MediaStore.MediaColumns.Size
                          };
            // Asks only for the two columns the wrapper needs; a null cursor takes the else
            // branch.
            ICursor cursor = contentResolver.Query(uri, projection, null, null, null);

            if (cursor != null)
            {
                int nameIndex = cursor.GetColumnIndex(MediaStore.MediaColumns.DisplayName);
                int sizeIndex = cursor.GetColumnIndex(MediaStore.MediaColumns.Size);
                // Only the first row is read, and the cursor is closed before the stream is
                // opened.
                cursor.MoveToFirst();
                displayName = cursor.GetString(nameIndex);
                size = cursor.GetLong(sizeIndex);
                cursor.Close();
            }
            else
            {
                displayName = uri.LastPathSegment;
                // No size is known without a cursor, so a length of 1 is used.
                size = 1;
            }

            string extension = "";
            if (displayName.Contains("."))
            {
                // Takes the text from the last dot on, dot included: "report.final.pdf" gives
                // ".pdf"; a name without a dot keeps the empty extension.
                extension = displayName.Substring(displayName.LastIndexOf('.'));
            }
            // The stream is opened here and held by the wrapper for CreateStream.
            return new ContentUriWrapper(displayName, extension, size, contentResolver.OpenInputStream(uri));
        }
    }
}
