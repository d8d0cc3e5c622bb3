/*
 * Covers the edit-and-send-back path of the Files API. A file is posted to Files/Edit with an
 * upload address, a token and an expiry. The program saves it in Program.FilesFolder under a name
 * ending in "-" plus the posted name, and writing to that saved file makes the program act on the
 * change. A DocumentServer on loopback plays the upload target and records what arrives. The three
 * cases are: a change sent with its Bearer token, an expired token that shows a message and sends
 * nothing, and a 500 from the server shown to the user with its code.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace Cydebex.Interop.Tests
{
    public class FilesTests
    {
        /// <summary>
        /// Stands for the document's server on loopback: keeps each request's Authorization
        /// header and body, and answers with the status given.
        /// </summary>
        private sealed class DocumentServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();

            public DocumentServer(HttpStatusCode status)
            {
                // Next(100) gives 0 to 99, so the port lies between 19890 and 19989, which makes
                // clashes between servers less likely. HttpListener prefixes must end in a slash.
                Url = $"http://127.0.0.1:{19890 + new Random().Next(100)}/documento/";
                _listener.Prefixes.Add(Url);
                _listener.Start();
                // The status rides along as the async state, so every re-armed BeginGetContext
                // answers with the same code.
                _listener.BeginGetContext(Answer, status);
            }

            public string Url { get; }

            /// <summary>
            /// A blocking collection, so the test can wait with TryTake for a request that arrives
            /// on a listener thread.
            /// </summary>
            public BlockingCollection<(string Authorization, string Body)> Received { get; } = new BlockingCollection<(string, string)>();

            private void Answer(IAsyncResult result)
            {
                HttpListenerContext context;
                // EndGetContext throws once Dispose has closed the listener, and the callback then
                // just stops.
                try { context = _listener.EndGetContext(result); } catch { return; }
                // Re-armed before this request is read, so a following request is not missed
                // meanwhile.
                _listener.BeginGetContext(Answer, result.AsyncState);
                using (var reader = new StreamReader(context.Request.InputStream))
                    Received.Add((context.Request.Headers["Authorization"], reader.ReadToEnd()));
                context.Response.StatusCode = (int)result.AsyncState;
                context.Response.Close();
            }

            public void Dispose() => _listener.Close();
        }

        /// <summary>
        /// Posts a file to /Files/Edit and returns where the program saved it.
        /// </summary>
        private static string Edit(ProgramRunner runner, DocumentServer server, DateTime validTo, string name)
        {
            // Four parts: the file under its name, the address that changes go to, the token
            // expected back as Bearer, and the expiry in the sortable "s" format.
            var form = new MultipartFormDataContent
            {
                { new ByteArrayContent(Encoding.UTF8.GetBytes("primeira")), "File", name },
                { new StringContent(server.Url), "UploadUri" },
                { new StringContent("token-123"), "Token" },
                { new StringContent(validTo.ToString("s")), "ValidTo" }
            };
            var answer = runner.Http.PostAsync("Files/Edit", form).Result;
            Assert.True(answer.IsSuccessStatusCode, answer.Content.ReadAsStringAsync().Result);
            // Single() requires exactly one file in the folder ending in "-" plus the posted name.
            var path = Directory.GetFiles(Program.FilesFolder, "*-" + name).Single();
            Assert.Equal("primeira", File.ReadAllText(path));
            return path;
        }

        [Fact]
        public void ChangedFileIsSentBackWithItsToken()
        {
            using (var server = new DocumentServer(HttpStatusCode.OK))
            using (var runner = new ProgramRunner())
            {
                var path = Edit(runner, server, DateTime.Now.AddHours(1), "enviado.txt");
                // Wait polls until the .opened marker for the saved path exists, and only then is
                // the file changed.
                ProgramRunner.Wait(() => File.Exists(path + ".opened"));
                File.WriteAllText(path, "segunda");

                // Waits up to 20 seconds for the upload. The body is multipart, so the file name
                // and new text are checked with Contains.
                Assert.True(server.Received.TryTake(out var request, 20000));
                Assert.Equal("Bearer token-123", request.Authorization);
                Assert.Contains("filename=enviado.txt", request.Body);
                Assert.Contains("segunda", request.Body);
            }
        }

        [Fact]
        public void ExpiredTokenShowsTheExpiryAndSendsNothing()
        {
            using (var server = new DocumentServer(HttpStatusCode.OK))
            using (var runner = new ProgramRunner())
            {
                // An expiry an hour in the past: the change must end at a message, with the
                // server's queue left empty.
                var path = Edit(runner, server, DateTime.Now.AddHours(-1), "expirado.txt");
                File.WriteAllText(path, "segunda");

                Assert.Contains("O token de alteração desse documento expirou.", runner.Answer(DialogResult.OK));
                Assert.Empty(server.Received);
            }
        }

        [Fact]
        public void ServerErrorIsShownWithItsMessage()
        {
            using (var server = new DocumentServer(HttpStatusCode.InternalServerError))
            using (var runner = new ProgramRunner())
            {
                var path = Edit(runner, server, DateTime.Now.AddHours(1), "erro.txt");
                File.WriteAllText(path, "segunda");

                // The server's 500 reaches the user as a dialog naming the status code.
                var text = runner.Answer(DialogResult.OK);
                Assert.Contains("Erro ao salvar arquivo", text);
                Assert.Contains("500", text);
            }
        }
    }
}
