using System;

namespace Cydebex.Interop.Models
{
    /// <summary>
    /// The form that /Files/Edit reads: a document to edit here and where it goes back to.
    /// </summary>
    public class EditFileModel
    {
        public IFormFile File { get; set; }

        public string UploadUri { get; set; }

        public string Token { get; set; }

        public DateTime ValidTo { get; set; }
    }
}
