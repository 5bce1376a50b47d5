// Stand-in for PCLStorage: FileSystem.Current.LocalStorage is the app's data folder
// (DeviceSettings.DataFolder), with real files. ReadAllTextAsync and WriteAllTextAsync are IFile
// members here, as the app calls them without a using of PCLStorage.
using System.IO;
using System.Threading.Tasks;
using Stubs;

namespace PCLStorage
{
    public enum CreationCollisionOption
    {
        ReplaceExisting
    }

    public interface IFileSystem
    {
        IFolder LocalStorage { get; }
    }

    public interface IFolder
    {
        Task<IFile> GetFileAsync(string name);

        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
    }

    public interface IFile
    {
        string Path { get; }

        Task<string> ReadAllTextAsync();

        Task WriteAllTextAsync(string contents);
    }

    public class FileSystem : IFileSystem
    {
        public static IFileSystem Current { get; } = new FileSystem();

        public IFolder LocalStorage
        {
            get { return new LocalFolder(); }
        }

        private class LocalFolder : IFolder
        {
            public Task<IFile> GetFileAsync(string name)
            {
                string path = System.IO.Path.Combine(DeviceSettings.DataFolder, name);
                if (!File.Exists(path))
                    throw new FileNotFoundException("File does not exist: " + path, path);
                return Task.FromResult<IFile>(new LocalFile(path));
            }

            /// <summary>
            /// The option is ignored in this stub, so an existing file is always emptied. That
            /// matches ReplaceExisting in PCLStorage, whose other options (GenerateUniqueName,
            /// FailIfExists, OpenIfExists) do not exist here.
            /// </summary>
            public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
            {
                string path = System.IO.Path.Combine(DeviceSettings.DataFolder, desiredName);
                File.WriteAllText(path, string.Empty);
                return Task.FromResult<IFile>(new LocalFile(path));
            }
        }

        private class LocalFile : IFile
        {
            public LocalFile(string path)
            {
                Path = path;
            }

            public string Path { get; private set; }

            public Task<string> ReadAllTextAsync()
            {
                return Task.FromResult(File.ReadAllText(Path));
            }

            public Task WriteAllTextAsync(string contents)
            {
                File.WriteAllText(Path, contents);
                return Task.CompletedTask;
            }
        }
    }
}
