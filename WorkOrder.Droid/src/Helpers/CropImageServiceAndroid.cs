using System.Threading.Tasks;
using Android.App;

namespace WorkOrder.Droid.Helpers
{
    /// <summary>
    /// The outcome of cropping an image: whether it was done, and the path of the image.
    /// </summary>
    public class CropResult
    {
        public bool IsSuccess { get; set; }

        public string FilePath { get; set; }
    }

    /// <summary>
    /// The app's image crop service; the work-order screen hands it the activity that shows it.
    /// No cropping screen comes with the app, so an image is handed back as it was taken.
    /// </summary>
    public class CropImageServiceAndroid : ICropImageService
    {
        public static Activity Activity { get; private set; }

        public static void Initialize(Activity activity)
        {
            Activity = activity;
        }

        public Task<CropResult> CropImage(string imagePath, CropRatioType ratioType)
        {
            return Task.FromResult(new CropResult { IsSuccess = true, FilePath = imagePath });
        }
    }
}
