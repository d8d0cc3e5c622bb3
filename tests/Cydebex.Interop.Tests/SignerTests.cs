/*
 * Tests the signing endpoints with real certificates. They are made with openssl and imported by
 * certmgr into the current user's My store once per process through a Lazy. The tests list the
 * certificates, drive the picker dialog, and sign a two-page PDF with form fields, a QR code, a
 * stamp and a local time-stamp server. The signed file is checked with iTextSharp, including a
 * second signature placed beside the first. The last two tests call the multipart formatter
 * directly and check stamp placeholder replacement on a SignModel.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Cydebex.Interop.Extensions;
using Cydebex.Interop.Models;
using Cydebex.Interop.Stubs;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cydebex.Interop.Tests
{
    public class SignerTests
    {
        /// <summary>
        /// Makes a certificate with its private key and puts it into the test's CurrentUser\My
        /// store (certmgr, as NOTES.md says); returns it. Mono now and then leaves an imported
        /// key untied to its certificate, so a new one is made until the store has the key.
        /// </summary>
        private static X509Certificate2 StoreCertificate(string commonName)
        {
            // Tries at most five times (attempts 0 to 4). On the last attempt it returns the
            // certificate even if the store still has no key for it. Since && binds tighter than
            // ||, either condition alone ends the loop.
            for (var attempt = 0; ; attempt++)
            {
                var certificate = MakeCertificate(commonName);
                var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadOnly);
                // The last argument, false, also matches certificates that do not validate, as a
                // self-signed one would not.
                var stored = store.Certificates.Find(X509FindType.FindBySerialNumber, certificate.SerialNumber, false);
                store.Close();
                if (stored.Count == 1 && stored[0].HasPrivateKey || attempt == 4) return certificate;
            }
        }

        private static X509Certificate2 MakeCertificate(string commonName)
        {
            // Each attempt gets its own folder, so the fixed file names k.pem, c.pem, c.cer and
            // c.pfx of different attempts never meet.
            var folder = Directory.CreateDirectory(Path.Combine(ProgramRunner.Home, "certificados", Guid.NewGuid().ToString("N"))).FullName;
            // Reads standard output to its end before waiting for exit, so the child cannot block
            // on a full pipe. Standard error is read only to explain a nonzero exit code.
            void Run(string file, string arguments)
            {
                using (var process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, WorkingDirectory = folder, RedirectStandardOutput = true, RedirectStandardError = true }))
                {
                    process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    Assert.True(process.ExitCode == 0, file + " " + arguments + ": " + process.StandardError.ReadToEnd());
                }
            }
            // Makes a self-signed RSA 2048 certificate with an unencrypted key (-nodes). It is
            // valid for 30 days and carries the given common name.
            Run("openssl", $"req -x509 -newkey rsa:2048 -nodes -keyout k.pem -out c.pem -days 30 -subj \"/CN={commonName}/O=Teste\"");
            Run("openssl", "x509 -in c.pem -outform DER -out c.cer");
            // Packs the key and certificate into a PFX with SHA1 and 3DES encryption and a SHA-1
            // MAC, for certmgr's key import below.
            Run("openssl", "pkcs12 -export -in c.pem -inkey k.pem -out c.pfx -passout pass:senha -certpbe PBE-SHA1-3DES -keypbe PBE-SHA1-3DES -macalg sha1");
            Run("certmgr", "-importKey -c -p senha My c.pfx");
            Run("certmgr", "-add -c My c.cer");
            // Returns the certificate read from the .cer, which holds no private key. Callers use
            // only its SerialNumber, and the program finds the stored copy that has the key.
            return new X509Certificate2(Path.Combine(folder, "c.cer"));
        }

        /// <summary>
        /// Both certificates are made together on the first Value and then shared by every test.
        /// Each common name is an owner name, a colon and a digit run; the stamp test expects these
        /// two parts split apart.
        /// </summary>
        private static readonly Lazy<(X509Certificate2 Fulano, X509Certificate2 Beltrana)> Certificates = new Lazy<(X509Certificate2, X509Certificate2)>(() => (StoreCertificate("FULANO DE TAL:11122233344"), StoreCertificate("BELTRANA SILVA:55566677788")));

        private static byte[] TwoPagePdf()
        {
            using (var stream = new MemoryStream())
            {
                // The document is closed before ToArray so the writer has flushed every page.
                // ToArray still works once the MemoryStream is closed.
                var document = new Document(PageSize.A4);
                PdfWriter.GetInstance(document, stream);
                document.Open();
                document.Add(new Paragraph("Primeira página"));
                document.NewPage();
                document.Add(new Paragraph("Segunda página"));
                document.Close();
                return stream.ToArray();
            }
        }

        private static byte[] Sign(ProgramRunner runner, byte[] pdf, X509Certificate2 certificate, params (string Key, string Value)[] fields)
        {
            // Every request carries the PDF as File and the certificate's serial number. The extra
            // key/value pairs are added as more text parts.
            var form = new MultipartFormDataContent { { new ByteArrayContent(pdf), "File", "documento.pdf" }, { new StringContent(certificate.SerialNumber), "SerialNumber" } };
            foreach (var field in fields)
                form.Add(new StringContent(field.Value), field.Key);
            var response = runner.Http.PostAsync("Signer/Sign", form).Result;
            // If the answer is not a PDF, the assertion message shows the response body, which
            // holds the program's error.
            Assert.True(response.Content.Headers.ContentType?.MediaType == "application/pdf", response.Content.ReadAsStringAsync().Result);
            return response.Content.ReadAsByteArrayAsync().Result;
        }

        [Fact]
        public void CertificatesOfTheUserAreListed()
        {
            var (fulano, beltrana) = Certificates.Value;
            using (var runner = new ProgramRunner())
            {
                // The list is a JSON array whose items name their serial in serialNumber.
                var serials = JArray.Parse(runner.Http.GetStringAsync("Signer/Certificates").Result).Select(c => (string)c["serialNumber"]).ToList();
                Assert.Contains(fulano.SerialNumber, serials);
                Assert.Contains(beltrana.SerialNumber, serials);
            }
        }

        [Fact]
        public void PickerAnswersTheChosenCertificateAndCancelIsNotFound()
        {
            var (_, beltrana) = Certificates.Value;
            using (var runner = new ProgramRunner())
            {
                // The request stays pending while the program shows the picker, and the first
                // visible open form is taken as the picker.
                var chosen = runner.Http.GetAsync("Signer/Certificate");
                var picker = runner.Dialog<Form>();
                runner.Invoke(form =>
                {
                    var list = (ListView)picker.Controls.Find("CertificatesListView", true).Single();
                    // Clears the selection so only Beltrana's row is selected. Single fails unless
                    // exactly one row carries that certificate in its Tag.
                    list.SelectedItems.Clear();
                    list.Items.Cast<ListViewItem>().Single(i => ((X509Certificate2)i.Tag).SerialNumber == beltrana.SerialNumber).Selected = true;
                    ((Button)picker.Controls.Find("OkButton", true).Single()).PerformClick();
                    return 0;
                });
                Assert.Equal(beltrana.SerialNumber, (string)JObject.Parse(chosen.Result.Content.ReadAsStringAsync().Result)["serialNumber"]);

                // Cancel answers 404, with the message text in the body.
                var cancelled = runner.Http.GetAsync("Signer/Certificate");
                picker = runner.Dialog<Form>();
                runner.Invoke(form => { ((Button)picker.Controls.Find("CancelButton", true).Single()).PerformClick(); return 0; });
                Assert.Equal(HttpStatusCode.NotFound, cancelled.Result.StatusCode);
                Assert.Contains("Nenhum perfil foi selecionado", cancelled.Result.Content.ReadAsStringAsync().Result);
            }
        }

        [Fact]
        public void SignedPdfValidatesWithItsFieldsTimeStampAndASecondBoxBesideTheFirst()
        {
            var (fulano, beltrana) = Certificates.Value;
            // Starts a local time-stamp server. Its Answered count shows how many time-stamp
            // requests reached it.
            using (var tsa = new TimeStampServer(18318))
            using (var runner = new ProgramRunner())
            {
                // Field keys use the indexed form that the multipart binding test below checks.
                // The stamp text carries placeholders in mixed case.
                var signed = Sign(runner, TwoPagePdf(), fulano,
                    ("Fields[0].Name", "Processo"), ("Fields[0].Value", "123/2026"), ("Fields[0].Page", "1"),
                    ("UseQrCode", "true"), ("UrlValidation", "https://valida.example.com/123"),
                    ("UseStamp", "true"), ("Stamp.Text", "Assinado por {NOME} em {data}"),
                    ("UseLastSignPage", "true"), ("Role", "Diretor"), ("TsaUrl", tsa.Url));

                var reader = new PdfReader(signed);
                Assert.Equal("123/2026", reader.AcroFields.GetField("Processo"));
                // The first signature field is named Assinatura-1. It must verify and carry a
                // time-stamp token from exactly one request to the server.
                var signature = reader.AcroFields.VerifySignature("Assinatura-1");
                Assert.True(signature.Verify());
                Assert.NotNull(signature.TimeStampToken);
                Assert.Equal(1, tsa.Answered);

                // Signs the already signed file again with the other certificate. The result keeps
                // both signature fields and the new one verifies.
                var twice = new PdfReader(Sign(runner, signed, beltrana, ("UseLastSignPage", "true")));
                Assert.Equal(new[] { "Assinatura-1", "Assinatura-2" }, twice.AcroFields.GetSignatureNames().Cast<string>().OrderBy(n => n));
                Assert.True(twice.AcroFields.VerifySignature("Assinatura-2").Verify());
                var first = twice.AcroFields.GetFieldPositions("Assinatura-1");
                var second = twice.AcroFields.GetFieldPositions("Assinatura-2");
                // In iTextSharp, GetFieldPositions gives page, left, bottom, right, top. Equal
                // bottoms and a second left edge past the first right edge mean the second box
                // sits beside the first on the same row.
                Assert.Equal(first[2], second[2]);
                Assert.True(second[1] > first[3]);
            }
        }

        [Fact]
        public void MultipartKeysBindNestedAndIndexedMembers()
        {
            // The parts arrive out of order, with Fields[1] before Fields[0], and use dotted keys
            // for nested members. The empty Date part tests how an empty value binds.
            var form = new MultipartFormDataContent
            {
                { new ByteArrayContent(new byte[] { 1, 2 }), "File", "a.pdf" },
                { new StringContent("Valor 1"), "Fields[1].Value" },
                { new StringContent("Nome 0"), "Fields[0].Name" },
                { new StringContent("2"), "Fields[1].Page" },
                { new StringContent("Center"), "Stamp.Align" },
                { new StringContent("12"), "Stamp.Font.Size" },
                { new StringContent("true"), "UseStamp" },
                { new StringContent(""), "Date" }
            };

            // Calls the formatter directly, with no headers and no logger.
            var model = (SignModel)new MultipartFormDataFormatter().ReadFromStreamAsync(typeof(SignModel), null, form, null).Result;

            Assert.Equal("a.pdf", model.File.FileName);
            // Fields are ordered by index, not by part order. Members with no part stay null, and
            // Fields[0], which sent no Page, gets Page 1.
            Assert.Equal(new[] { ("Nome 0", (string)null, 1), (null, "Valor 1", 2) }, model.Fields.Select(f => (f.Name, f.Value, f.Page)));
            // The text parts are converted to their member types: "Center" to the enum, "12" to
            // the float 12f and "true" to a bool.
            Assert.Equal((AlignStampModel.Center, 12f, true), (model.Stamp.Align, model.Stamp.Font.Size, model.UseStamp));
            // An empty string binds Date to null.
            Assert.Null(model.Date);
        }

        [Fact]
        public void StampPlaceholdersAreReplacedWhateverTheirCaseWithTheOwnerFromTheCommonName()
        {
            var (fulano, _) = Certificates.Value;
            var model = new SignModel();
            var date = new DateTime(2026, 12, 13, 10, 30, 0);

            var text = "{NOME} ({Cpf}) em {data}";
            // Each dictionary entry is replaced ignoring case, so {NOME}, {Cpf} and {data} all
            // match whatever case the dictionary keys use.
            foreach (var item in model.GetVariableDictionary(fulano, date))
                text = text.Replace(item.Key, item.Value, StringComparison.CurrentCultureIgnoreCase);

            // The name and digit parts come from the common name, and the date comes in the
            // current culture's short format "d".
            Assert.Equal("FULANO DE TAL (11122233344) em " + date.ToString("d"), text);
            // The owner name is the part of the common name before the colon.
            Assert.Equal("FULANO DE TAL", model.GetCertificateOwnerName(fulano));
        }
    }
}
