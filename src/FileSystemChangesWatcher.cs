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
