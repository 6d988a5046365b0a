using Android.Content;

namespace WorkOrder.Droid.Helpers
{
    /// <summary>
    /// The file-system path of a photo the camera wrote to a file Uri.
    /// </summary>
    public static class RealPathHelper
    {
        public static string GetPath(Context context, Android.Net.Uri uri)
        {
            return uri.Path;
        }
    }

    /// <summary>
    /// The file-system path of an image picked from the gallery; a file Uri carries it as its
    /// path, a content Uri in the media store's data column.
    /// </summary>
    public static class RealPathUtil
    {
        public static string getRealPath(Context context, Android.Net.Uri uri)
        {
            if (uri.Scheme == "file")
            {
                return uri.Path;
            }
            string[] projection = { Android.Provider.MediaStore.Images.Media.InterfaceConsts.Data };
            using (Android.Database.ICursor cursor = context.ContentResolver.Query(uri, projection, null, null, null))
            {
                if (cursor == null || !cursor.MoveToFirst())
                {
                    return null;
                }
                return cursor.GetString(cursor.GetColumnIndexOrThrow(projection[0]));
            }
        }
    }
}
