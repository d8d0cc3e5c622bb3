using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Cydebex.Interop.Models;

namespace Cydebex.Interop.Controllers
{
    public class FilesController : ApiController
    {
        private readonly FilesFolderChangesWatcher _watcher;

        public FilesController(FilesFolderChangesWatcher watcher)
        {
            _watcher = watcher;
        }

        /// <summary>
        /// Saves the file in the Files folder, where each change is sent back to UploadUri under
        /// its original name, and opens it with the desktop's program for it.
        /// </summary>
        [HttpPost]
        public HttpResponseMessage Edit(EditFileModel model)
        {
            var path = Path.Combine(_watcher.Path, Guid.NewGuid().ToString("N").Substring(0, 8) + "-" + Path.GetFileName(model.File.FileName));
            using (var file = File.Create(path))
                model.File.CopyTo(file);

            _watcher.Add(new FilesFolderFileSystemChangeFile
            {
                FullPath = path,
                OriginalFileName = model.File.FileName,
                UploadUri = new Uri(model.UploadUri),
                Token = model.Token,
                ValidTo = model.ValidTo
            });

            // Mono's shell execute runs the file itself rather than its program, so on Unix the
            // desktop's opener is called.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("xdg-open", "\"" + path + "\"");
            else
                Process.Start(path);
            return Request.CreateResponse(HttpStatusCode.OK);
        }
    }
}
