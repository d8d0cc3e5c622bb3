/*
 * Event data that carries the changed file object; the non-generic class fixes the file type to
 * FileSystemChangeFile.
 */
using System;

namespace Cydebex.Interop
{
    public class FileSystemChangeEventArgs : FileSystemChangeEventArgs<FileSystemChangeFile>
    {
        public FileSystemChangeEventArgs() { }
    }

    public class FileSystemChangeEventArgs<T> : EventArgs where T : FileSystemChangeFile
    {
        public T File { get; set; }
    }
}
