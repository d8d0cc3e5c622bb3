/*
 * Describes a watched file by its full path, with Tag holding any object the caller supplies.
 */
namespace Cydebex.Interop
{
    public class FileSystemChangeFile
    {
        public string FullPath { get; set; }

        public object Tag { get; set; }
    }
}
