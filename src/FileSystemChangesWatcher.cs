namespace Cydebex.Interop
{
    /// <summary>
    /// Non-generic watcher whose events carry a plain FileSystemChangeFile. Path and filter go
    /// straight to the base.
    /// </summary>
    public class FileSystemChangesWatcher : FileSystemChangesWatcher<FileSystemChangeFile>
    {
        public FileSystemChangesWatcher(string path, string filter) : base(path, filter)
        {
        }
    }
}

namespace Cydebex.Interop
{
    /// <summary>
    /// Watches the files of a folder, creating the folder when it is missing, and calls OnChanged
    /// with the T registered for a changed file's full path. Files not registered are passed over.
    /// </summary>
    public class FileSystemChangesWatcher<T> : System.IDisposable where T : FileSystemChangeFile
    {
        private readonly System.IO.FileSystemWatcher _watcher;
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, T> _files = new System.Collections.Concurrent.ConcurrentDictionary<string, T>();

        public FileSystemChangesWatcher(string path, string filter)
        {
            Path = System.IO.Path.GetFullPath(path);
            System.IO.Directory.CreateDirectory(Path);
            _watcher = new System.IO.FileSystemWatcher(Path, filter) { NotifyFilter = System.IO.NotifyFilters.LastWrite | System.IO.NotifyFilters.Size };
            _watcher.Changed += (sender, e) =>
            {
                if (_files.TryGetValue(e.FullPath, out var file))
                    OnChanged(new FileSystemChangeEventArgs<T> { File = file });
            };
            _watcher.EnableRaisingEvents = true;
        }

        public string Path { get; }

        /// <summary>
        /// Registers a file of the folder, by its full path.
        /// </summary>
        public void Add(T file)
        {
            _files[System.IO.Path.GetFullPath(file.FullPath)] = file;
        }

        protected virtual void OnChanged(FileSystemChangeEventArgs<T> e)
        {
        }

        public void Dispose() => _watcher.Dispose();
    }
}
