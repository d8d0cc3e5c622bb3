/*
 * Watches the folder given by Program.FilesFolder and uploads each registered file back to its
 * server when the base watcher reports a real change. On construction it deletes files in the
 * folder that were last written more than 30 days ago, silently skipping any file it cannot
 * inspect or delete. Each upload is posted as multipart form data with a bearer token. An expired
 * token or any failed step is shown to the user in an error message box instead of being thrown.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Cydebex.Interop
{
    /// <summary>
    /// Per-file upload details: the file name sent to the server, the target URI, the bearer token
    /// and the time after which uploads are refused.
    /// </summary>
    public class FilesFolderFileSystemChangeFile : FileSystemChangeFile
    {
        public string OriginalFileName { get; set; }

        public Uri UploadUri { get; set; }

        public string Token { get; set; }

        public DateTime ValidTo { get; set; }
    }

    public class FilesFolderChangesWatcher : FileSystemChangesWatcher<FilesFolderFileSystemChangeFile>
    {
        public FilesFolderChangesWatcher() : base(Program.FilesFolder, "*.*")
        {
            var time = DateTime.Now.AddDays(-30);

            foreach (var file in Directory.GetFiles(Path, "*.*"))
            {
                try
                {
                    var info = new FileInfo(file);

                    if (info.LastWriteTime < time)
                        File.Delete(file);
                }
                catch { }
            }
        }



        protected override void OnChanged(FileSystemChangeEventArgs<FilesFolderFileSystemChangeFile> e)
        {
            try
            {
                // An upload after ValidTo is refused and reported through the same error message
                // as a failed request.
                if (DateTime.Now > e.File.ValidTo)
                    throw new Exception("O token de alteração desse documento expirou.");

                using var http = new System.Net.Http.InteropHttpClient(e.File.Token);

                using var content = new System.Net.Http.MultipartFormDataContent();

                // FileShare.ReadWrite lets the file be read while the editing program still holds
                // it open for writing.
                using (var file = File.Open(e.File.FullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    content.Add(new System.Net.Http.StreamContent(file), "File", e.File.OriginalFileName);

                    // Result blocks the calling thread until the upload completes, so the file
                    // stream stays open for the whole request.
                    using var response = http.PostAsync(e.File.UploadUri, content).Result;

                    response.EnsureSuccessStatusCode();
                }
            }
            catch (Exception ex)
            {
                Program.MessageBox("Erro ao salvar arquivo\r\n" + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
