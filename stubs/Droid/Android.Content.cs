// Stand-in for Android.Content and Android.Content.PM (Mono.Android): Context (with its package name
// and the notification service), Intent with string extras and launch flags, BroadcastReceiver, shared preferences kept in a file per name
// (DeviceSettings.DataFolder/shared_prefs/NAME.json), FileCreationMode and ScreenOrientation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Android.App;
using Android.OS;
using Stubs;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    public abstract class Context
    {
        public const string NotificationService = "notification";

        public string PackageName
        {
            // A fixed name here, where Android gives the app's own package from its manifest.
            get { return "com.mive.rel"; }
        }

        public Context ApplicationContext
        {
            get { return AndroidSystem.Application; }
        }

        /// <summary>
        /// The notification manager for NotificationService; null for a service this phone lacks.
        /// </summary>
        public object GetSystemService(string name)
        {
            return name == NotificationService ? AndroidSystem.NotificationManager : null;
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            // The mode is ignored and each call makes a new object, while Android returns one
            // shared instance per name.
            return new SharedPreferences(name);
        }

        /// <summary>
        /// The activity starts once the current main-thread work is done.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            AndroidSystem.Post(() => AndroidSystem.Launch(intent, null, -1));
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 32768,
        NewTask = 268435456
    }

    public class Intent
    {
        public Intent()
        {
        }

        public Intent(Context packageContext, Type type)
        {
            ActivityType = type;
        }

        internal Type ActivityType { get; private set; }

        internal ActivityFlags Flags { get; private set; }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Bundle Extras { get; } = new Bundle();

        public Intent PutExtra(string name, string value)
        {
            Extras.PutString(name, value);
            return this;
        }

        public string GetStringExtra(string name)
        {
            return Extras.GetString(name);
        }
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        bool Commit();

        void Apply();
    }

    internal class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        private static readonly object _fileLock = new object();
        private readonly Dictionary<string, string> _changes = new Dictionary<string, string>();
        private readonly string _path;

        public SharedPreferences(string name)
        {
            _path = Path.Combine(DeviceSettings.DataFolder, "shared_prefs", name + ".json");
        }

        public string GetString(string key, string defValue)
        {
            string value;
            lock (_fileLock)
                return Load().TryGetValue(key, out value) ? value : defValue;
        }

        public ISharedPreferencesEditor Edit()
        {
            // Edit returns this same object, so all edits share pending changes, while Android
            // gives a new editor each time.
            return this;
        }

        public ISharedPreferencesEditor PutString(string key, string value)
        {
            _changes[key] = value;
            return this;
        }

        public bool Commit()
        {
            lock (_fileLock)
            {
                var values = Load();
                foreach (var change in _changes)
                    values[change.Key] = change.Value;
                _changes.Clear();
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.WriteAllText(_path, JsonSerializer.Serialize(values));
            }
            return true;
        }

        public void Apply()
        {
            // Writes the file at once, while Android's Apply updates memory and writes to disk in
            // the background.
            Commit();
        }

        private Dictionary<string, string> Load()
        {
            return File.Exists(_path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_path)) : new Dictionary<string, string>();
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1
    }
}
