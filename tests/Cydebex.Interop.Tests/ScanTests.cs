/*
 * Covers scanning over the program's HTTP server and the helpers behind it. Source saves a fake
 * device of two rendered text pages and a profile for it. The tests then fetch Twain/Scan, count
 * the PDF's pages with iTextSharp, answer the program's feeder and rescan message boxes, and pull
 * the OCR text out with pdftotext. Deskew's angle is checked on pages rotated by a known amount.
 * The probe controller defined here checks that [STAThread] actions run in a single-threaded
 * apartment, that many awaiting calls at once all finish, and that an action's own exception
 * reaches an exception filter.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Filters;
using System.Windows.Forms;
using Cydebex.Interop.Models;
using Cydebex.Interop.Services;
using iTextSharp.text.pdf;
using Xunit;

namespace Cydebex.Interop.Tests
{
    /// <summary>
    /// Answers 409 for an InvalidOperationException, as a filter that looks at the exception's type.
    /// </summary>
    public class ConflictFilterAttribute : ExceptionFilterAttribute
    {
        /// <summary>
        /// Sets a response only for InvalidOperationException. The is test also matches derived
        /// exceptions. Any other exception is left to Web API's default handling.
        /// </summary>
        public override void OnException(HttpActionExecutedContext context)
        {
            if (context.Exception is InvalidOperationException)
                context.Response = new HttpResponseMessage(HttpStatusCode.Conflict);
        }
    }

    /// <summary>
    /// [STAThread] actions that tell the apartment they ran in, or throw.
    /// </summary>
    public class ApartmentProbeController : ApiController
    {
        /// <summary>
        /// Returns the apartment name. Web API sends a string result as JSON, so the test expects
        /// it in quotes.
        /// </summary>
        [HttpGet]
        [STAThread]
        public string Probe() => Thread.CurrentThread.GetApartmentState().ToString();

        [HttpGet]
        [STAThread]
        public async Task<string> Delayed()
        {
            // The apartment is read only after the await has resumed. The test sends twelve of
            // these calls at once and expects all of them to finish.
            await Task.Delay(500);
            return Probe();
        }

        /// <summary>
        /// Throws straight from the action, so the filter sees a 409 only if the exception reaches
        /// it unwrapped.
        /// </summary>
        [HttpGet]
        [STAThread]
        [ConflictFilter]
        public string Conflict() => throw new InvalidOperationException();
    }

    public class ScanTests
    {
        private static Bitmap TextPage(float angle = 0)
        {
            var page = new Bitmap(1240, 1754);
            using (var graphics = Graphics.FromImage(page))
            using (var font = new Font(FontFamily.GenericSansSerif, 40))
            {
                graphics.Clear(Color.White);
                graphics.TranslateTransform(620, 877);
                graphics.RotateTransform(angle);
                graphics.TranslateTransform(-620, -877);
                for (var line = 0; line < 8; line++)
                    graphics.DrawString("Contrato digitalizado pelo scanner " + line, font, Brushes.Black, 100, 200 + line * 90);
            }
            return page;
        }

        /// <summary>
        /// A source with two pages and a saved profile for it; returns the profile's Id.
        /// </summary>
        private static Guid Source(Action<TwainProfileModel> profile)
        {
            var folder = Path.Combine(ProgramRunner.Home, "scan-sources");
            var source = Directory.CreateDirectory(Path.Combine(folder, "Scanner"));
            // The second page is turned 5 degrees, so the source holds one straight page and one
            // skewed page.
            using (var page = TextPage()) page.Save(Path.Combine(source.FullName, "1.png"), ImageFormat.Png);
            using (var page = TextPage(5)) page.Save(Path.Combine(source.FullName, "2.png"), ImageFormat.Png);
            Environment.SetEnvironmentVariable(Twain.SourcesVariable, folder);

            // The callback changes the defaults before the profile is saved. The settings file is
            // replaced and not cleared, so the runner must be made with clearSettings false.
            var model = new TwainProfileModel { Id = Guid.NewGuid(), Description = "Perfil", ScannerId = 1, PixelType = TwPixelType.RGB };
            profile(model);
            File.Delete(ConfiguracaoService.FilePath);
            using (var settings = new ConfiguracaoService())
                settings.SetValue("Scanner", new[] { model });
            return model.Id;
        }

        private static int Pages(byte[] pdf) => new PdfReader(pdf).NumberOfPages;

        [Fact]
        public void ScanAnswersAPdfWithAPageAnImageAndUnknownIdIsNotFound()
        {
            // The profile keeps its defaults here. The two-page source gives a two-page PDF, and
            // an Id that matches no profile answers 404.
            var id = Source(profile => { });
            using (var runner = new ProgramRunner(clearSettings: false))
            {
                var response = runner.Http.GetAsync("Twain/Scan?id=" + id).Result;
                Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
                Assert.Equal(2, Pages(response.Content.ReadAsByteArrayAsync().Result));

                Assert.Equal(HttpStatusCode.NotFound, runner.Http.GetAsync("Twain/Scan?id=" + Guid.NewGuid()).Result.StatusCode);
            }
        }

        [Fact]
        public void RescanningAsksToContinueAndFeederQuestionIsAsked()
        {
            // With these settings the scan first asks about the feeder, then asks after each pass
            // whether to go on.
            var id = Source(profile => { profile.Rescanning = true; profile.FeederEnabled = TwainFlag.Question; });
            using (var runner = new ProgramRunner(clearSettings: false))
            {
                var scan = runner.Http.GetAsync("Twain/Scan?id=" + id);
                // The request stays pending while the program shows its questions. They come in
                // order: the feeder question, Continuar answered Yes, another box answered No
                // without checking its text, and Continuar answered No.
                Assert.Contains("Deseja utilizar o alimentador automático?", runner.Answer(DialogResult.Yes));
                Assert.Contains("Continuar escaneamento?", runner.Answer(DialogResult.Yes));
                runner.Answer(DialogResult.No);
                Assert.Contains("Continuar escaneamento?", runner.Answer(DialogResult.No));

                // Four pages means the two-page source was scanned twice.
                Assert.Equal(4, Pages(scan.Result.Content.ReadAsByteArrayAsync().Result));
            }
        }

        [Fact]
        public void OcrTextIsFoundInThePdf()
        {
            var id = Source(profile => profile.Ocr = true);
            using (var runner = new ProgramRunner(clearSettings: false))
            {
                var pdf = Path.Combine(ProgramRunner.Home, "ocr.pdf");
                File.WriteAllBytes(pdf, runner.Http.GetByteArrayAsync("Twain/Scan?id=" + id).Result);

                // The "-" argument makes pdftotext write to standard output. The word only appears
                // there if OCR added a text layer to the images.
                var text = Process.Start(new ProcessStartInfo("pdftotext", pdf + " -") { UseShellExecute = false, RedirectStandardOutput = true }).StandardOutput.ReadToEnd();
                Assert.Contains("digitalizado", text);
            }
        }

        [Fact]
        public void SkewOfATurnedPageIsFoundWithinADegree()
        {
            // A page drawn at -4 degrees must measure between -5 and -3, so the sign follows
            // RotateTransform's angle. A straight page must measure within one degree of zero.
            using (var page = TextPage(-4))
                Assert.InRange(new Deskew().GetAngle(page), -5, -3);
            using (var page = TextPage())
                Assert.InRange(new Deskew().GetAngle(page), -1, 1);
        }

        [Fact]
        public void StaThreadActionRunsInASingleThreadedApartment()
        {
            using (var runner = new ProgramRunner())
            {
                Assert.Equal("\"STA\"", runner.Http.GetStringAsync("ApartmentProbe/Probe").Result);

                // More calls that await at once than the apartment has threads all finish. The pool
                // gets threads for them at once, not at Mono's slow rate of new threads.
                ThreadPool.SetMinThreads(50, 50);
                // Raises the per-host connection limit so the twelve requests travel over parallel
                // connections instead of queueing behind a few.
                ServicePointManager.FindServicePoint(runner.Http.BaseAddress).ConnectionLimit = 20;
                var calls = Enumerable.Range(0, 12).Select(_ => runner.Http.GetStringAsync("ApartmentProbe/Delayed")).ToArray();
                // WaitAll returns false if the calls have not all finished within the client's
                // 60-second timeout.
                Assert.True(Task.WaitAll(calls, runner.Http.Timeout));

                // The action's own exception reaches Web API, not one wrapped around it.
                Assert.Equal(HttpStatusCode.Conflict, runner.Http.GetAsync("ApartmentProbe/Conflict").Result.StatusCode);
            }
        }

        [Fact]
        public void SafeTwainCreatesTheHandleOfAFormThatHasNone()
        {
            // The form is never shown, so its handle can only come from the SafeTwain constructor.
            using (var form = new Form())
            using (new SafeTwain(form))
                Assert.True(form.IsHandleCreated);
        }
    }
}
