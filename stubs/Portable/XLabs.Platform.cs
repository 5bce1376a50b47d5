// Stand-in for XLabs.Platform (portable parts): the device with its display and
// camera (a device: the picture is the image file of DeviceSettings.CameraImage), secure storage
// and the app interfaces MainActivity registers. The Android parts are in stubs/Droid.
using System;
using System.IO;
using System.Threading.Tasks;
using Stubs;
using XLabs.Platform.Services.Media;

namespace XLabs.Platform.Device
{
    public interface IDevice
    {
        string Id { get; }

        string Name { get; }

        string Manufacturer { get; }

        string FirmwareVersion { get; }

        IDisplay Display { get; }

        IMediaPicker MediaPicker { get; }
    }

    /// <summary>
    /// The screen; nothing in the app reads from it.
    /// </summary>
    public interface IDisplay
    {
    }
}

namespace XLabs.Platform.Services
{
    /// <summary>
    /// Secure storage; the app only registers it.
    /// </summary>
    public interface ISecureStorage
    {
    }
}

namespace XLabs.Platform.Mvvm
{
    public interface IXFormsApp
    {
    }

    public interface IXFormsApp<T> : IXFormsApp
    {
        T AppContext { get; set; }
    }
}

namespace XLabs.Platform.Services.Media
{
    public enum CameraDevice
    {
        Rear,
        Front
    }

    public class CameraMediaStorageOptions
    {
        public CameraDevice DefaultCamera { get; set; }

        public int? MaxPixelDimension { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    public interface IMediaPicker
    {
        Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options);
    }

    /// <summary>
    /// The camera: a photo is a copy of DeviceSettings.CameraImage in the app's Pictures folder
    /// (not resized); with no image the user backs out, and the task is cancelled.
    /// </summary>
    public class MediaPicker : IMediaPicker
    {
        public Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options)
        {
            string image = DeviceSettings.CameraImage;
            if (string.IsNullOrEmpty(image))
                return Task.FromCanceled<MediaFile>(new System.Threading.CancellationToken(true));

            string folder = System.IO.Path.Combine(DeviceSettings.DataFolder, "Pictures");
            Directory.CreateDirectory(folder);
            string path = System.IO.Path.Combine(folder, "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + System.IO.Path.GetExtension(image));
            File.Copy(image, path, true);
            Console.WriteLine("[camera] photo " + path);
            return Task.FromResult(new MediaFile(path));
        }
    }
}
