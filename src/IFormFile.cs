using System;
using System.IO;

namespace Cydebex.Interop
{
    /// <summary>
    /// A file sent in a multipart/form-data body.
    /// </summary>
    public interface IFormFile
    {
        string ContentDisposition { get; }

        string ContentType { get; }

        long Length { get; }

        string Name { get; }

        string FileName { get; }

        DateTimeOffset CreationDate { get; }

        void CopyTo(Stream target);

        Stream OpenReadStream();
    }
}
