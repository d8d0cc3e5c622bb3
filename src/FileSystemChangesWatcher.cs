using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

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

    /// <summary>
    /// Watches the files of a folder, creating the folder when it is missing, and calls OnChanged
    /// with the T registered for a changed file's full path, once the file has been quiet for
    /// half a second (an editor's save is several writes). Files not registered are passed over.
    /// </summary>
    public class FileSystemChangesWatcher<T> : IDisposable where T : FileSystemChangeFile
    {
        private const int Quiet = 500;

        private readonly FileSystemWatcher _watcher;
        private readonly ConcurrentDictionary<string, T> _files = new ConcurrentDictionary<string, T>();
        private readonly ConcurrentDictionary<string, DateTime> _written = new ConcurrentDictionary<string, DateTime>();
        private readonly ConcurrentDictionary<string, Timer> _timers = new ConcurrentDictionary<string, Timer>();

        public FileSystemChangesWatcher(string path, string filter)
        {
            Path = System.IO.Path.GetFullPath(path);
            Directory.CreateDirectory(Path);
            _watcher = new FileSystemWatcher(Path, filter) { NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size };
            _watcher.Changed += (sender, e) =>
            {
                if (!_files.ContainsKey(e.FullPath)) return;
                _timers.AddOrUpdate(e.FullPath,
                    path => new Timer(state => Raise((string)state), path, Quiet, Timeout.Infinite),
                    (_, timer) => { timer.Change(Quiet, Timeout.Infinite); return timer; });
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
            _written[path] = File.GetLastWriteTimeUtc(path);
            _files[path] = file;
        }

        /// <summary>
        /// Calls OnChanged only when the file was written since it was registered or last
        /// handled, so late events of its own saving or of a read are passed over.
        /// </summary>
        private void Raise(string path)
        {
            var file = _files[path];
            var written = File.GetLastWriteTimeUtc(path);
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
