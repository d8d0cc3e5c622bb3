/*
 * Wraps one multipart part as an IFormFile, copying its Content-Disposition fields into properties
 * at construction and reading the body only when asked. The constructor needs a
 * Content-Disposition header with both a name and a file name, and it trims the quotes around
 * them. A missing content type becomes "application/unknown", a missing size gives 0, and a
 * missing creation date becomes the time of construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Cydebex.Interop
{
    public class FormFile : IFormFile
    {
        readonly HttpContent _content;

        public FormFile(HttpContent content)
        {
            _content = content;

            ContentDisposition = _content.Headers.ContentDisposition.DispositionType;
            ContentType = _content.Headers.ContentType?.MediaType ?? "application/unknown";
            Length = _content.Headers.ContentDisposition.Size ?? 0;
            Name = _content.Headers.ContentDisposition.Name.Trim('"');
            FileName = content.Headers.ContentDisposition.FileName.Trim('"');
            CreationDate = content.Headers.ContentDisposition.CreationDate ?? DateTimeOffset.Now;
        }

        public string ContentDisposition { get; }

        public string ContentType { get; }

        public long Length { get; }

        public string Name { get; }

        public string FileName { get; }

        public DateTimeOffset CreationDate { get; }

        public void CopyTo(Stream target)
        {
            // Blocks on the asynchronous read, and each call asks the content for its stream
            // again.
            _content.ReadAsStreamAsync().Result.CopyTo(target);
        }

        public Stream OpenReadStream()
        {
            return _content.ReadAsStreamAsync().Result;
        }
    }
}
