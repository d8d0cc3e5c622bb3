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
    /// with the T registered for a changed file's full path, once the file has been quiet for
    /// half a second (an editor's save is several writes). Files not registered are passed over.
    /// </summary>
    public class FileSystemChangesWatcher<T> : System.IDisposable where T : FileSystemChangeFile
    {
        private const int Quiet = 500;

        private readonly System.IO.FileSystemWatcher _watcher;
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, T> _files = new System.Collections.Concurrent.ConcurrentDictionary<string, T>();
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, System.DateTime> _written = new System.Collections.Concurrent.ConcurrentDictionary<string, System.DateTime>();
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, System.Threading.Timer> _timers = new System.Collections.Concurrent.ConcurrentDictionary<string, System.Threading.Timer>();

        public FileSystemChangesWatcher(string path, string filter)
        {
            Path = System.IO.Path.GetFullPath(path);
            System.IO.Directory.CreateDirectory(Path);
            _watcher = new System.IO.FileSystemWatcher(Path, filter) { NotifyFilter = System.IO.NotifyFilters.LastWrite | System.IO.NotifyFilters.Size };
            _watcher.Changed += (sender, e) =>
            {
                if (!_files.TryGetValue(e.FullPath, out var file)) return;
                _timers.AddOrUpdate(e.FullPath,
                    _ => new System.Threading.Timer(state => Raise(file), null, Quiet, System.Threading.Timeout.Infinite),
                    (_, timer) => { timer.Change(Quiet, System.Threading.Timeout.Infinite); return timer; });
            };
            _watcher.EnableRaisingEvents = true;
        }

        public string Path { get; }

        /// <summary>
        /// Registers a file of the folder, by its full path.
        /// </summary>
        public void Add(T file)
        {
            var path = System.IO.Path.GetFullPath(file.FullPath);
            _written[path] = System.IO.File.GetLastWriteTimeUtc(path);
            _files[path] = file;
        }

        /// <summary>
        /// Calls OnChanged only when the file was written since it was registered or last
        /// handled, so late events of its own saving or of a read are passed over.
        /// </summary>
        private void Raise(T file)
        {
            var path = System.IO.Path.GetFullPath(file.FullPath);
            var written = System.IO.File.GetLastWriteTimeUtc(path);
            if (_written.TryGetValue(path, out var last) && last == written) return;
            _written[path] = written;
            OnChanged(new FileSystemChangeEventArgs<T> { File = file });
        }

        protected virtual void OnChanged(FileSystemChangeEventArgs<T> e)
        {
        }

        public void Dispose() => _watcher.Dispose();
    }
}
