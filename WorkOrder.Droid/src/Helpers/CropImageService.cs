/*
 * Defines an asynchronous contract for cropping the image at a file path, with either no fixed
 * ratio or a square one.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Java.IO;
using System.Threading.Tasks;
using WorkOrder.Droid.Activities;
using WorkOrder.Interface;

namespace WorkOrder.Droid.Helpers
{
    public enum CropRatioType
    {
        None,
        Square
    }

    public interface ICropImageService
    {
        Task<CropResult> CropImage(string imagePath, CropRatioType ratioType);
    }
}
